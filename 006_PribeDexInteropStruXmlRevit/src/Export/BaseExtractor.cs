/*
 * Base for the extractors: holds the active UI document, a log callback that takes an optional
 * progress increment and an optional log entry, and whether this export is the first one. The
 * Report overloads pass null for whichever of the two parts is absent.
 */
namespace PribeDex.Interop.StruXml.Revit.Export
{
    using System;
    using PribeDex.Interop.StruXml.Revit.SchemaData;
    using Autodesk.Revit.UI;

    class BaseExtractor
    {
        private readonly Action<double?, LogEntry> log;

        private readonly UIDocument uiDocument;

        private readonly bool isFirstTimeExport;

        public BaseExtractor(UIDocument uiDocument, Action<double?, LogEntry> log, bool isFirstTimeExport)
        {
            this.uiDocument = uiDocument;
            this.log = log;
            this.isFirstTimeExport = isFirstTimeExport;
        }

        protected bool IsFirstTimeExport
        {
            get
            {
                return this.isFirstTimeExport;
            }
        }

        protected void Report(double progress)
        {
            this.log(progress, null);
        }

        protected void Report(LogEntry entry)
        {
            this.log(null, entry);
        }

        protected void Report(double progress, LogEntry entry)
        {
            this.log(progress, entry);
        }

        protected UIDocument UIDocument
        {
            get
            {
                return this.uiDocument;
            }
        }

        /// <summary>
        /// The element and the UI document are captured, and the element is shown only when the
        /// returned action is invoked later.
        /// </summary>
        protected Action CreateShowElementAction(Autodesk.Revit.DB.Element element)
        {
            Action action = () => this.uiDocument.ShowElements(element);
            return action;
        }

        /// <summary>
        /// Export is allowed on a first-time export, for an element with no Identity yet, or for
        /// one whose Identity is flagged as changed; only an existing, unchanged Identity on a
        /// repeat export gives false.
        /// </summary>
        protected bool ValidForExport(Identity identity)
        {
            if (this.IsFirstTimeExport)
            {
                return true;
            }

            if (identity == null)
            {
                return true;
            }

            if (identity.HasChanged)
            {
                return true;
            }

            return false;
        }
    }
}
