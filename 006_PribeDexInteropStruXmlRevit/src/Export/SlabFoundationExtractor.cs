using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.Properties;
using Element = Autodesk.Revit.DB.Element;
using LogEntry = PribeDex.Interop.LogEntry;
using Pair = PribeDex.Interop.MaterialMap.Pair;
using FloorType = Autodesk.Revit.DB.FloorType;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// The extractor utility class meant to take Revit Slab Foundations, and convert them,
    /// into the Struxml equivalents.
    /// </summary>
    internal class SlabFoundationExtractor : BaseExtractor
    {
        /// <summary>
        /// The name used in the struxml elements.
        /// </summary>
        private const string SlabFoundationName = "F";

        /// <summary>
        /// A mapping of all the materials that will be exported, from revit to struxml equivalents.
        /// </summary>
        private readonly MaterialMap materialMap;

        #region Ctor

        /// <summary>
        /// A simple ctor that assigns basic values.
        /// </summary>
        /// <param name="uiDocument">The revit document context.</param>
        /// <param name="materialMap">A material map from revit, to struxml.</param>
        /// <param name="log">A report function on where to display export progress.</param>
        /// <param name="isFirstTimeExport">
        /// A flag determining whether the export is the first one or not.
        /// </param>
        public SlabFoundationExtractor(
            UIDocument uiDocument, MaterialMap materialMap, Action<double?, LogEntry> log, bool isFirstTimeExport
        ) : base(uiDocument, log, isFirstTimeExport)
        {
            this.materialMap = materialMap;
        }

        #endregion
        
        #region Exporting Slabs
        
        /// <summary>
        /// An extractor meant for converting collections revit slab foundations into its struxml equivalents.
        /// </summary>
        /// <param name="slabFoundationCollection">A collection of slab floors to be exported.</param>
        /// <returns>List of slab foundations set to be exported into the struxml file.</returns> 
        public List<Sffoundation_type> ProcessSlabFoundations(List<AnalyticalElement<FloorType>> slabFoundationCollection)
        {
            // Each input element can add zero, one or several foundations, so the result count
            // need not match the input count.
            var result = new List<Sffoundation_type>();

            foreach (var floor in slabFoundationCollection)
            {
                var loadResult = ProcessSlabFoundation(floor);

                if (loadResult != null)
                {
                    result.AddRange(loadResult);
                }

                // Progress is reported once per input element, including elements that were
                // skipped or failed, so the progress total stays equal to the collection size.
                Report(1);
            }

            return result;
        }

        /// <summary>
        /// An extractor meant for converting a single instance of a revit slab
        /// into its struxml equivalents.
        /// </summary>
        /// <param name="analyticalElement">A slab floor to be exported.</param>
        /// <returns>List of slab foundations set to be exported into the
        /// struxml file, or null if the element can't be exported</returns> 
        public List<Sffoundation_type> ProcessSlabFoundation(AnalyticalElement<FloorType> analyticalElement)
        {
            var model = analyticalElement.Model;
            var host = analyticalElement.Host;

            // Either identity may be null when the element was never exported before; a null
            // identity is treated as new further below.
            var hostIdentity = AnalyticalSchemas.GetEntity<Identity>(analyticalElement.Host);
            var modelIdentity = AnalyticalSchemas.GetEntity<Identity>(analyticalElement.Model);

            var additionalValues = new[]
            {
                "Slab Foundation",
                analyticalElement.Type.Name,
                model.Id.ToString()
            };

            var reportItemDataOrigin = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Slab Foundation",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = model.Id.ToString(),
                GUID = modelIdentity?.Guid.ToString()
            };

            // The element is skipped only when neither the host nor the model is valid for export;
            // a change on either side is enough to export both.
            if (!ValidForExport(hostIdentity) && !ValidForExport(modelIdentity))
            {
                // Logging that no change has occured
                Report(LogEntry.General(
                    reportItemDataOrigin,
                    CreateShowElementAction(model),
                    Resources.NoChanges,
                    additionalValues));

                return null;
            }
            
            // Each inner list is the contour set of one separate piece of the foundation; the
            // outer count decides between a single element and split elements.
            List<List<Contour_type>> contours;
            Ver_align alignment;
            
            try
            {
                // Both calls share one error handling path, so a failure in either one exports
                // nothing for this element.
                contours = AnalyticalDataExtractor.GetSlabContours(model);
                alignment = AnalyticalDataExtractor.GetFloorEccentricity(model);
            }
            catch (InvalidOperationException)
            {
                Report(LogEntry.Error(
                    reportItemDataOrigin,
                    CreateShowElementAction(model),
                    Resources.LackOfAnalyticalModel,
                    additionalValues));

                return null;
            }
            catch (ArgumentException exception)
            {
                // Error occured during processing.
                Report(LogEntry.Error(
                    reportItemDataOrigin,
                    CreateShowElementAction(model),
                    Resources.ElementExportFailedWithError,
                    Common.Summarize(additionalValues, exception.Message)));

                return null;
            }
            
            // Gather slab floor material and thickness
            if (!analyticalElement.Type.GetStructuralMaterialAndThickness(
                    out Material material, out var thickness))
            {
                // Logging structural material was not assigned
                Report(LogEntry.Error(
                    reportItemDataOrigin,
                    CreateShowElementAction(host),
                    Resources.ElementStructuralMaterialNotAssigned,
                    additionalValues));
                return null;
            }
            
            // Gather structural material mapped external material
            var pair = materialMap.FindForeign(material.UniqueId, true);
            
            // FindForeign can return several pairs; only the first one supplies the material, and
            // any others are ignored.
            if (pair.Count == 0)
            {
                // No mapped material (error)
                Report(LogEntry.Error(
                    reportItemDataOrigin,
                    CreateShowElementAction(host),
                    Resources.ElementHasNoMappedMaterial,
                    additionalValues));

                return null;
            }

            var nMaterialId = pair.First().Native.Id;
            
            // Save the modified data by setting the given guid,
            // and adding or setting (previously added) schema data to the given host.
            var action = Modification_type.Change;

            // If either identity is missing, both get fresh GUIDs, so the host and the model
            // always stay paired as one new export.
            if (modelIdentity == null || hostIdentity == null)
            {
                action = Modification_type.New;
                
                hostIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                modelIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                // Existing identities are reset to unchanged before Improve reconciles them, so a
                // stale changed flag is not carried into this export.
                hostIdentity.HasChanged = false;
                modelIdentity.HasChanged = false;

                Identity.Improve(ref modelIdentity, ref hostIdentity);
            }
            // when possible, always export all foundation slabs as floor type "F" single element
            if (contours.Count == 1)
            {
                // Schema data is written back to the model before the output is built, so the next
                // export sees these identities as already exported.
                AnalyticalSchemas.SetEntity(model, modelIdentity);
                AnalyticalSchemas.SetEntity(host, hostIdentity);

                // Get position for the F0.0
                var position = contours[0].First().Edge.First().Point.First();
                var first = new Slab_part_type(true)
                {
                    Action = action,
                            
                    Contour = contours[0],
                    Alignment = alignment,

                    Name = SlabFoundationName + ".0.0",
                    Hash_order_id = "0",
                    Ortho_ratio = 1.0,

                    Local_x = Point_type_3d.UnitX,
                    Local_y = Point_type_3d.UnitY,
                    Local_pos = position,
                    
                    Last_change = modelIdentity.LastChangedDate,

                    Align_offset = 0,
                    Ortho_alfa = 0,

                    Complex_material = nMaterialId,
                    Guid = modelIdentity.Guid.ToString()
                };
                
                first.Thickness.Add(new Location_value(position.X, position.Y, position.Z, thickness));

                // Slab foundation F
                var firstElement = new Sffoundation_type()
                {
                    Slab_part = first,
                    Last_change = hostIdentity.LastChangedDate,
                    Action = action,
                    Name = SlabFoundationName,
                    Guid = hostIdentity.Guid.ToString()
                };

                reportItemDataOrigin.AttributeOperation = ExtendedReportItemData.Exported;

                // Logging the succesful export
                Report(LogEntry.Success(
                    reportItemDataOrigin, 
                    CreateShowElementAction(host),
                    Resources.ElementSuccessfullyExported,
                    additionalValues));
                
                return new List<Sffoundation_type>
                {
                    firstElement
                };
            }

            // otherwise, generate names "F.x.x"
            var modelGuids = PlateExtractor.SetItemGuids(ref modelIdentity, contours.Count, false);
            var hostGuids = PlateExtractor.SetItemGuids(ref hostIdentity, contours.Count, false);
            
            // The identities are stored only after SetItemGuids has updated them through ref, so
            // the stored data includes the per-piece GUIDs.
            AnalyticalSchemas.SetEntity(model, modelIdentity);
            AnalyticalSchemas.SetEntity(host, hostIdentity);

            var result = new List<Sffoundation_type>();
            for (var i = 0; i < contours.Count; i++)
            {
                // for each slab generate single element
                var contour = contours[i];
                var position = contour.First().Edge.First().Point.First();
                var slabPart = new Slab_part_type(true)
                {
                    Action = action,

                    Contour = contour,
                    Alignment = alignment,

                    Name = SlabFoundationName + ".0.0",
                    Hash_order_id = "0",
                    Ortho_ratio = 1.0,

                    Local_x = Point_type_3d.UnitX,
                    Local_y = Point_type_3d.UnitY,
                    Local_pos = position,

                    Last_change = modelIdentity.LastChangedDate,

                    Align_offset = 0,
                    Ortho_alfa = 0,

                    Complex_material = nMaterialId,
                    Guid = modelGuids[i]
                };
                
                // add also thicknesses for the part ("seznam tlouštěk")
                slabPart.Thickness.Add(new Location_value(position.X, position.Y, position.Z, thickness));
                
                // add the part to the slab type - or add a new Slab Floor element
                var obj = new Sffoundation_type
                {
                    Slab_part = slabPart,
                    Last_change = hostIdentity.LastChangedDate,
                    Action = action,
                    Name = SlabFoundationName,
                    Guid = hostGuids[i]
                };
                
                // new a copy to export
                result.Add(obj);
            }

            reportItemDataOrigin.AttributeOperation = ExtendedReportItemData.Exported;

            // Logging that the export was in pieces
            Report(LogEntry.Success(
                reportItemDataOrigin,
                CreateShowElementAction(host),
                Resources.SlabFoundationSuccesfullyExportedInPieces,
                TemplateCompilation.GetExtended(additionalValues, result.Count.ToString())));
                
            return result;
        }

        #endregion
    }
}
