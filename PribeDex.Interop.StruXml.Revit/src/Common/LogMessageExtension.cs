/*
 * Lets a List<LogMessage> take an entry from its parts, so callers write list.Add(type, text)
 * instead of constructing the LogMessage; guid defaults to null.
 */
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Common
{
    public static class LogMessageExtension
    {
        public static void Add(this List<LogMessage> list, LogType success, string message, string guid=null)
        {
            list.Add(new LogMessage(success, message, guid));
        }
    }
}
