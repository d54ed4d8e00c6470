namespace PribeDex.Interop.StruXml.Revit.Common
{
    public enum LogType { Success, Warning, Error, Debug }

    /// <summary>
    /// One row of an export or import report; Guid ties it to the exchanged element and may be null.
    /// </summary>
    public class LogMessage
    {
        public LogType Success { get; }
        public string Message { get; }
        public string Guid { get; }

        public LogMessage(LogType success, string message, string guid = null)
        {
            Success = success;
            Message = message;
            Guid = guid;
        }
    }
}
