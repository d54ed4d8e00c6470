/*
 * Bundles everything an import run needs into one object: three Database instances (updated,
 * imported and base), the Revit command data, the mapping view models, the import settings, an
 * element count, a list of element ids and an OldDatabaseAccessory. Each constructor argument goes
 * straight into a readonly field that only a getter exposes, so the references are fixed once the
 * object is built.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class ImportArgs
    {
        private readonly Database elementsUpdated;
        private readonly Database elementsImported;
        private readonly Database elementsBase;
        private readonly ExternalCommandData commandData;
        private readonly MappingViewModels mappingViewModels;
        private readonly SettingsVM importSettings;
        private readonly int elementCount;
        private readonly List<ElementId> removableElements;
        private readonly OldDatabaseAccessory oldDatabaseAccessory;

        public ImportArgs(List<ElementId> removableElements, 
            Database elementsUpdated, Database elementsImported,
            Database elementsBase,
            OldDatabaseAccessory oldDatabaseAccessory,
            ExternalCommandData commandData, MappingViewModels mappingViewModels, SettingsVM importSettings, 
            int elementCount)
        {
            this.removableElements = removableElements;
            this.elementsUpdated = elementsUpdated;
            this.elementsImported = elementsImported;
            this.elementsBase = elementsBase;
            this.oldDatabaseAccessory = oldDatabaseAccessory;
            this.commandData = commandData;
            this.mappingViewModels = mappingViewModels;
            this.importSettings = importSettings;
            this.elementCount = elementCount;
        }

        /// <summary>
        /// These getters return the stored references themselves, so changes made through them, for
        /// example to a Database or to the mappings, are seen by every holder of this object.
        /// </summary>
        public Database ElementsUpdated { get { return elementsUpdated; } }
        public Database ElementsImported { get { return elementsImported; } }
        public Database ElementsBase { get { return elementsBase; } }
        public ExternalCommandData CommandData { get { return commandData; } }
        public MappingViewModels MappingViewModels { get { return mappingViewModels; } }
        /// <summary>
        /// Named SettingsVM but backed by the importSettings field.
        /// </summary>
        public SettingsVM SettingsVM { get { return importSettings; } }

        public int ElementCount { get { return elementCount; } }

        /// <summary>
        /// This is the list passed to the constructor, not a copy, so adding or removing ids here
        /// changes the caller's list too.
        /// </summary>
        public List<ElementId> RemovableElements { get { return removableElements; } }

        public OldDatabaseAccessory OldDatabaseAccessory { get { return oldDatabaseAccessory; } }
    }
}
