/*
 * Places isolated footings in the Revit model from StruXml point-foundation records, using
 * mappings from source GUIDs to footing types and from source materials to Revit materials.
 * ReadIsolatedFoundations walks the list and reports one unit of progress per item.
 * ReadIsolatedFoundation creates the family instance at the connection point, sets its material,
 * optionally stores the name as a parameter, tags the instance and its analytical model with
 * identity entities, and logs a success report.
 */
namespace PribeDex.Interop.StruXml.Revit.Import
{
    using System;
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;
    using Autodesk.Revit.UI;
    using StruXml.Data;
    using Revit.Export;
    using SchemaData;
    using ViewModels.Import;

    class IsolatedFoundationReader : BaseReader
    {
        /// <summary>
        /// Resolves a record's Complex_material value to a Revit material element id.
        /// </summary>
        MappingVM materials;
        /// <summary>
        /// Resolves a record's GUID to a type name through MappingHelper, then that name to a
        /// family symbol id.
        /// </summary>
        MappingVM foundationTypes;

        public IsolatedFoundationReader(ExternalCommandData commandData, MappingVM materials, MappingVM foundationTypes, Action<double?, LogEntry> log, SettingsVM importSettings) : base(commandData, log, importSettings)
        {
            this.materials = materials;
            this.foundationTypes = foundationTypes;
        }

        public void ReadIsolatedFoundations(List<Ptfoundation_type> isolatedFoundations)
        {
            // A missing list is treated as nothing to import.
            if (isolatedFoundations == null)
            {
                return;
            }
            foreach (var ptFoundation in isolatedFoundations)
            {
                ReadIsolatedFoundation(ptFoundation);
                Report(1d);
            }
        }

        public void ReadIsolatedFoundation(Ptfoundation_type isolatedFoundation)
        {
            XYZ position = isolatedFoundation.Connection_point.ToXYZ();
            string foundationType = foundationTypes.MappingHelper[isolatedFoundation.Guid];

            var foundationTypeSymbol = document.GetElement(foundationTypes.GetRevitElementID(foundationType)) as FamilySymbol;
            // Revit requires a family symbol to be active before instances of it can be placed.
            foundationTypeSymbol.Activate();

            FamilyInstance instance = document.Create.NewFamilyInstance(position, foundationTypeSymbol, StructuralType.Footing);
            instance.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(materials.GetRevitElementID(isolatedFoundation.Complex_material));

            // Regenerates so the new instance is up to date before its analytical model is
            // fetched.
            document.Regenerate();

            AnalyticalModel structure = instance.GetAnalyticalModel();
            
            var reportItem = new PribeDex.Interop.ExtendedReportItemData
            {
                AttributeOperation = PribeDex.Interop.ExtendedReportItemData.Imported,
                AttributeName = "Isolated foundation",
                AttributeType = foundationType,
                AttributeID = $"{isolatedFoundation.Name} ({isolatedFoundation.Guid})",
                GUID = isolatedFoundation.Guid
            };

            if (importSettings.ImportNamesAsParameters)
            {
                AddNameAsParameter(instance, isolatedFoundation.Name, isolatedFoundation.Name, reportItem);
            }

            // The instance keeps the source GUID and Last_change, linking it back to the StruXml
            // record, while the analytical model gets a fresh random GUID.
            Identity wallId = new Identity(new Guid(isolatedFoundation.Guid), isolatedFoundation.Last_change, false);
            AnalyticalSchemas.SetEntity(instance, wallId);

            Identity structureId = new Identity(Guid.NewGuid(), isolatedFoundation.Last_change, false);
            AnalyticalSchemas.SetEntity(structure, structureId);

            SuccessReport("Isolated foundation", reportItem.AttributeID, reportItem);
        }
    }
}
