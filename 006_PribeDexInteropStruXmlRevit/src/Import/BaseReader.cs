/*
 * Base for StruXml import readers: it resolves the Revit application and active document once from
 * the command data. All progress and messages go through the single log delegate given at
 * construction. Progress calls pass a value and no entry, while message calls pass no progress and
 * an entry whose text is quoted fields separated by spaces. GenExCatch runs a per-element action
 * and turns any exception into an error entry, so a failing element is logged instead of stopping
 * the caller.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.Log;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public class BaseReader
    {
        protected ExternalCommandData commandData;
        protected UIApplication uIApplication;
        protected UIDocument uIDocument;
        protected Application application;
        protected Document document;
        protected List<Section_type> allSections;
        protected List<Section_type> allMaterials;
        /// <summary>
        /// Called with either a progress value and a null entry or a null progress and an entry,
        /// never both at once.
        /// </summary>
        protected Action<double?, LogEntry> log;

        public BaseReader(ExternalCommandData commandData, Action<double?, LogEntry> log)
        {
            this.commandData = commandData;
            this.uIApplication = commandData.Application;
            uIDocument = uIApplication.ActiveUIDocument;
            application = uIApplication.Application;
            document = uIDocument.Document;
            this.log = log;
        }

        protected void Report(double progress)
        {
            log(progress, null);
        }

        /// <summary>
        /// The text wraps each field in single quotes and joins them with spaces, e.g. name Wall,
        /// id 12 and message Bad give 'Wall' '12' 'Bad'.
        /// </summary>
        protected void ErrorReport(string name, string id, string message, ExtendedReportItemData itemData)
        {
            log(null, new LogEntry(itemData, MessageType.Error, "'" + name + "' '" + id + "' '" + message + "'"));
        }

        protected void ErrorReport(string name, string type, string id, string message, ExtendedReportItemData itemData)
        {
            log(null, new LogEntry(itemData, MessageType.Error, "'" + name + "' '" + type + "' '" + id + "' '" + message + "'"));
        }

        protected void WarningReport(string name, string id, string message, ExtendedReportItemData itemData)
        {
            log(null, new LogEntry(itemData, MessageType.Warning, "'" + name + "' '" + id + "' '" + message + "'"));
        }

        protected void WarningReport(string name, string type, string id, string message, ExtendedReportItemData itemData)
        {
            log(null, new LogEntry(itemData, MessageType.Warning, "'" + name + "' '" + type + "' '" + id + "' '" + message + "'"));
        }

        /// <summary>
        /// Uses a fixed success message instead of a caller-supplied one.
        /// </summary>
        protected void SuccessReport(string name, string id, ExtendedReportItemData itemData)
        {
            log(null, new LogEntry(itemData, MessageType.Success, "'" + name + "' '" + id + "' 'Element successfully imported.'"));
        }

        protected void SuccessReport(string name, string id, string message, ExtendedReportItemData itemData)
        {
            log(null, new LogEntry(itemData, MessageType.Success, "'" + name + "' '" + id + "' '" + message + "'"));
        }

        protected void SuccessReport(string name, string type, string id, string message, ExtendedReportItemData itemData)
        {
            log(null, new LogEntry(itemData, MessageType.Success, "'" + name + "' '" + type + "' '" + id + "' '" + message + "'"));
        }

        /// <summary>
        /// Runs f on e and logs any exception as an error without rethrowing. e must implement
        /// ICommonProperties, because the catch dereferences the cast result.
        /// </summary>
        protected void GenExCatch<T>(T e, Action<T> f)
        {
            try
            {
                f(e);
            }
            catch (Exception ex)
            {
                ICommonProperties e1 = e as ICommonProperties;
                // The id is the GUID alone when the element name is empty, otherwise name (guid);
                // the element type fills both the name and the type fields.
                ExtendedReportItemData itemData = new ExtendedReportItemData
                {
                    AttributeOperation = ExtendedReportItemData.NotImported,
                    AttributeName = e1.GetElementType(),
                    AttributeType = e1.GetElementType(),
                    AttributeID = e1.GetElementName() == "" ? e1.Guid : e1.GetElementName() + " (" + e1.Guid + ")",
                    GUID = e1.Guid
                };

                // An empty exception message is replaced by the exception's type name.
                ErrorReport(itemData.AttributeName, itemData.AttributeID, (ex.Message == "" ? ex.GetType().ToString() : ex.Message), itemData);
            }
        }
    }
}
