/*
 * Turns StruXML point foundations that have an extruded-solid shape into Revit structural footing
 * instances. For each element, Transform asks GetFoundationLoadedFamily for a family. That method
 * shifts the contour so the connection point becomes the origin and compares the result against
 * families this importer has already built. Only when none matches does CreateFoundationRfa build
 * a new family document from a generic model template, save it to a temporary .rfa file and load
 * it into the project. The family's first symbol is then placed at the connection point as a
 * footing and tagged with the element's identity.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    class IsolatedFoundationImporter : BaseImporter<FamilyInstance>
    {
        /// <summary>
        /// Counter appended to each newly loaded family's name, so families built by one importer
        /// instance are numbered 0, 1, 2 and so on in load order.
        /// </summary>
        int familyCnt = 0;
        static readonly string FamilyNameTemplate = "StruXML Isolated Foundation {0}";
        static readonly string FamilySymbolName = "Isolated Foundation";
        /// <summary>
        /// Shapes already turned into families by this importer instance; a matching shape reuses
        /// its family instead of loading another copy.
        /// </summary>
        List<FoundationData> existingFoundations = new List<FoundationData>();

        public IsolatedFoundationImporter(ViewModel settings) : base(settings)
        {
        }

        public override ImportResult Execute(List<ICommonProperties> struXmlElements)
        {
            return new ImportResult(struXmlElements.Select(x => Transform(x)));
        }

        private ImportResult Transform(ICommonProperties struXmlElement)
        {
            // Elements of any other type give a type-error result rather than an exception.
            Ptfoundation_type ptFoundation = struXmlElement.As<Ptfoundation_type>();
            if (ptFoundation == null)
            {
                return TypeError();
            }

            // Built before the try so that later failures can still be reported with the element's
            // identity; a Guid string that does not parse throws here, outside the try, and so is
            // not turned into an Error result.
            Identity identity = new Identity(new Guid(struXmlElement.Guid), struXmlElement.Last_change);

            try
            {
                Family family = GetFoundationLoadedFamily(ptFoundation);
                // For a newly built family, this first symbol has already been activated and
                // renamed in GetFoundationLoadedFamily.
                FamilySymbol symbol = document.GetElement(family.GetFamilySymbolIds().FirstOrDefault()) as FamilySymbol;

                XYZ location = ptFoundation.Connection_point.ToXYZ();
                // The contour was shifted so the connection point is the family origin, so placing
                // the instance there puts the shape back in its original plan position.
                FamilyInstance instance = document.Create.NewFamilyInstance(location, symbol, StructuralType.Footing);
                instance.SetEntity(identity);
                return new ImportResult(instance, Success("Isolated Foundation", identity));
            }
            catch (Exception ex)
            {
                // Any failure while building, loading or placing the family becomes an error
                // result carrying the exception message, and the remaining elements are still
                // processed.
                return Error("Isolated Foundation", identity, ex.Message);
            }
        }

        private Family GetFoundationLoadedFamily(Ptfoundation_type ptFoundation)
        {
            // The message thrown here reaches the log through Transform's catch.
            if (ptFoundation.Extruded_solid == null)
                throw new Exception("Only point foundations with regular shapes are supported.");

            // Plinth sizes are converted from metres to feet, Revit's internal length unit; a
            // missing cuboid plinth leaves Plinth null, which later means no plinth solid and a
            // plinth height of zero.
            PlinthData plinth = ptFoundation.Extruded_solid.Cuboid_plinth == null ? null : new PlinthData()
            {
                A = ptFoundation.Extruded_solid.Cuboid_plinth.A.MeterToFeet(),
                B = ptFoundation.Extruded_solid.Cuboid_plinth.B.MeterToFeet(),
                H = ptFoundation.Extruded_solid.Cuboid_plinth.H.MeterToFeet()
            };

            FoundationData foundationData = new FoundationData()
            {
                Curves = ptFoundation.Extruded_solid.Region.Contour.ToCurveArray(),
                Thickness = ptFoundation.Extruded_solid.Thickness.MeterToFeet(),
                Angle = PribeDex.Interop.StruXml.Data.Geometry.Calculation.NormalAngle((Point_type_2d)ptFoundation.Direction),
                Plinth = plinth,
            };

            // Moves the contour so the connection point lands at the origin; when Above is set,
            // the slab thickness and plinth height are added upward. The translations sum:
            // connection point (5, 3, 0), thickness 2 ft and plinth height 1 ft give a net shift
            // of (-5, -3, 3).
            Autodesk.Revit.DB.Transform transform = Autodesk.Revit.DB.Transform.CreateTranslation(-ptFoundation.Connection_point.ToXYZ());
            if (ptFoundation.Extruded_solid.Above)
            {
                transform = transform.Multiply(Autodesk.Revit.DB.Transform.CreateTranslation(XYZ.BasisZ * foundationData.Thickness));
                if (plinth != null)
                {
                    transform = transform.Multiply(Autodesk.Revit.DB.Transform.CreateTranslation(XYZ.BasisZ * foundationData.Plinth.H));
                }
            }
            // Each curve is replaced in place, so both the comparison below and the family profile
            // use the shifted contour.
            for (int i = 0; i < foundationData.Curves.Size; ++i)
            {
                Curve curve = foundationData.Curves[i].CreateTransformed(transform);
                foundationData.Curves[i] = curve;
            }

            // Because shifted geometry is compared, foundations with the same shape at different
            // connection points share one family.
            foreach (FoundationData existingData in existingFoundations)
            {
                if (foundationData.EqualsTo(existingData))
                {
                    return existingData.Family;
                }
            }

            string foundationRfaPath = CreateFoundationRfa(foundationData);
            // LoadFamily reports failure by returning false rather than throwing, so the exception
            // is raised here.
            if (!document.LoadFamily(foundationRfaPath, out Family foundationFamily))
            {
                throw new Exception("Could not load point foundation.");
            }
            foundationFamily.Name = string.Format(FamilyNameTemplate, familyCnt++);
            FamilySymbol familySymbol = document.GetElement(foundationFamily.GetFamilySymbolIds().FirstOrDefault()) as FamilySymbol;
            // Revit requires a symbol to be active before instances can be created from it.
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
            }
            familySymbol.Name = FamilySymbolName;
            foundationData.Family = foundationFamily;
            // Recorded only after a successful load, so a failed attempt is built again the next
            // time the same shape appears.
            existingFoundations.Add(foundationData);
            return foundationData.Family;
        }

        /// <summary>
        /// Cuboid plinth sizes in feet: A and B are the plan sides along X and Y, and H is the
        /// height.
        /// </summary>
        internal class PlinthData
        {
            public double A { get; set; }

            public double B { get; set; }

            public double H { get; set; }
        }

        /// <summary>
        /// Shape key for one foundation family, plus the family itself once it has been loaded.
        /// </summary>
        internal class FoundationData
        {
            public CurveArray Curves { get; set; }

            public double Thickness { get; set; }

            public double Angle { get; set; }

            public PlinthData Plinth { get; set; }

            public Family Family { get; set; }

            /// <summary>
            /// Tolerant equality used to find a reusable family. It compares thickness and angle,
            /// whether a plinth exists and its sizes, and the contour curve by curve in the same
            /// order using start and end points. Family is not compared.
            /// </summary>
            public bool EqualsTo(FoundationData other)
            {
                if (!Statics.EqualByDistance_Feet(other.Thickness, Thickness) ||
                    !Statics.EqualByAngle(other.Angle, Angle))
                    return false;

                // One side with a plinth and one without never match; past this check, if other
                // has a plinth, this one has one too.
                if ((other.Plinth == null) != (Plinth == null))
                    return false;
                if (other.Plinth != null)
                {
                    if (!Statics.EqualByDistance_Feet(other.Plinth.A, Plinth.A) ||
                        !Statics.EqualByDistance_Feet(other.Plinth.B, Plinth.B) ||
                        !Statics.EqualByDistance_Feet(other.Plinth.H, Plinth.H))
                        return false;
                }

                // Contours with the same curves in a different order or starting curve count as
                // different shapes.
                if (Curves.Size != other.Curves.Size)
                {
                    return false;
                }
                for (int i = 0; i < Curves.Size; i++)
                {
                    if (!Curves[i].GetStart().EqualByDistanceAccuracy_Feet(other.Curves[i].GetStart()) ||
                        !Curves[i].GetEnd().EqualByDistanceAccuracy_Feet(other.Curves[i].GetEnd()))
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Builds a family document holding the slab and the optional plinth, with the top of the
        /// whole solid at the family origin, saves it to a temporary .rfa path and returns that
        /// path.
        /// </summary>
        private string CreateFoundationRfa(FoundationData foundationData)
        {
            string templatePath = GetGenericFamilyTemplateFile();
            Document rfaDocument = settings.UIApplication.Application.NewFamilyDocument(templatePath);
            if (rfaDocument == null)
            {
                throw new Exception("Family creation failed for point foundation");
            }

            FamilyItemFactory creator = rfaDocument.FamilyCreate;

            // A fresh temporary name with its extension changed to .rfa; SaveAs later overwrites a
            // file already at that path.
            string rfaFile = Path.ChangeExtension(Path.GetTempFileName(), "rfa");
            using (Transaction t = new Transaction(rfaDocument, "CreateGenericModel"))
            {
                try
                {
                    t.Start();

                    XYZ upNormal = XYZ.BasisZ;
                    double plinthHeight = foundationData.Plinth?.H ?? 0;

                    SketchPlane bottomSketchPlane = CreateSketchPlane(rfaDocument, upNormal, XYZ.Zero);
                    CurveArrArray bottomProfile = new CurveArrArray();
                    bottomProfile.Append(foundationData.Curves);
                    Extrusion bottomSolid = creator.NewExtrusion(true, bottomProfile, bottomSketchPlane, foundationData.Thickness);
                    // The slab is extruded upward from z = 0 and then moved down by thickness plus
                    // plinth height. For example, thickness 2 and plinth 1 put it between z = -3
                    // and z = -1, leaving the top 1 ft for the plinth; with no plinth it spans -2
                    // to 0.
                    ElementTransformUtils.MoveElement(rfaDocument, bottomSolid.Id, -new XYZ(0, 0, foundationData.Thickness + plinthHeight));


                    if (foundationData.Plinth != null)
                    {
                        // The plinth is sketched at the slab thickness and moved down by the slab
                        // thickness plus its own height. Together with the slab move, it ends up
                        // standing directly on top of the slab.
                        SketchPlane topSketchPlane = CreateSketchPlane(rfaDocument, upNormal, new XYZ(0, 0, foundationData.Thickness));
                        CurveArrArray topProfile = new CurveArrArray();
                        double plinthA = foundationData.Plinth.A;
                        double plinthB = foundationData.Plinth.B;
                        // Rectangle corners centred on the origin, A along X and B along Y, joined
                        // in order into a closed loop.
                        XYZ p1 = new XYZ(-plinthA / 2, -plinthB / 2, 0);
                        XYZ p2 = new XYZ(-plinthA / 2, plinthB / 2, 0);
                        XYZ p3 = new XYZ(plinthA / 2, plinthB / 2, 0);
                        XYZ p4 = new XYZ(plinthA / 2, -plinthB / 2, 0);
                        CurveArray topContour = new CurveArray();
                        topContour.Append(Line.CreateBound(p1, p2));
                        topContour.Append(Line.CreateBound(p2, p3));
                        topContour.Append(Line.CreateBound(p3, p4));
                        topContour.Append(Line.CreateBound(p4, p1));
                        topProfile.Append(topContour);
                        Extrusion topSolid = creator.NewExtrusion(true, topProfile, topSketchPlane, plinthHeight);

                        double angle = foundationData.Angle;
                        Line axis = Line.CreateUnbound(XYZ.Zero, XYZ.BasisZ);
                        // Turns the plinth about the vertical axis through the origin by the angle
                        // taken from the foundation direction; the slab is not rotated here.
                        ElementTransformUtils.RotateElement(rfaDocument, topSolid.Id, axis, angle);
                        ElementTransformUtils.MoveElement(rfaDocument, topSolid.Id, -new XYZ(0, 0, foundationData.Thickness + plinthHeight));
                    }

                    // Set inside the transaction before commit and save, so the saved family file
                    // carries the structural foundation category.
                    rfaDocument.OwnerFamily.FamilyCategory = Category.GetCategory(document, BuiltInCategory.OST_StructuralFoundation);
                    t.Commit();
                    rfaDocument.SaveAs(rfaFile, new SaveAsOptions() { OverwriteExistingFile = true });
                    rfaDocument.Close(false);
                }
                catch (Exception ex)
                {
                    // On any failure the changes are rolled back and the family document is closed
                    // without saving, then the error is rethrown with a prefixed message.
                    t.RollBack();
                    rfaDocument.Close(false);
                    throw new Exception("Could not create point foundation. " + ex.Message);
                }
            }

            return rfaFile;
        }

        private string GetGenericFamilyTemplateFile()
        {
            // A template in the add-in's common data folder takes precedence over the one in the
            // English subfolder of Revit's family template path.
            string commonAppDataFolder = Application.GetAddinCommonAppDataFolder(settings.App);
            string rtmPath = Path.Combine(commonAppDataFolder, "Families", "Metric Generic Model.rft");
            if (Path.Exists(rtmPath))
                return rtmPath;

            string defaultRtmPath = Path.Combine(settings.App.FamilyTemplatePath, "English", "Metric Generic Model.rft");
            if (Path.Exists(defaultRtmPath))
                return defaultRtmPath;

            // When neither file exists, the exception names the default path.
            throw new FileNotFoundException("Family family template file not found.", defaultRtmPath);
        }
    }
}
