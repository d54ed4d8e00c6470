/*
 * Collects LogEntry items in an ObservableCollection, which raises change notifications on every
 * Add and Clear. Each helper formats its message with string.Format(message, args) and adds an
 * entry of the matching MessageType, with or without an Action. Cancelled and Success entries have
 * no helper here, so they arrive only through Add, for example from the LogEntry factories.
 */
using System;

namespace PribeDex.Interop;

using System.Collections.ObjectModel;

public class Log
{
    private readonly ObservableCollection<LogEntry> entries;
    public enum MessageType
    {
        General,

        Warning,

        Error,

        Completed,

        Cancelled,

        Success
    }

    public Log()
    {
        entries = new ObservableCollection<LogEntry>();
    }

    /// <summary>
    /// Returns the live collection rather than a copy, so anything added or removed through it
    /// changes this log and notifies bound views.
    /// </summary>
    public ObservableCollection<LogEntry> Entries
    {
        get
        {
            return entries;
        }
    }

    public void Add(LogEntry entry)
    {
        entries.Add(entry);
    }

    public void Clear()
    {
        entries.Clear();
    }

    /// <summary>
    /// string.Format throws FormatException when the message names more placeholders than args
    /// supplies, so a bad format string fails before anything is added.
    /// </summary>
    public void CompletedMessage(string message, params object[] args)
    {
        Add(new LogEntry(MessageType.Completed, string.Format(message, args)));
    }

    public void CompletedMessage(Action action, string message, params object[] args)
    {
        Add(new LogEntry(MessageType.Completed, string.Format(message, args), action));
    }

    public void ErrorMessage(string message, params object[] args)
    {
        Add(new LogEntry(MessageType.Error, string.Format(message, args)));
    }

    public void ErrorMessage(Action action, string message, params object[] args)
    {
        Add(new LogEntry(MessageType.Error, string.Format(message, args), action));
    }

    public void Message(string message, params object[] args)
    {
        Add(new LogEntry(MessageType.General, string.Format(message, args)));
    }

    public void Message(Action action, string message, params object[] args)
    {
        Add(new LogEntry(MessageType.General, string.Format(message, args), action));
    }

    public void WarningMessage(string message, params object[] args)
    {
        Add(new LogEntry(MessageType.Warning, string.Format(message, args)));
    }

    public void WarningMessage(Action action, string message, params object[] args)
    {
        Add(new LogEntry(MessageType.Warning, string.Format(message, args), action));
    }
}
