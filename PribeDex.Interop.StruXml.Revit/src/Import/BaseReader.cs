/*
 * Provides the shared base for import readers: it pulls the Revit application, UI document and
 * document out of the command data once, and turns every outcome into a LogEntry sent through one
 * log callback. Progress and messages share that callback: Report sends a progress value with no
 * entry, and each report method sends a null progress with an entry. GenExCatch runs one element's
 * import step and turns any exception into an error entry built from that element's type, name and
 * Guid. AddNameAsParameter writes the source name into the element's "StruXML Name" parameter, or
 * logs a warning when the element has no such parameter.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static PribeDex.Interop.Log;
using static PribeDex.Interop.MaterialMap;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Mapping;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public class BaseReader
    {
        protected ExternalCommandData commandData;
        protected UIApplication uIApplication;
        protected UIDocument uIDocument;
        protected Autodesk.Revit.ApplicationServices.Application application;
        protected Document document;
        protected List<Section_type> allSections;
        protected List<Section_type> allMaterials;

        protected Action<double?, LogEntry> log;
        protected SettingsVM importSettings;

        /// <summary>
        /// Reads the UI application, active UI document, application and document from commandData
        /// in that order, because each one comes from the one before it.
        /// </summary>
        public BaseReader(ExternalCommandData commandData, Action<double?, LogEntry> log, SettingsVM importSettings)
        {
            this.commandData = commandData;
            uIApplication = commandData.Application;
            uIDocument = uIApplication.ActiveUIDocument;
            application = uIApplication.Application;
            document = uIDocument.Document;

            this.log = log;
            this.importSettings = importSettings;
        }

        /// <summary>
        /// Passes the progress value with a null entry, so the callback has to treat a null
        /// LogEntry as a progress update only.
        /// </summary>
        protected void Report(double progress)
        {
            log.Invoke(progress, null);
        }

        /// <summary>
        /// Each part is wrapped in single quotes and separated by spaces, so name "Beam", id "B1"
        /// and message "x" become "'Beam' 'B1' 'x'".
        /// </summary>
        protected void ErrorReport(string name, string id, string message, ExtendedReportItemData itemData)
        {
            log.Invoke(null, new LogEntry(itemData, MessageType.Error, "'" + name + "' '" + id + "' '" + message + "'"));
        }

        /// <summary>
        /// Same format as the three-part version with the type added second, for example "'Beam'
        /// 'Steel' 'B1' 'x'".
        /// </summary>
        protected void ErrorReport(string name, string type, string id, string message, ExtendedReportItemData itemData)
        {
            log.Invoke(null, new LogEntry(itemData, MessageType.Error, "'" + name + "' '" + type + "' '" + id + "' '" + message + "'"));
        }

        protected void WarningReport(string name, string id, string message, ExtendedReportItemData itemData)
        {
            log.Invoke(null, new LogEntry(itemData, MessageType.Warning, "'" + name + "' '" + id + "' '" + message + "'"));
        }

        protected void WarningReport(string name, string type, string id, string message, ExtendedReportItemData itemData)
        {
            log.Invoke(null, new LogEntry(itemData, MessageType.Warning, "'" + name + "' '" + type + "' '" + id + "' '" + message + "'"));
        }

        /// <summary>
        /// Success entries are logged with MessageType.Success rather than a dedicated success type.
        /// </summary>
        protected void SuccessReport(string name, string id, ExtendedReportItemData itemData)
        {
            log.Invoke(null, new LogEntry(itemData, MessageType.Success, "'" + name + "' '" + id + "' 'Element successfully imported.'"));
        }

        protected void SuccessReport(string name, string id, string message, ExtendedReportItemData itemData)
        {
            log.Invoke(null, new LogEntry(itemData, MessageType.Success, "'" + name + "' '" + id + "' '" + message + "'"));
        }

        protected void SuccessReport(string name, string type, string id, string message, ExtendedReportItemData itemData)
        {
            log.Invoke(null, new LogEntry(itemData, MessageType.Success, "'" + name + "' '" + type + "' '" + id + "' '" + message + "'"));
        }

        /// <summary>
        /// Runs f on e and turns any exception into one error entry, so a single failing element
        /// does not stop the rest of the import. The catch block reads e as ICommonProperties, so T
        /// has to implement that interface for the report to be built.
        /// </summary>
        protected void GenExCatch<T>(T e, Action<T> f)
        {
            try { f(e); }
            catch (Exception ex)
            {
                var el = e as ICommonProperties;

                var itemData = new ExtendedReportItemData()
                {
                    AttributeOperation = ExtendedReportItemData.NotImported,
                    AttributeName = el.GetElementType(),
                    AttributeType = el.GetElementType(),
                    AttributeID = (el.GetElementName() == "") ? el.Guid : (el.GetElementName() + " (" + el.Guid + ")"),
                    GUID = el.Guid
                };

                // Some exceptions carry an empty message, so the exception's type name is logged
                // in that case.
                ErrorReport(itemData.AttributeName, itemData.AttributeID, (ex.Message == "") ? ex.GetType().ToString() : ex.Message, itemData);
            }
        }

        /// <summary>
        /// A null name is ignored without any report. When the element has no "StruXML Name"
        /// parameter, the caller's itemData is switched to Warning before a clone of it is logged,
        /// so the caller sees the changed operation afterward.
        /// </summary>
        protected void AddNameAsParameter(Element element, string name, string nameAtWarning, ExtendedReportItemData itemData)
        {
            if (name == null) return;

            Parameter parameter = element.LookupParameter("StruXML Name");

            if (parameter == null)
            {
                itemData.AttributeOperation = ExtendedReportItemData.Warning;

                WarningReport(itemData.AttributeName, nameAtWarning, "Can't assign StruXML name. (Id: " + element.Id + ")", itemData.Clone());

                return;
            }

            // Only leading '@' characters are removed, so "@@B1" is stored as "B1" while "B@1"
            // stays unchanged.
            string name2 = name.TrimStart(new char[] { '@' });

            parameter.Set(name2);
        }
    }
}
