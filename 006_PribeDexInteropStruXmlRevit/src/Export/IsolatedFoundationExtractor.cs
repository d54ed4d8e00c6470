/*
 * Converts Revit isolated footings, each paired with its analytical model, into StruXML
 * Ptfoundation_type records. ProcessIsolatedFoundations sends each element through
 * ProcessIsolatedFoundation, keeps only non-null results and reports one progress step per
 * element. Each element passes through a chain of checks: change state, footing selector,
 * analytical availability, structural material, mapped material and solid geometry. A failed check
 * logs an entry (except a declined selector) and yields null. Identity entities are written back
 * to both the analytical model and the host before geometry is extracted, so a later geometry
 * failure still leaves them stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Options = Autodesk.Revit.DB.Options;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class IsolatedFoundationExtractor : BaseExtractor
    {
        /// <summary>
        /// Used as the Name of every exported foundation record, whatever the Revit type is called.
        /// </summary>
        private const string IsolatedFoundationName = "F";

        private readonly MaterialMap materialMap;

        public IsolatedFoundationExtractor(Autodesk.Revit.UI.UIDocument uiDocument, MaterialMap materialMap, Action<double?, LogEntry> log, bool isFirstTimeExport)
            : base(uiDocument, log, isFirstTimeExport)
        {
            this.materialMap = materialMap;
        }

        /// <summary>
        /// Looks up mappings by the material's UniqueId and returns the native Id of the first
        /// match. It returns null when no mapping exists, which the caller reports as an unmapped
        /// material.
        /// </summary>
        private string GetComplexMaterialGuid(Material material)
        {
            var materials = materialMap.FindForeign(material.UniqueId, true);
            return materials.Count == 0 ? null : materials[0].Native.Id;
        }

        public Ptfoundation_type ProcessIsolatedFoundation(AnalyticalElement<FamilySymbol> analyticalElement)
        {
            var model = analyticalElement.Model;
            var host = analyticalElement.Host as FamilyInstance;
            // The type identity is read from the host family instance and the instance identity
            // from the analytical model. Both are written back to the same places further down.
            Identity type = AnalyticalSchemas.GetEntity<Identity>(host);
            Identity instance = AnalyticalSchemas.GetEntity<Identity>(model);

            var reportValues = new[] { "Isolated Foundation", analyticalElement.Type.Name, model.Id.ToString() };
            // Starts as NotExported and is switched to Exported only on the success path, so every
            // early-return log entry carries NotExported.
            var itemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Isolated Foundation",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = model.Id.ToString(),
                GUID = instance == null ? null : instance.Guid.ToString()
            };

            // The element is skipped with a NoChanges entry only when neither identity passes
            // ValidForExport. If either one passes, the export goes ahead.
            if (!ValidForExport(type) && !ValidForExport(instance))
            {
                Report(LogEntry.General(itemData, CreateShowElementAction(model), Resources.NoChanges, reportValues));
                return null;
            }

            IsolatedFootingSelector selector;
            try
            {
                // A NullReferenceException from building or querying the selector is logged as a
                // missing solid. A footing the selector declines is dropped silently with no log
                // entry.
                selector = new IsolatedFootingSelector(analyticalElement);
                if (!selector.ExportableAsFoundation())
                {
                    return null;
                }
            }
            catch (NullReferenceException)
            {
                Report(LogEntry.Error(itemData, CreateShowElementAction(model), Resources.MissingSolid, reportValues));
                return null;
            }

            // A value of 0 in this parameter is treated as the host having no analytical model.
            var analyticalAvailability = host.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).AsInteger();
            if (analyticalAvailability == 0)
            {
                Report(LogEntry.Error(itemData, CreateShowElementAction(model), Resources.LackOfAnalyticalModel, reportValues));
                return null;
            }

            var material = host.GetStructuralMaterial();
            if (material == null)
            {
                Report(LogEntry.Error(itemData, CreateShowElementAction(host), Resources.ElementStructuralMaterialNotAssigned, reportValues));
                return null;
            }

            var complexMaterialGuid = GetComplexMaterialGuid(material);
            if (string.IsNullOrWhiteSpace(complexMaterialGuid))
            {
                Report(LogEntry.Error(itemData, CreateShowElementAction(host), Resources.ElementHasNoMappedMaterial, reportValues));
                return null;
            }

            var action = Modification_type.UPDATE;
            // If either identity is missing, both are replaced with new Guids and the current
            // time, and the record becomes an INSERT. Otherwise it stays an UPDATE: the change
            // flags are reset and Identity.Improve reconciles the pair by reference.
            if (instance == null || type == null)
            {
                action = Modification_type.INSERT;
                type = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                instance = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                type.HasChanged = false;
                instance.HasChanged = false;
                Identity.Improve(ref instance, ref type);
            }

            AnalyticalSchemas.SetEntity(model, instance);
            AnalyticalSchemas.SetEntity(host, type);

            var connectionPoint = model.GetPoint().ToPoint3D(true);
            var solid = GetPolyhedron(host);
            if (solid == null)
            {
                Report(LogEntry.Error(itemData, CreateShowElementAction(host), Resources.PolyhedronExtractionFailure, reportValues));
                return null;
            }

            // The record's Guid and Last_change come from the type identity, not the instance
            // identity. Direction is fixed along +X.
            var pTFoundation = new Ptfoundation_type
            {
                Connection_point = connectionPoint,
                Direction = new Point_type_3d(1, 0, 0),
                Solid = solid,
                Guid = type.Guid.ToString(),
                Last_change = type.LastChangedDate,
                Action = action,
                Name = IsolatedFoundationName,
                Complex_material = complexMaterialGuid
            };

            itemData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(itemData, CreateShowElementAction(host),Resources.ElementSuccessfullyExported, reportValues));
            return pTFoundation;
        }

        /// <summary>
        /// Progress is reported once per input element, whether or not that element produced a
        /// record.
        /// </summary>
        public List<Ptfoundation_type> ProcessIsolatedFoundations(List<AnalyticalElement<FamilySymbol>> isolatedFoundationCollection)
        {
            var tFoundations = new List<Ptfoundation_type>();
            foreach (var analysisModel in isolatedFoundationCollection)
            {
                var pTFoundation = ProcessIsolatedFoundation(analysisModel);
                if (pTFoundation != null)
                {
                    tFoundations.Add(pTFoundation);
                }
                Report(1.0);
            }
            return tFoundations;
        }

        /// <summary>
        /// Reads the host's geometry at Fine detail and takes the first GeometryInstance. If that
        /// instance yields any geometry, the first Solid with at least one face is converted.
        /// Otherwise the host's own solid from GetSolid(false) is converted. Any exception, such as
        /// First finding no match, returns null.
        /// </summary>
        private Polyhedron_type GetPolyhedron(FamilyInstance host)
        {
            try
            {
                var options = new Options {DetailLevel = ViewDetailLevel.Fine};
                var geo = host.get_Geometry(options);
                // First throws when the geometry has no GeometryInstance. The catch below turns
                // that into null.
                var instance = geo.First(x => x is GeometryInstance) as GeometryInstance;
                Solid solid = null;
                var instanceGeometryInstances = instance.GetInstanceGeometry().ToList();
                if (instanceGeometryInstances.Count > 0)
                {
                    solid = instanceGeometryInstances.First(x => (x is Solid) && ((x as Solid).Faces.Size > 0)) as Solid;
                    var converter = new SolidConverter(solid);
                    return converter.GetTSolid();
                }
                solid = host.GetSolid(false);
                var x1 = solid.IsElementGeometry;
                var converter1 = new SolidConverter(solid);
                return converter1.GetTSolid();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
