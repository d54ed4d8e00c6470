/*
 * Turns slab foundation analytical elements from a Revit model into Sffoundation_type records. It
 * makes one record per slab, or one per piece when the slab's analytical contours are split.
 * ProcessSlabFoundations loops over the input, calls ProcessSlabFoundation for each element and
 * gathers the non-null results. For each element, the code first checks the host and model
 * identities. It then reads the contours and alignment, resolves the structural material through
 * the material map, and decides between Added and Modified. Finally it writes the identities back
 * to the Revit elements and builds the records, logging one report entry built from the same
 * report item data and entity strings.
 */
namespace PribeDex.Interop.StruXml.Revit.Export
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;
    using static PribeDex.Interop.MaterialMap;
    using PribeDex.Interop.StruXml.Data;
    using PribeDex.Interop.StruXml.Revit.Properties;
    using PribeDex.Interop.StruXml.Revit.SchemaData;

    /// <summary>
    /// Converts Revit data into STD data.
    /// </summary>
    internal class SlabFoundationExtractor : BaseExtractor
    {
        /// <summary>
        /// Name of the foundation.
        /// </summary>
        private const string SlabFoundationName = "F";

        /// <summary>
        /// Initializes a new instance of the <see cref="SlabFoundationExtractor"/> class.
        /// </summary>
        /// <param name="baseParams">The parameter collection.</param>
        public SlabFoundationExtractor(BaseExtractorParams baseParams)
        : base(baseParams)
        {
        }

        /// <summary>
        /// Converts all the given slabs to standard conformant foundations.
        /// </summary>
        /// <param name="slabFoundationCollection">The slabs in a collection.</param>
        /// <returns>
        /// STD foundations.
        /// </returns>
        public List<Sffoundation_type> ProcessSlabFoundations(List<AnalyticalElement<Autodesk.Revit.DB.FloorType>> slabFoundationCollection)
        {
            // Slabs that are skipped or fail add nothing, so the result can be shorter than the
            // input, or longer when slabs are split into pieces.
            var foundations = new List<Sffoundation_type>();
            foreach (var slab in slabFoundationCollection)
            {
                List<Sffoundation_type> convertedSlabs = ProcessSlabFoundation(slab);

                if (convertedSlabs != null)
                {
                    foundations.AddRange(convertedSlabs);
                }

                // Reported once per input element, whether or not it produced any foundation.
                this.Report(1);
            }

            return foundations;
        }

        /// <summary>
        /// Converts the given Revit slab to a standard conformant foundation.
        /// </summary>
        /// <param name="analyticalElement">The Revit slab.</param>
        /// <returns>
        /// STD foundation.
        /// </returns>
        public List<Sffoundation_type> ProcessSlabFoundation(
            AnalyticalElement<Autodesk.Revit.DB.FloorType> analyticalElement)
        {
            var analyticalModel = analyticalElement.Model;
            var hostElement = analyticalElement.Host;
            // Either identity can be null when the element carries none; the null-conditional on
            // the GUID below relies on that.
            var upToDateHostIdentity = analyticalElement.Host.GetEntity<Identity>();
            var upToDateModelIdentity = analyticalElement.Model.GetEntity<Identity>();
            // The same three strings describe the element in every log entry this method writes.
            var entities = new string[] { "Slab Foundation", analyticalElement.Type.Name, analyticalModel.Id.ToString() };

            // Starts as not exported and only the two success paths switch it to exported, so
            // every early return logs the element as not exported.
            var reportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Slab Foundation",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = upToDateModelIdentity?.Guid.ToString(),
            };

            // Skips the element only when neither the host nor the model identity passes
            // ValidForExport; one of them passing is enough to continue.
            if (!this.ValidForExport(upToDateHostIdentity) && !this.ValidForExport(upToDateModelIdentity))
            {
                // no change, no need for conversion.
                this.Report(PribeDex.Interop.LogEntry.General(reportItemData, this.CreateShowElementAction(analyticalModel), Resources.NoChanges, entities));
                // Returns null rather than an empty list; the loop in ProcessSlabFoundations skips
                // null results.
                return null;
            }

            List<List<Contour_type>> contours;
            Ver_align floorAlignment;
            try
            {
                // Both calls sit inside the try so geometry problems become logged errors; only
                // the two exception types below are caught, and any other propagates to the
                // caller.
                contours = AnalyticalDataExtractor.GetSlabContours(analyticalModel);
                floorAlignment = AnalyticalDataExtractor.GetFloorEccentricity(analyticalModel);
            }
            catch (InvalidOperationException)
            {
                this.Report(PribeDex.Interop.LogEntry.Error(reportItemData, this.CreateShowElementAction(analyticalModel), Resources.LackOfAnalyticalModel, entities));
                return null;
            }
            catch (ArgumentException ex)
            {
                // The exception message is folded into the entity strings so the log shows why
                // this element failed.
                this.Report(PribeDex.Interop.LogEntry.Error(reportItemData, this.CreateShowElementAction(analyticalModel), Resources.ElementExportFailedWithError, PribeDex.Interop.Common.Summarize(entities, ex.Message)));
                return null;
            }

            Autodesk.Revit.DB.Material floorMaterial;
            double width;
            // The out thickness becomes the thickness value written on every part. A false return
            // means no structural material, which is logged against the host element rather than
            // the analytical model.
            if (analyticalElement.Type.GetStructuralMaterialAndThickness(out floorMaterial, out width) == false)
            {
                this.Report(PribeDex.Interop.LogEntry.Error(reportItemData, this.CreateShowElementAction(hostElement), Resources.ElementStructuralMaterialNotAssigned, entities));

                return null;
            }

            // Looks up the partner material for the Revit material's unique id; only the first
            // match is used.
            var matchingPairs = this.materialMap.FindForeign(floorMaterial.UniqueId, true);
            if (matchingPairs.Count == 0)
            {
                // A material with no mapped partner cannot be exported, so the element stops here
                // with an error.
                this.Report(PribeDex.Interop.LogEntry.Error(reportItemData, this.CreateShowElementAction(hostElement), Resources.ElementHasNoMappedMaterial, entities));
                return null;
            }

            // All parts of this slab share this material id.
            var materialID = matchingPairs.First().Native.Id;

            PribeDex.Interop.StruXml.Data.Modification_type modState = Modification_type.Modified;
            // If either identity is missing, both are replaced with fresh ones that have new GUIDs
            // and the current time, and the element is sent as Added. A half-tagged element
            // therefore loses its remaining GUID as well.
            if (upToDateModelIdentity == null || upToDateHostIdentity == null)
            {
                modState = Modification_type.Added;
                upToDateHostIdentity = new Identity(Guid.NewGuid(), PribeDex.Interop.StruXmlTime.Now, false);
                upToDateModelIdentity = new Identity(Guid.NewGuid(), PribeDex.Interop.StruXmlTime.Now, false);
            }
            else
            {
                // Existing identities have their changed flag cleared before Identity.Improve,
                // which takes both by ref and may replace them, so everything read afterwards
                // comes from its result.
                upToDateHostIdentity.HasChanged = false;
                upToDateModelIdentity.HasChanged = false;
                Identity.Improve(ref upToDateModelIdentity, ref upToDateHostIdentity);
            }

            // foundation unique name
            string fdName = GetFDId(analyticalModel, SlabFoundationName);

            // One contour group gives a single foundation whose part uses the model GUID directly;
            // more than one group means the slab is split.
            if (contours.Count == 1)
            {
                // not divided...

                analyticalModel.SetEntity(upToDateModelIdentity);
                // Together with the model write just above, this stores the identities on the
                // Revit elements whose GUIDs and dates the record below uses.
                hostElement.SetEntity(upToDateHostIdentity);

                // The first point of the first edge of the first contour becomes the local origin.
                // An empty contour makes First throw here, outside the try, so that exception
                // leaves this method.
                Point_type_3d localPos = contours[0].First().Edge.First().Point.First();

                Slab_part_type slabPart = new Slab_part_type(true)
                {
                    Action = modState,
                    Contour = contours[0],
                    Alignment = floorAlignment,
                    Hash_order_id = "0",
                    Ortho_ratio = 1,

                    // equivalent to global coordinates, because foundations are always flat
                    Local_x = Point_type_3d.UnitX,

                    // equivalent to global coordinates, because foundations are always flat
                    Local_y = Point_type_3d.UnitY,

                    // Coordinate system origin point.
                    Local_pos = localPos,
                    Last_change = upToDateModelIdentity.LastChangedDate,
                    Guid = upToDateModelIdentity.Guid.ToString(),
                    Align_offset = 0,
                    Ortho_alfa = 0,
                    Complex_material = materialID,
                };

                // Thickness is given as a single value located at the local origin.
                slabPart.Thickness.Add(new Location_value(localPos.X, localPos.Y, localPos.Z, width));

                // The host identity supplies the foundation's GUID and date while the part uses
                // the model identity, linking the record to both Revit elements.
                Sffoundation_type slabFoundation = new Sffoundation_type()
                {
                    Slab_part = slabPart,
                    Last_change = upToDateHostIdentity.LastChangedDate,
                    Name = fdName,
                    Guid = upToDateHostIdentity.Guid.ToString(),
                    Action = modState,
                };

                reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
                this.Report(PribeDex.Interop.LogEntry.Success(reportItemData, this.CreateShowElementAction(hostElement), Resources.ElementSuccessfullyExported, entities));
                return new List<Sffoundation_type> { slabFoundation };
            }
            else
            {
                // divided...

                List<string> slabPartGuids = PlateExtractor.SetItemGuids(ref upToDateModelIdentity, contours.Count, false);
                // Both calls take an identity by ref and return one GUID per piece. The identities
                // are written to the elements only afterwards, so whatever SetItemGuids changes in
                // them is what the elements store.
                List<string> sfGuids = PlateExtractor.SetItemGuids(ref upToDateHostIdentity, contours.Count, false);

                analyticalModel.SetEntity(upToDateModelIdentity);
                hostElement.SetEntity(upToDateHostIdentity);

                var sffoundations = new List<Sffoundation_type>();

                // For example, three contour groups give three foundations that share the same
                // name, material, width, alignment and state. They are told apart by
                // slabPartGuids[i] and sfGuids[i].
                for (int i = 0; i < contours.Count; i++)
                {
                    List<Contour_type> contour = contours[i];
                    // Each piece uses its own first point as both its origin and its thickness
                    // location.
                    Point_type_3d localPos = contour.First().Edge.First().Point.First();
                    Slab_part_type slabPart = new Slab_part_type(true)
                    {
                        Action = modState,
                        Contour = contour,
                        Alignment = floorAlignment,
                        Hash_order_id = "0",
                        Ortho_ratio = 1,

                        // equivalent to global coordinates, because foundations are always flat
                        Local_x = Point_type_3d.UnitX,

                        // equivalent to global coordinates, because foundations are always flat
                        Local_y = Point_type_3d.UnitY,

                        // Coordinate system origin point.
                        Local_pos = localPos,
                        Last_change = upToDateModelIdentity.LastChangedDate,
                        Guid = slabPartGuids[i],
                        Align_offset = 0,
                        Ortho_alfa = 0,
                        Complex_material = materialID,
                    };
                    slabPart.Thickness.Add(new Location_value(localPos.X, localPos.Y, localPos.Z, width));

                    Sffoundation_type slabFoundation = new Sffoundation_type()
                    {
                        Slab_part = slabPart,
                        Last_change = upToDateHostIdentity.LastChangedDate,
                        Name = fdName,
                        Guid = sfGuids[i],
                        Action = modState,
                    };

                    sffoundations.Add(slabFoundation);
                }

                reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
                // The success message also carries the piece count as text, appended to the entity
                // strings.
                this.Report(PribeDex.Interop.LogEntry.Success(reportItemData, this.CreateShowElementAction(hostElement), Resources.SlabFoundationSuccesfullyExportedInPieces, entities.GetExtended<string>(sffoundations.Count.ToString())));
                return sffoundations;
            }
        }
    }
}
