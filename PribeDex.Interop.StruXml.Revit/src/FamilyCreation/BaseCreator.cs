/*
 * Shared base for the family and type creators. It holds the Revit document and a log callback,
 * and turns progress values and error, warning or success messages into calls on that callback.
 * Progress calls pass a value with no entry. Message calls pass null progress and a LogEntry whose
 * text is the given fields, each wrapped in single quotes and joined by spaces.
 */
using System;

using Autodesk.Revit.DB;

using PribeDex.Interop;
using static PribeDex.Interop.Log;

namespace PribeDex.Interop.StruXml.Revit.FamilyCreation
{
    public class BaseCreator
    {
        protected Document document;

        /// <summary>
        /// The callback is supplied by the caller. Its first argument is a progress value and its
        /// second a log entry; each report fills one of them and leaves the other null.
        /// </summary>
        protected Action<double?, LogEntry> log;

        public BaseCreator(Document document, Action<double?, LogEntry> log)
        {
            this.document = document;
            this.log = log;
        }

        protected void Report(double progress)
        {
            log(progress, null);
        }

        /// <summary>
        /// Example: name "B1" and message "Missing" give the text 'B1' 'Missing'. A null argument
        /// concatenates as an empty string, giving ''.
        /// </summary>
        protected void ErrorReport(string name, string message)
        {
            log(null, new LogEntry(MessageType.Error, "'" + name + "' '" + message + "'"));
        }

        protected void ErrorReport(string name, string id, string message)
        {
            log(null, new LogEntry(MessageType.Error, "'" + name + "' '" + id + "' '" + message + "'"));
        }

        protected void ErrorReport(string name, string type, string id, string message)
        {
            log(null, new LogEntry(MessageType.Error, "'" + name + "' '" + type + "' '" + id + "' '" + message + "'"));
        }

        protected void WarningReport(string name, string message)
        {
            log(null, new LogEntry(MessageType.Warning, "'" + name + "' '" + message + "'"));
        }

        protected void WarningReport(string name, string id, string message)
        {
            log(null, new LogEntry(MessageType.Warning, "'" + name + "' '" + id + "' '" + message + "'"));
        }

        /// <summary>
        /// The four-field overloads put the type between name and id, e.g. 'B1' 'Beam' '42'
        /// 'Failed'.
        /// </summary>
        protected void WarningReport(string name, string type, string id, string message)
        {
            log(null, new LogEntry(MessageType.Warning, "'" + name + "' '" + type + "' '" + id + "' '" + message + "'"));
        }

        /// <summary>
        /// Logged as Success with a fixed success text, so callers only pass the element name
        /// and id.
        /// </summary>
        protected void SuccessReport(string name, string id)
        {
            log(null, new LogEntry(MessageType.Success, "'" + name + "' '" + id + "' 'Element successfully imported.'"));
        }

        protected void SuccessReport(string name, string id, string message)
        {
            log(null, new LogEntry(MessageType.Success, "'" + name + "' '" + id + "' '" + message + "'"));
        }

        protected void SuccessReport(string name, string type, string id, string message)
        {
            log(null, new LogEntry(MessageType.Success, "'" + name + "' '" + type + "' '" + id + "' '" + message + "'"));
        }
    }
}
