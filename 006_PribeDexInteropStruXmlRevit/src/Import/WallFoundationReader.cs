/*
 * Creates Revit continuous footings under existing walls from imported wall foundation records.
 * The batch method first collects wall location curves into a field, then processes each record
 * and reports progress after it. For each record, the bar part's complex section is resolved to a
 * section Guid and mapped to a footing type id, with a fallback through all complex sections and
 * the stored map. The host wall is then matched by the bar's first curve. After the footing is
 * created and the document regenerated, identities are stored on the footing and on its analytical
 * model.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class WallFoundationReader : BaseReader
    {
        private MappingVM foundationTypes;
        /// <summary>
        /// The imported complex sections, used first to turn the bar's complex section into a
        /// section Guid.
        /// </summary>
        private List<Complex_section_type> complexSections;
        /// <summary>
        /// Filled by ReadWallFoundations; ReadWallFoundation relies on it being set before it looks
        /// up walls.
        /// </summary>
        private Dictionary<Curve, Wall> locationCurves;

        public WallFoundationReader(ExternalCommandData commandData, MappingVM foundationTypes,
            List<Complex_section_type> complexSections, List<Section_type> allSections, Action<double?, LogEntry> log) : base(commandData, log)
        {
            this.foundationTypes = foundationTypes;
            this.complexSections = complexSections;
            this.allSections = allSections;
        }

        /// <summary>
        /// Reads wall foundations and create them.
        /// </summary>
        /// <param name="wallFoundations">Wall foundations.</param>
        public void ReadWallFoundations(List<Lnfoundation_type> wallFoundations)
        {
            if (wallFoundations == null)
            {
                return;
            }

            // The wall lookup is built even for an empty list, unlike the support readers.
            locationCurves = GeometryReferenceHandler.GetLocationCurvesByWalls(document);
            foreach (Lnfoundation_type wallFoundation in wallFoundations)
            {
                ReadWallFoundation(wallFoundation);
                Report(1);
            }
        }

        /// <summary>
        /// Reads single wall foundation.
        /// </summary>
        /// <param name="wallFoundation">Wall foundation.</param>
        public void ReadWallFoundation(Lnfoundation_type wallFoundation)
        {
            Bar_part_type bar = wallFoundation.Bar_part;
            Curve curve = bar.Curve.ToCurve(document)[0];
            // This Guid drives both the reported type name and the type-id lookup.
            string guid = complexSections.GetSectionGuid(wallFoundation.Bar_part.Complex_section);

            var report = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Wall foundation",
                AttributeType = allSections.GetSectionName(guid),
                AttributeID = wallFoundation.Bar_part.Name + " (" + wallFoundation.Guid + ")",
                GUID = wallFoundation.Guid
            };

            ContFootingType fType = null;

            // If this lookup gives no id, the Guid is resolved again from all complex sections in
            // the mapping and looked up in StoredMap, whose value becomes an int element id. A
            // missing key leaves id null and ends in the not-found error.
            ElementId id = foundationTypes.GetRevitElementID(guid);
            if (id == null)
            {
                guid = foundationTypes.AllComplexSections.GetSectionGuid(wallFoundation.Bar_part.Complex_section);
                report.AttributeType = allSections.GetSectionName(guid);

                if (foundationTypes.StoredMap.ContainsKey(guid))
                {
                    id = new ElementId(Convert.ToInt32(foundationTypes.StoredMap[guid]));
                }
            }

            if (id != null)
            {
                // A wrong id that is not a ContFootingType leaves fType null, which is reported
                // as an error.
                fType = document.GetElement(id) as ContFootingType;
                if (fType == null)
                {
                    ErrorReport("Wall foundation", wallFoundation.Name + " (Guid: " + wallFoundation.Guid + ")", "mapped element is not a continuous footing type", report);
                    return;
                }
            }
            else
            {
                ErrorReport("Wall foundation", wallFoundation.Name + " (Guid: "+ wallFoundation.Guid + ")", "foundation type not found in mapping database", report);
                return;
            }

            // The host is the wall whose location curve matches the bar's first curve; no match
            // means the record is skipped.
            Wall host = GeometryReferenceHandler.GetWallByLocationCurve(locationCurves, curve);
            if (host == null)
            {
                ErrorReport("Wall foundation", wallFoundation.Name + " (Guid: " + wallFoundation.Guid + ")", "wall not found", report);
                return;
            }

            ContFooting fnd = document.Create.NewFoundationWall(fType, host);

            document.Regenerate(); // To access analytical model properties.
            
            AnalyticalModel analModel = fnd.GetAnalyticalModel();


            // Store additional informations for updating purpose
            var identity = new Identity(new Guid(wallFoundation.Guid), wallFoundation.Last_change, false);
            fnd.SetEntity(identity);

            // The analytical model is tagged with the bar part's Guid and change stamp, separate
            // from the foundation's identity.
            var identityAnalModel = new Identity(new Guid(bar.Guid), bar.Last_change, false);
            analModel.SetEntity(identityAnalModel);

            // The report becomes Imported only once the footing and both identities are in place.
            report.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Wall foundation", report.AttributeID, report);
        }
    }
}
