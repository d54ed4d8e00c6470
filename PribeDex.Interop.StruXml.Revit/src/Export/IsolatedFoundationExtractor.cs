/*
 * Converts Revit isolated foundation family instances, each paired with its analytical model, into
 * StruXml point foundation records. ProcessIsolatedFoundations sends each element through
 * ProcessIsolatedFoundation, keeps the non-null results and reports one unit of progress per
 * element. A single element must pass these checks in turn: an export-valid identity, the footing
 * selector, the analytical model flag, an assigned structural material, a mapped material and
 * solid geometry. Most failed checks log a report entry, and every failed check yields null.
 * Identities on both the model and the instance are created or refreshed and written back before
 * the geometry is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class IsolatedFoundationExtractor : BaseExtractor
    {
        /// <summary>
        /// Passed with the analytical model to GetFDId to build the exported Name.
        /// </summary>
        private const string IsolatedFoundationName = "F";

        public IsolatedFoundationExtractor(BaseExtractorParams baseParams) : base(baseParams)
        {
        }

        /// <summary>
        /// Looks up the material's UniqueId in materialMap and returns the Id of the native side of
        /// the first matching pair, or null when no pair is found. The caller treats null or
        /// whitespace as an unmapped material.
        /// </summary>
        private string GetComplexMaterialGuid(Material material)
        {
            var mapingPairs = materialMap.FindForeign(material.UniqueId, true);
            if (mapingPairs.Count == 0)
            {
                return null;
            }

            return mapingPairs[0].Native.Id;
        }

        /// <summary>
        /// Returns null for every rejected element. Each rejection logs a reason, except when the
        /// selector declares the element not exportable, which returns null without a report.
        /// </summary>
        public Ptfoundation_type ProcessIsolatedFoundation(AnalyticalElement<FamilySymbol> analyticalElement)
        {
            var analyticalModel = analyticalElement.Model;
            var familyInstance = analyticalElement.Host as FamilyInstance;

            var instanceIdentity = familyInstance.GetEntity<Identity>();
            var modelIdentity = analyticalModel.GetEntity<Identity>();
            var messageParams = new object[]
            {
                "Isolated Foundation",
                analyticalElement.Type.Name,
                analyticalModel.Id.ToString()
            };
            var extendedReportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Isolated Foundation",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = modelIdentity?.Guid.ToString()
            };
            // The element is skipped as unchanged only when neither identity is valid for export;
            // one valid identity is enough to continue.
            if (!ValidForExport(instanceIdentity) && !ValidForExport(modelIdentity))
            {
                Report(LogEntry.General(extendedReportItemData, CreateShowElementAction(analyticalModel), Resources.NoChanges, messageParams));
                return null;
            }

            // A NullReferenceException thrown while the selector checks the element is reported as
            // a missing solid, not propagated.
            try
            {
                var checker = new IsolatedFootingSelector(analyticalElement);
                if (!checker.ExportableAsFoundation())
                {
                    return null;
                }
            }
            catch (NullReferenceException)
            {
                Report(LogEntry.Error(extendedReportItemData, CreateShowElementAction(analyticalModel), Resources.MissingSolid, messageParams));
                return null;
            }

            var hasAnalyticalModelParameter = familyInstance.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL);
            // A value of 0 for the analytical model parameter is reported as a missing analytical
            // model.
            if (hasAnalyticalModelParameter.AsInteger() == 0)
            {
                Report(LogEntry.Error(extendedReportItemData, CreateShowElementAction(analyticalModel), Resources.LackOfAnalyticalModel, messageParams));
                return null;
            }

            var material = familyInstance.GetStructuralMaterial();
            if (material == null)
            {
                Report(LogEntry.Error(extendedReportItemData, CreateShowElementAction(familyInstance), Resources.ElementStructuralMaterialNotAssigned, messageParams));
                return null;
            }

            var complexMaterialGuid = GetComplexMaterialGuid(material);
            if (string.IsNullOrWhiteSpace(complexMaterialGuid))
            {
                Report(LogEntry.Error(extendedReportItemData, CreateShowElementAction(familyInstance), Resources.ElementHasNoMappedMaterial, messageParams));
                return null;
            }

            // If either identity is missing, both get fresh GUIDs and the current time, and the
            // record is marked Added. Otherwise both change flags are cleared and Identity.Improve
            // reconciles the pair by reference.
            var modificationType = Modification_type.Modified;
            if (modelIdentity == null || instanceIdentity == null)
            {
                modificationType = Modification_type.Added;
                instanceIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                modelIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                instanceIdentity.HasChanged = false;
                modelIdentity.HasChanged = false;
                Identity.Improve(ref modelIdentity, ref instanceIdentity);
            }

            // Both identities are stored before polyhedron extraction, so they remain on the
            // elements even when that step later fails.
            analyticalModel.SetEntity(modelIdentity);
            familyInstance.SetEntity(instanceIdentity);
            var connectionPoint = analyticalModel.GetPoint().ToPoint3D();

            var polyhedron = GetPolyhedron(familyInstance);
            if (polyhedron == null)
            {
                Report(LogEntry.Error(extendedReportItemData, CreateShowElementAction(familyInstance), Resources.PolyhedronExtractionFailure, messageParams));
                return null;
            }

            var fdId = GetFDId(analyticalModel, IsolatedFoundationName);

            // Direction is fixed to the x-axis. Guid and Last_change come from the instance
            // identity, not the model identity.
            var newIsolatedFoundation = new Ptfoundation_type
            {
                Connection_point = connectionPoint,
                Direction = new Point_type_3d(1, 0, 0),
                Polyhedron = polyhedron,
                Guid = instanceIdentity.Guid.ToString(),
                Last_change = instanceIdentity.LastChangedDate,
                Action = modificationType,
                Name = fdId,
                Complex_material = complexMaterialGuid
            };
            // The report data starts as NotExported and is switched to Exported only on this
            // success path.
            extendedReportItemData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(extendedReportItemData, CreateShowElementAction(familyInstance), Resources.ElementSuccessfullyExported, messageParams));
            return newIsolatedFoundation;
        }

        /// <summary>
        /// Report(1) runs for every element whatever its outcome, so progress counts processed
        /// elements, not exported ones.
        /// </summary>
        public List<Ptfoundation_type> ProcessIsolatedFoundations(List<AnalyticalElement<FamilySymbol>> isolatedFoundationCollection)
        {
            var result = new List<Ptfoundation_type>();
            foreach (var isolatedFoundation in isolatedFoundationCollection)
            {
                var singleFoundation = ProcessIsolatedFoundation(isolatedFoundation);
                if (singleFoundation != null)
                {
                    result.Add(singleFoundation);
                }

                Report(1);
            }

            return result;
        }

        /// <summary>
        /// Reads fine-detail geometry, takes the first GeometryInstance and converts its first
        /// solid that has faces. If the instance geometry is empty, it falls back to
        /// host.GetSolid(). Any exception, including First finding no match, yields null, which the
        /// caller reports as a polyhedron failure.
        /// </summary>
        private Polyhedron_type GetPolyhedron(FamilyInstance host)
        {
            try
            {
                var options = new Options { DetailLevel = ViewDetailLevel.Fine };
                var solidGeometryInstance = host.get_Geometry(options).First(x => x is GeometryInstance) as GeometryInstance;
                var geometryInstanceCollection = solidGeometryInstance.GetInstanceGeometry().ToList();
                if (geometryInstanceCollection.Count > 0)
                {
                    var firstSolid = geometryInstanceCollection.First(x => x is Solid && (x as Solid).Faces.Size > 0) as Solid;
                    return new SolidConverter(firstSolid).GetTSolid();
                }
                var giSolid = host.GetSolid();
                var isGeomElem = giSolid.IsElementGeometry;
                return new SolidConverter(giSolid).GetTSolid();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
