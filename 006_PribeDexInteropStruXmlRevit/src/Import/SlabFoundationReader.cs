/*
 * Creates Revit foundation slabs from imported slab foundation records and reports progress after
 * each record. For each record, the floor type is looked up by the record's Guid. The first
 * contour is turned into a curve array, and the Z of its first point chooses a level and offset; a
 * base level is created when no level fits. The slab is created and raised by half its thickness.
 * The document is then regenerated so the analytical model can be edited, holes are cut from the
 * contour list and alignment is set. Finally, Guid and last-change identities are stored on both
 * the slab and its analytical model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class SlabFoundationReader : BaseReader
    {
        /// <summary>
        /// Shared type mapping. MappingHelper turns a record Guid into a type name, and
        /// GetRevitElementID turns that name into the floor type's element id.
        /// </summary>
        private MappingVM foundationTypes;

        public SlabFoundationReader(ExternalCommandData commandData, MappingVM foundationTypes, Action<double?, LogEntry> log) : base(commandData, log)
        {
            this.foundationTypes = foundationTypes;
        }

        /// <summary>
        /// Reads slab foundations and create them.
        /// </summary>
        /// <param name="slabFoundations">Slab foundations.</param>
        public void ReadSlabFoundations(List<Sffoundation_type> slabFoundations)
        {
            // A null list means there is nothing to import, and no progress is reported.
            if (slabFoundations == null)
            {
                return;
            }

            foreach (Sffoundation_type slabFoundation in slabFoundations)
            {
                ReadSlabFoundation(slabFoundation);
                // This runs after every record, including ones that ended early with an error
                // report, so progress counts records rather than created slabs.
                Report(1); // only one item if stepping by item
            }
        }

        /// <summary>
        /// Read single slab foundation.
        /// </summary>
        /// <param name="slabFoundation">Slab foundation.</param>
        public void ReadSlabFoundation(Sffoundation_type slabFoundation)
        {
            // The normal passed to NewFoundationSlab points up the Z axis, so the slab is
            // horizontal.
            var normal = new XYZ(0, 0, 1); // vertical
            Slab_part_type slabPart = slabFoundation.Slab_part;
            // The same type name goes into the report and is used below to fetch the FloorType
            // element.
            string type = foundationTypes.MappingHelper[slabFoundation.Guid];
            // The report is marked Imported from the start; error paths hand it to ErrorReport
            // unchanged.
            var report = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.Imported,
                AttributeName = "Foundation slab",
                AttributeType = type,
                AttributeID = slabFoundation.Slab_part.Name + " (" + slabFoundation.Guid + ")",
                GUID = slabFoundation.Guid
            };

            // Self-connected contours are rejected before any element is created, so nothing needs
            // undoing.
            if (PlateReader.IsSelfConnected(slabPart))
            {
                ErrorReport("Foundation slab", slabPart.Name, "Foundation slab creation failed because it is self connected. Revit can't handle.", report);
                return;
            }

            // Only the first contour forms the outline; the whole contour list is passed to
            // CutHolesToSlab later.
            CurveArray curveArray = slabPart.Contour[0].ToCurveArray(document);

            var floorType = document.GetElement(foundationTypes.GetRevitElementID(type)) as FloorType;
            var levelCollector = new FilteredElementCollector(document).OfClass(typeof(Level));
            List<Level> levels = levelCollector.ToElements().Select(x => x as Level).ToList();
            // The start point of the first curve gives the slab height. For example, a contour at
            // Z = 3.0 sends 3.0 to the level lookup.
            double baseLevelOffset = curveArray[0].GetEndPoint(0).Z; // height

            Level baseLevel;
            double offset;
            // If GetLevelAndOffset throws ArgumentException, a base level is created from the same
            // levels list and the lookup is retried once; a second failure is not caught.
            try
            {
                RevitExtensions.GetLevelAndOffset(levels, baseLevelOffset, out baseLevel, out offset);
            }
            catch (ArgumentException)
            {
                GridAndLevelReader.CreateBaseLevel(commandData, log, levels);
                RevitExtensions.GetLevelAndOffset(levels, baseLevelOffset, out baseLevel, out offset);
            }

            // Half the first thickness value is added after converting metres to feet. For
            // example, a 0.4 m slab adds 0.2 m, about 0.656 ft.
            offset += Extensions.MeterToFeet(slabFoundation.Slab_part.Thickness[0].Val) / 2;

            Floor foundationSlab = document.Create.NewFoundationSlab(curveArray, floorType, baseLevel, true, normal);
            // The offset is applied after creation through the height-above-level parameter.
            foundationSlab.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);

            document.Regenerate(); // To access analytical model properties.
            
            AnalyticalModel analModel = foundationSlab.GetAnalyticalModel();
            analModel.SetParameterValue(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_AREA_REFERENCE, 1);
            analModel.SetParameterValue(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_REFERENCE_LEVEL, new ElementId(-3));
            ImportHelper.CutHolesToSlab(document, foundationSlab, slabFoundation.Slab_part.Contour);
            
            // Alignment receives the raw contour height, not the level-relative offset computed
            // above.
            PlateReader.SetFloorAlignment(document, foundationSlab, slabPart.Alignment, baseLevelOffset);
            
            // Store additional informations for updating purpose
            var identity = new Identity(new Guid(slabFoundation.Guid), slabFoundation.Last_change, false);
            foundationSlab.SetEntity(identity);

            // The analytical model carries the slab part's own Guid and change stamp, separate
            // from the foundation's identity.
            var identityAnalModel = new Identity(new Guid(slabPart.Guid), slabPart.Last_change, false);
            analModel.SetEntity(identityAnalModel);

            SuccessReport("Foundation slab", report.AttributeID, report);
        }
    }
}
