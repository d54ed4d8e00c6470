/*
 * Turns Revit continuous wall footings into StruXml line foundations. ProcessWallFoundations
 * passes each analytical element to ProcessWallFoundation. That method logs and skips an element
 * whose identities are not valid for export, or whose analytical model, material or material
 * mapping is missing. Otherwise it finds or creates a rectangular concrete section, appends a
 * complex section, merges the analytical curves into one edge and stores identity GUIDs on both
 * the host and its analytical model. The shared DatabaseSections object is changed in place, so a
 * section created for one footing is reused by later footings with the same dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Mapping.Annotations;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Revit2015;
using Element = Autodesk.Revit.DB.Element;
using Structure = Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Revit.Properties;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class WallFoundationExtractor : BaseExtractor
    {
        /// <summary>
        /// Used as the foundation name and as the prefix of its single bar part name, giving F and
        /// F.0.0.
        /// </summary>
        private const string WallFoundationName = "F";
        /// <summary>
        /// Source of the exported material id, looked up by Revit material UniqueId.
        /// </summary>
        private readonly MaterialMap materialMap;

        public WallFoundationExtractor(
            UIDocument uiDocument,
            MaterialMap materialMap,
            Action<double?, LogEntry> log,
            bool isFirstTimeExport)
            : base(uiDocument, log, isFirstTimeExport)
        {
            this.materialMap = materialMap;
        }

        /// <summary>
        /// A skipped element returns null and adds nothing, but every element advances progress by
        /// one through Report(1), so progress steps match the input count.
        /// </summary>
        public List<Lnfoundation_type> ProcessWallFoundations(
            IEnumerable<AnalyticalElement<ContFootingType>> continuousFootingCollection,
            DatabaseSections databaseSections)
        {
            List<Lnfoundation_type> l = new List<Lnfoundation_type>();
            List<Lnfoundation_type> l1;
            foreach (AnalyticalElement<ContFootingType> continuousFootingType in continuousFootingCollection)
            {
                l1 = ProcessWallFoundation(continuousFootingType, databaseSections);
                if (l1 != null)
                {
                    l.AddRange(l1);
                }
                Report(1);
            }
            return l;
        }

        /// <summary>
        /// Returns the id of the first mapped entry for the instance's structural material, or null
        /// when the instance has no structural material or the map has no entry for it.
        /// </summary>
        public string GetComplexMaterialGuid(FamilyInstance familyInstance)
        {
            // Material
            Autodesk.Revit.DB.Material revitMaterial = familyInstance.GetStructuralMaterial();
            if (revitMaterial == null)
            {
                return null;
            }
            List<MaterialMap.Pair> mapMaterial = materialMap.FindForeign(revitMaterial.UniqueId, true);
            if (mapMaterial.Count == 0)
            {
                return null;
            }
            return mapMaterial[0].Native.Id;
        }

        /// <summary>
        /// Same lookup as the public overload, but it starts from a material already resolved from
        /// the footing type; when several entries match, only the first is used.
        /// </summary>
        private string GetComplexMaterialGuid(Autodesk.Revit.DB.Material material)
        {
            List<MaterialMap.Pair> mapMaterial = materialMap.FindForeign(material.UniqueId, true);
            if (mapMaterial.Count == 0)
            {
                return null;
            }
            return mapMaterial[0].Native.Id;
        }

        /// <summary>
        /// Linear search by exact name. On the first match it writes that section's Guid into guid
        /// and stops; otherwise guid keeps the caller's value.
        /// </summary>
        private Boolean ContainsSection(DatabaseSections databaseSections, String sectionName, ref String guid)
        {
            foreach (Section_type section_type1 in databaseSections.Section)
            {
                if (section_type1.Name == sectionName)
                {
                    guid = section_type1.Guid;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Makes sure a rectangular concrete section of the footing's width and height exists, then
        /// appends a new one-entry complex section that points at it and returns its GUID. Width
        /// comes from the caller in meters; height comes from the type and is converted from
        /// Revit's feet.
        /// </summary>
        private String SectionHandler(ContFootingType contFootingType, DatabaseSections databaseSections, Double width)
        {
            Double m_height = UnitConverter.FeetToMeter(
                contFootingType.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_HEIGHT).AsDouble());
            Double m_half_height = m_height / 2;

            // Size label in millimetres, e.g. width 0.5 and height 0.25 give 500x250. The full
            // name built from it is the reuse key, so footings with equal dimensions share one
            // section.
            String secname = (width * 1000) + "x" + (m_height * 1000);
            String sectionName = "Concrete sections, Rectangle, " + secname;
            String guid = "";
            if (!ContainsSection(databaseSections, sectionName, ref guid))
            {
                // Corners of a rectangle centred on the origin, listed counter-clockwise, with
                // width along the first axis and height along the second.
                List<Point_type_3d> points = new List<Point_type_3d>();
                var width_half = width / 2;
                points.Add(new Point_type_3d(-width_half, -m_half_height, 0));
                points.Add(new Point_type_3d(width_half, -m_half_height, 0));
                points.Add(new Point_type_3d(width_half, m_half_height, 0));
                points.Add(new Point_type_3d(-width_half, m_half_height, 0));

                Region_type region = new Region_type(new List<Contour_type>
                {
                    Contour_type.StraightContour(points)
                });
                Region_group_type regionGroup = new Region_group_type(new List<Region_type>
                {
                    region
                });
                Guid gsec = System.Guid.NewGuid();
                Section_type section = new Section_type(true)
                {
                    Guid = gsec.ToString(),
                    Last_change = StruXmlTime.Now,
                    Action = Modification_type.Create,
                    Name = sectionName,
                    Type = Sectiontype.Concrete,
                    Fd_name_code = "Concrete sections",
                    Fd_name_type = "Rectangle",
                    Fd_name_size = secname,
                    Region_group = regionGroup
                };
                // Added to the shared collection so that later footings with the same name find it
                // through ContainsSection.
                databaseSections.Section.Add(section);
                guid = gsec.ToString();
            }

            // Eccentricity Z
            Boolean taper = contFootingType.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_APRON).AsInteger() == 0; // Projection from
            // The Z offset is always minus half the height. A Y offset is set only when the apron
            // parameter reads 0, as half of start minus width, e.g. 0.3 and 0.5 give -0.1.
            Point_type_3d ecc = new Point_type_3d(0, 0, -m_half_height);
            if (taper)
            {
                Double height_start = UnitConverter.FeetToMeter(contFootingType.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_START).AsDouble());
                Double height = UnitConverter.FeetToMeter(contFootingType.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_WIDTH).AsDouble());
                ecc.Y = (height_start - height) / 2;
            }

            Complex_section_typeSection complex = new Complex_section_typeSection
            {
                Pos = 0,
                Guid = guid,
                Ecc = ecc,
                End = new Empty_type()
            };

            // A new complex section is created on every call, even when the plain section was
            // reused.
            Guid gcom = System.Guid.NewGuid();
            Complex_section_type complexSection = new Complex_section_type
            {
                Guid = gcom.ToString(),
                Last_change = StruXmlTime.Now,
                Section = new List<Complex_section_typeSection>
                {
                    complex
                }
            };
            databaseSections.Complex_section.Add(complexSection);
            return complexSection.Guid;
        }

        /// <summary>
        /// Exports one footing, or logs the reason and returns null; a returned list holds exactly
        /// one foundation. The checks run in this order: export validity, analytical model enabled,
        /// material assigned, material mapped.
        /// </summary>
        private List<Lnfoundation_type> ProcessWallFoundation(
            [NotNull] AnalyticalElement<ContFootingType> analyticalElement, DatabaseSections databaseSections)
        {
            List<Lnfoundation_type> l = new List<Lnfoundation_type>();

            if (analyticalElement == null)
            {
                throw new ArgumentNullException("analyticalElement");
            }

            AnalyticalModel analyticalModel = analyticalElement.Model;
            Element element = analyticalElement.Host;
			
            // Check if export is required
            Identity hostElementIdentity = 
                AnalyticalSchemas.GetEntity<Identity>(element);
            Identity analyticalModelIdentity = 
                AnalyticalSchemas.GetEntity<Identity>(analyticalModel);

            var itemData = new ExtendedReportItemData {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Wall Foundation",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = analyticalModelIdentity != null ? analyticalModelIdentity.Guid.ToString() : null
            };
            var first_group = new object[]{
                itemData.AttributeName,
                itemData.AttributeType,
                itemData.AttributeID
            };

            // The element is skipped only when neither the host identity nor the analytical model
            // identity is valid for export; either one is enough to continue.
            if (!ValidForExport(hostElementIdentity) && !ValidForExport(analyticalModelIdentity))
            {
                Report(LogEntry.General(
                    itemData: itemData, showElementAction: CreateShowElementAction(analyticalModel),
                    messageFormat: Resources.NoChanges, messageParameters: first_group));
                return null;
            }

			// Structural part
            // Check
            if (element.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).AsInteger() == 0)
            {
                // Reached when the host's analytical model parameter reads 0.
                Report(LogEntry.Error(
                    itemData: itemData, showElementAction: CreateShowElementAction(analyticalModel), 
                    messageFormat: Resources.LackOfAnalyticalModel, messageParameters: first_group));
                return null;
            }

            // Section
            ContFootingType contFootingType = analyticalElement.Type;
            // Width is read from the host element, while SectionHandler reads height from the
            // type.
            var sectionWidth = UnitConverter.FeetToMeter(element.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_WIDTH).AsDouble());
            // The returned GUID is not kept. The bar part later takes the last complex section,
            // which is the one appended here only as long as nothing else appends in between. The
            // appended entry stays in databaseSections even when a later material check returns
            // null.
            SectionHandler(contFootingType, databaseSections, sectionWidth);

            // Complex_material
            Autodesk.Revit.DB.Material material = contFootingType.GetParameterValue<Autodesk.Revit.DB.Material>(ParameterHandler.FindMaterialParameter);
            if (material == null)
            {
                Report(LogEntry.Error(
                    itemData: itemData, showElementAction: CreateShowElementAction(element),
                    messageFormat: Resources.ElementStructuralMaterialNotAssigned, messageParameters: first_group));
                return null;
            }
            String complex_material = GetComplexMaterialGuid(material);
            if (string.IsNullOrWhiteSpace(complex_material))
            {
                Report(LogEntry.Error(
                    itemData: itemData, showElementAction: CreateShowElementAction(element),
                    messageFormat: Resources.ElementHasNoMappedMaterial, messageParameters: first_group));
                return null;
            }
	
            // Curves
            IList<Curve> curves = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves);

            Edge_type curve;
            // One curve is converted directly, and several are merged into one edge. At least one
            // curve is expected, because curves[0] is read on both paths.
            if (curves.Count == 1)
            {
                curve = curves[0].ToEdge().First();
            }
            else
            {
                curve = MergeCurves(curves);
            }

            //Local_position
            XYZ xVector = (curves[0].GetStart() - curves[0].GetEnd()).Normalize();
            // x points from the first curve's end to its start, and z is global up for straight
            // edges, otherwise the edge normal. For a curve from (0,0,0) to (1,0,0), x is
            // (-1,0,0), z is (0,0,1) and y = x × z is (0,1,0), which is exported as Localy.
            XYZ zVector = curve.Type == Edgetype.Straight ? XYZ.BasisZ : new XYZ(curve.Normal.X, curve.Normal.Y, curve.Normal.Z);
            XYZ yVector = xVector.CrossProduct(zVector);
            Point_type_3d local_position = 
                new Point_type_3d(yVector.X, yVector.Y, yVector.Z);

            // Exporting
            Modification_type olc_action = Modification_type.Replace;
            // If either identity is missing, both sides get fresh GUIDs and the action becomes
            // Create. When both exist, they are kept, their change flags are cleared, Improve is
            // applied and the action stays Replace.
            if (analyticalModelIdentity == null || hostElementIdentity == null)
            {
                olc_action = Modification_type.Create;
                hostElementIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                analyticalModelIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                hostElementIdentity.HasChanged = false;
                analyticalModelIdentity.HasChanged = false;
                Identity.Improve(targetIdentity: ref analyticalModelIdentity, sourceIdentity: ref hostElementIdentity);
            }
            // Stored on both objects, which is where the identity lookup at the start of this
            // method reads them.
            AnalyticalSchemas.SetEntity<Identity>(analyticalModel, analyticalModelIdentity);
            AnalyticalSchemas.SetEntity<Identity>(element, hostElementIdentity);

            // Create object...
            Bar_part_type bar_part = new Bar_part_type
            {
                Name = WallFoundationName + ".0.0",
                Last_change = analyticalModelIdentity.LastChangedDate,
                Guid = analyticalModelIdentity.Guid.ToString(),
                Action = olc_action,
                Ecc_calc = true,
                Curve = curve,
                Localy = local_position,
                Complex_material = complex_material,
                Complex_section = databaseSections.Complex_section.Last().Guid,
                End = Empty_type.Empty
            };

            // The foundation carries the host's identity and the bar part carries the analytical
            // model's, so each Revit object keeps its own GUID in the output.
            Lnfoundation_type foundation = new Lnfoundation_type
            {
                Guid = hostElementIdentity.Guid.ToString(),
                Last_change = hostElementIdentity.LastChangedDate,
                Action = olc_action,
                Name = WallFoundationName,
                Bar_part = bar_part
            };
            
            l.Add(foundation);
            itemData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(
                itemData: itemData, showElementAction: CreateShowElementAction(element),
                messageFormat: Resources.ElementSuccessfullyExported, messageParameters: first_group));
            return l;
        }

        /// <summary>
        /// Collapses several curves into one edge from the first edge's start to the last edge's
        /// end, so the curves must be ordered end to end. Only the first curve's type decides the
        /// result. Lines become one straight line; for arcs the first edge object is reused and
        /// given the last edge's end angle. Any other type yields null.
        /// </summary>
        private Edge_type MergeCurves(IList<Curve> curves)
        {
            List<Edge_type> l = new List<Edge_type>();
            foreach (Curve curve in curves)
            {
                l.Add(curve.ToEdge().First());
            }

            Edge_type returnValue = null;
            if (curves[0] is Line)
            {
                returnValue = Edge_type.CreateLine(l.First().Point[0], l.Last().Point[1]);
            }
            else if (curves[0] is Arc)
            {
                returnValue = l.First();
                returnValue.End_angle = l.Last().End_angle;
            }
            return returnValue;
        }
    }
}
