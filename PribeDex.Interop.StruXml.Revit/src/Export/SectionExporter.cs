/*
 * Converts Revit section family symbols into StruXml Section_type records. Execute keeps the
 * mapping entries that have no destination section but do have a source section and a material
 * type, and transforms each of them. Each created section is written back into its entry's
 * destination. For each symbol, the family is opened for editing and its matching type is made
 * current. Its sweeps or extrusions at the best available visibility level are turned into
 * face-local profile loops through solid union and difference. Failures become debug log results
 * instead of exceptions, and each success also yields an element-to-identity pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.Export.Mapping.Sec;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Element = Autodesk.Revit.DB.Element;

namespace PribeDex.Interop.StruXml.Revit.Export;

// ReSharper disable once InconsistentNaming
internal class SectionExporter
{
    /// <summary>
    /// The project document whose section families are opened with EditFamily in
    /// GetRegionGroupFromGeometry.
    /// </summary>
    private readonly Document document;

    public SectionExporter(ViewModel settings)
    {
        document = settings.Document;
    }

    public (BaseExporter<Section_type>.ExportResult, Dictionary<Element, Identity>) Execute(List<SectionMappingElement> sectionMapping)
    {
        // ToList runs Transform exactly once per filtered entry, because createdSections is
        // enumerated twice below and Transform mutates each mapping entry.
        var createdSections = sectionMapping
            .Where(sm => sm.SecMapDst.Section == null && sm.SecMapSrc.Section != null && sm.SecMapSrc.MaterialType != null)
            .Distinct()
            .Select(Transform)
            .ToList();
        var results = createdSections.Select(cr => cr.Item1);

        // For readability, (ReSharper suggestion):
        var sectionResults = new List<BaseExporter<Section_type>.ExportResult>();
        sectionResults.AddRange(results);

        // All per-section results, including failure logs, are wrapped into one combined result.
        var finalResult = new BaseExporter<Section_type>.ExportResult(sectionResults);
        // If two created sections share the same source element, the first correspondence is kept.
        var elemCorrespondences = createdSections.Where(t => t.Item2 != null)
            .GroupBy(t => t.Item2.First)
            .ToDictionary(g => g.Key, g => g.First().Item2.Second);

        return (finalResult, elemCorrespondences);
    }

    /// <summary>
    /// Any exception here, including Revit geometry or family errors from CreateNewSection, is
    /// turned into a debug log result with a null pair. Execute then drops that pair when building
    /// correspondences.
    /// </summary>
    private (BaseExporter<Section_type>.ExportResult, Pair<Element, Identity>) Transform(SectionMappingElement sectionMappingElement)
    {
        try
        {
            var revitSection = sectionMappingElement.SecMapSrc.Section ?? throw new Exception("Unknown section.");
            var materialType = sectionMappingElement.SecMapSrc.MaterialType ?? throw new Exception("Unknown material type.");

            var identityData = AnalyticalSchemas.GetIdentityDataSafe(revitSection);

            var targetSection = CreateNewSection(identityData, revitSection, materialType);

            // Once the destination is set, this entry no longer passes the filter in Execute, so a
            // later run will not export it again.
            sectionMappingElement.SecMapDst.Section = targetSection;

            var elemCorrespondence = new Pair<Element, Identity>(revitSection, identityData);

            return (
                new BaseExporter<Section_type>.ExportResult(targetSection, new LogMessage(LogType.Debug, "New section created: " + revitSection.Name + ".")),
                elemCorrespondence
            );
        }
        catch (Exception)
        {
            return (
                new BaseExporter<Section_type>.ExportResult(new LogMessage(LogType.Debug, "Could not export section: " + sectionMappingElement.SecMapSrc.Text)),
                null
            );
        }
    }

    /// <summary>
    /// Sweeps take precedence. Extrusions are read only when there are no sweeps or the sweeps
    /// produce no profile.
    /// </summary>
    private List<List<CurveLoop>> GetFdProfile(Document familyDocument)
    {
        if (TryGetFdProfileFromSweep(familyDocument, out var profile)) return profile;
        if (TryGetFdProfileFromExtrusion(familyDocument, out profile)) return profile;
        throw new Exception("This section is not supported yet.");
    }

    /// <summary>
    /// Prefers elements shown at Fine detail, then those shown at Medium, and otherwise returns the
    /// list unchanged. For example, one Fine sweep plus two Coarse-only sweeps returns just the
    /// Fine one.
    /// </summary>
    private List<T> GetBestVisibilityGroup<T>(List<T> elements) where T : GenericForm
    {
        var showInFineElements = elements.Where(e => e.GetVisibility().IsShownInFine);
        if (showInFineElements.Any()) return showInFineElements.ToList();

        var showInMediumElements = elements.Where(e => e.GetVisibility().IsShownInMedium);
        if (showInMediumElements.Any()) return showInMediumElements.ToList();

        return elements;
    }

    /// <summary>
    /// Loops whose plane normal matches the first loop's normal count as material, and loops facing
    /// the opposite way count as holes. Loops in any other orientation are ignored. Because the
    /// first loop always matches itself, posLoops is never empty, so the seedless Aggregate below
    /// has at least one element.
    /// </summary>
    private List<List<CurveLoop>> GetFdProfileFromIntermediateProfile(List<CurveLoop> revitProfile)
    {
        if (!revitProfile.Any()) return new();

        var extrusionNormal = revitProfile.First().GetPlane().Normal;

        var posLoops = new List<CurveLoop>();
        var negLoops = new List<CurveLoop>();

        foreach (var loop in revitProfile)
        {
            if (loop.GetPlane().Normal.IsAlmostEqualTo(extrusionNormal)) posLoops.Add(loop);
            else if (loop.GetPlane().Normal.Negate().IsAlmostEqualTo(extrusionNormal)) negLoops.Add(loop);
        }

        // Each loop is extruded 100 units along the shared normal so that overlapping regions can
        // be merged and holes cut with Boolean operations.
        var posSolids = posLoops.Select(pl => GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { pl }, extrusionNormal, 100));
        var negSolids = negLoops.Select(nl => GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { nl }, extrusionNormal, 100));

        var solid = posSolids.Aggregate((current, next) => BooleanOperationsUtils.ExecuteBooleanOperation(current, next, BooleanOperationsType.Union));
        foreach (var negativeVolume in negSolids)
        {
            solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, negativeVolume, BooleanOperationsType.Difference);
        }

        // Only the end caps whose outward normal equals the extrusion normal are kept. After the
        // union, each disjoint piece of material yields one such face.
        var faces = solid.Faces.Cast<Face>().OfType<PlanarFace>().Where(f => f.FaceNormal.IsAlmostEqualTo(extrusionNormal)).ToList();

        if (!faces.Any()) return new();

        // The averaged face origin becomes the local origin, and the first face's axes become the
        // local basis.
        var faceOrigin = XYZ.Zero;
        foreach (var face in faces) faceOrigin += face.Origin;
        faceOrigin = faceOrigin.Divide(faces.Count());

        // Its Inverse maps world curves into this face frame, so the exported contours are
        // expressed in the section's own 2D coordinates.
        var faceToAbsoluteTransform = new Transform(Autodesk.Revit.DB.Transform.Identity)
        {
            BasisX = faces.First().XVector,
            BasisY = faces.First().YVector,
            BasisZ = faces.First().FaceNormal,
            Origin = faceOrigin
        };

        var list = new List<List<CurveLoop>>();

        foreach (var face in faces)
        {
            var regionProfile = new List<CurveLoop>();
            // A face's outer and inner edge loops together form one region, so holes stay attached
            // to their outline.
            foreach (EdgeArray loop in face.EdgeLoops)
            {
                var curveLoop = new CurveLoop();
                foreach (Edge edge in loop)
                {
                    var curve = edge.AsCurveFollowingFace(face)
                        .CreateTransformed(faceToAbsoluteTransform.Inverse);
                    curveLoop.Append(curve);
                }
                regionProfile.Add(curveLoop);
            }
            list.Add(regionProfile);
        }

        if (list.Any()) return list;
        return new();
    }

    /// <summary>
    /// Each sweep's profile comes from its own sketch or, failing that, from its profile family
    /// symbol. Sweeps with neither are skipped.
    /// </summary>
    private bool TryGetFdProfileFromSweep(Document familyDocument, out List<List<CurveLoop>> profile)
    {
        profile = null;
        var sweeps = familyDocument.GetElements<Sweep>();
        if (sweeps.Count == 0) return false;

        var bestVisibilitySweeps = GetBestVisibilityGroup(sweeps);

        var revitProfile = new List<CurveLoop>();
        foreach (var revitSweepWithGeometry in bestVisibilitySweeps)
        {
            if (!TryGetRevitProfileFromSketch(revitSweepWithGeometry.ProfileSketch, out var sweepProfile, out var sweepBackwards)
                && !TryGetRevitProfileFromSymbol(familyDocument, revitSweepWithGeometry.ProfileSymbol, out sweepProfile, out sweepBackwards)) continue;

            // Only the first loop of the path sketch is used. Its direction is taken from the
            // start of its first curve to the end of its last curve.
            var pathCurve = revitSweepWithGeometry.PathSketch.Profile.ToCurveLoops().First();
            var pathStart = pathCurve.First().GetStart();

            // Check whether profile needs to be flipped.
            if (!((pathCurve.Last().GetEnd() - pathStart).Normalize()).IsAlmostEqualTo(XYZ.BasisX.Negate()))
                foreach (var profileCurveArr in sweepProfile) profileCurveArr.Flip();

            revitProfile.AddRange(sweepProfile);
        }

        var fdProfile = GetFdProfileFromIntermediateProfile(revitProfile);

        if (fdProfile.Any())
        {
            profile = fdProfile;
            return true;
        }
        return false;
    }

    /// <summary>
    /// A null sketch yields false. Otherwise the profile is the sketch's loops, and backwards is
    /// true only when the sketch plane faces -X.
    /// </summary>
    private bool TryGetRevitProfileFromSketch(Sketch sketch, out List<CurveLoop> profile, out bool backwards)
    {
        profile = null;
        backwards = false;

        if (sketch == null) return false;

        var sketchPlane = sketch.SketchPlane.GetPlane();

        profile = sketch.Profile.ToCurveLoops();
        backwards = sketchPlane.Normal.IsAlmostEqualTo(XYZ.BasisX.Negate());

        return true;
    }

    private bool TryGetRevitProfileFromSymbol(Document familyDocument, FamilySymbolProfile profileSymbol, out List<CurveLoop> profile, out bool backwards)
    {
        profile = null;
        backwards = false;

        if (profileSymbol == null) return false;
        // Opens the profile family for editing and reads only its first sketch.
        var profileFamilyDocument = familyDocument.EditFamily(profileSymbol.Profile.Family);
        var sketches = profileFamilyDocument.GetElements<Sketch>();
        if (sketches.Count != 0)
        {
            var revitProfileSymbol = sketches.First();
            if (TryGetRevitProfileFromSketch(revitProfileSymbol, out profile, out backwards)) return true;
        }
        return false;
    }

    /// <summary>
    /// The loops from all chosen extrusions are merged into one intermediate profile before the
    /// Boolean processing.
    /// </summary>
    private bool TryGetFdProfileFromExtrusion(Document familyDocument, out List<List<CurveLoop>> profile)
    {
        profile = null;
        var extrusions = familyDocument.GetElements<Extrusion>();
        if (extrusions.Count == 0) return false;

        var bestVisibilityExtrusions = GetBestVisibilityGroup(extrusions);

        // Add all Sketch Profiles together
        var revitProfile = new List<CurveLoop>();
        foreach (var revitExtrusionWithGeometry in bestVisibilityExtrusions)
        {
            if (!TryGetRevitProfileFromSketch(revitExtrusionWithGeometry.Sketch, out var extProfile, out var extBackwards)) continue;
            
            // Check whether profile needs to be flipped. 
            if (!revitExtrusionWithGeometry.Sketch.SketchPlane.GetPlane().Normal.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                foreach (var profileCurveArr in extProfile) profileCurveArr.Flip();
            
            revitProfile.AddRange(extProfile);
        }

        var fdProfile = GetFdProfileFromIntermediateProfile(revitProfile);

        if (fdProfile.Any())
        {
            profile = fdProfile;
            return true;
        }
        return false;
    }

    private List<Region_type> GetRegionGroupFromGeometry(FamilySymbol revitSection)
    {
        var sectionFamilyDocument = document.EditFamily(revitSection.Family);

        var profileFamilyManager = sectionFamilyDocument.FamilyManager;
        var families = profileFamilyManager.Types.Cast<FamilyType>();
        // Looks for the family type named like the symbol and falls back to the first type. It
        // throws only when the family has no types at all.
        var famType = families.FirstOrDefault(t => t.Name == revitSection.Name);

        if (famType == null && families.Count() != 0) famType = profileFamilyManager.Types.Cast<FamilyType>().First();
        if (famType == null) throw new InvalidOperationException("Could not find family type '" + revitSection.Name + "' in family document.");

        // Setting CurrentType and regenerating need a transaction. This makes the geometry reflect
        // the chosen type's parameter values before the profile is read.
        using (var trans = new Transaction(sectionFamilyDocument, "Set current family type"))
        {
            trans.Start();
            profileFamilyManager.CurrentType = famType;
            sectionFamilyDocument.Regenerate();
            trans.Commit();
        }

        var profileInfos = GetFdProfile(sectionFamilyDocument);
        // The family document is closed without saving, so the type switch is never persisted.
        sectionFamilyDocument.Close(false);

        // Each face-local profile becomes one region. An empty profile list triggers the exception
        // below.
        var regionGroup = profileInfos.Select(p => new Region_type(p.ToContours()));

        if (regionGroup.Count() == 0)
            throw new Exception("Could not extract edges from section face.");

        return regionGroup.ToList();
    }

    /// <summary>
    /// The Guid and last-change date come from the identity, and the section type is always Beam.
    /// For example, materialType "Steel" with family "W Shapes" gives the code "Revit Steel
    /// Sections", with the family name as the type and the symbol name as the size.
    /// </summary>
    public Section_type CreateNewSection(Identity identity, FamilySymbol revitSection, string materialType)
    {
        var regionGroup = GetRegionGroupFromGeometry(revitSection);

        var section = new Section_type(true)
        {
            Region_group = regionGroup,
            Guid = identity.Guid.ToString(),
            Action = Modification_type.Added,
            Last_change = identity.LastChangedDate,
            Type = Sectiontype.Beam,

            Name = revitSection.Name,
            Fd_name_code = "Revit " + materialType + " Sections",
            Fd_name_type = revitSection.FamilyName,
            Fd_name_size = revitSection.Name,
        };

        // Only the exact strings "Steel", "Concrete" and "Timber" are matched, case-sensitively.
        // Any other value, such as "steel", falls through to Item_1.
        section.Fdmat = materialType switch
        {
            "Steel" => Fd_mat_type.Item0,
            "Concrete" => Fd_mat_type.Item3,
            "Timber" => Fd_mat_type.Item4,
            _ => Fd_mat_type.Item_1,
        };

        return section;
    }
}
