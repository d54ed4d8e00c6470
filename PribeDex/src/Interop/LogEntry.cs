/*
 * An immutable log record holding a message type, a formatted message, an Action and optional
 * ExtendedReportItemData. The public constructors replace a null action with an empty delegate.
 * The static factories format their message with string.Format(message, args) and choose the type.
 * Cancelled and Completed never carry item data, and Success always does; Error, General and
 * Warning come with and without item data and an action.
 */
using System;

namespace PribeDex.Interop;

public class LogEntry
{
    private readonly Action action;
    private readonly string message;
    private readonly Log.MessageType messageType;
    private readonly ExtendedReportItemData itemData;

    public LogEntry(Log.MessageType messageType, string message, Action action = null)
    {
        this.messageType = messageType;
        this.message = message;
        // The empty lambda means Action is never null for entries built by this constructor, so
        // callers can invoke it without a check.
        this.action = action ?? (() => { });
    }

    public LogEntry(ExtendedReportItemData itemData, Log.MessageType messageType, string message, Action action = null)
    {
        this.messageType = messageType;
        this.message = message;
        this.action = action ?? (() => { });
        // itemData is only set here; entries from the other public constructor keep it null.
        this.itemData = itemData;
    }

    /// <summary>
    /// This constructor sets nothing, so an entry built through it has a null Action, a null
    /// Message, null ItemData and the first MessageType value, General.
    /// </summary>
    private LogEntry()
    {
    }

    public Action Action
    {
        get
        {
            return action;
        }
    }

    public string Message
    {
        get
        {
            return message;
        }
    }

    public Log.MessageType MessageType
    {
        get
        {
            return messageType;
        }
    }

    public ExtendedReportItemData ItemData
    {
        get
        {
            return itemData;
        }
    }

    public static LogEntry Cancelled(string message, params object[] args)
    {
        // For example, Cancelled("Run {0} stopped", 3) yields an entry of type Cancelled with the
        // message "Run 3 stopped" and the no-op action.
        return new LogEntry(Log.MessageType.Cancelled, string.Format(message, args));
    }

    public static LogEntry Cancelled(Action action, string message, params object[] args)
    {
        return new LogEntry(Log.MessageType.Cancelled, string.Format(message, args), action);
    }

    public static LogEntry Completed(string message, params object[] args)
    {
        return new LogEntry(Log.MessageType.Completed, string.Format(message, args));
    }

    public static LogEntry Completed(Action action, string message, params object[] args)
    {
        return new LogEntry(Log.MessageType.Completed, string.Format(message, args), action);
    }

    public static LogEntry Error(string message, params object[] args)
    {
        return new LogEntry(Log.MessageType.Error, string.Format(message, args));
    }

    /// <summary>
    /// The item data is stored as a reference and is not cloned, so later changes to that object
    /// are visible through ItemData.
    /// </summary>
    public static LogEntry Error(ExtendedReportItemData itemData, string message, params object[] args)
    {
        return new LogEntry(itemData, Log.MessageType.Error, string.Format(message, args));
    }

    public static LogEntry Error(Action action, string message, params object[] args)
    {
        return new LogEntry(Log.MessageType.Error, string.Format(message, args), action);
    }

    public static LogEntry Error(ExtendedReportItemData itemData, Action action, string message, params object[] args)
    {
        return new LogEntry(itemData, Log.MessageType.Error, string.Format(message, args), action);
    }

    public static LogEntry General(string message, params object[] args)
    {
        return new LogEntry(Log.MessageType.General, string.Format(message, args));
    }

    public static LogEntry General(ExtendedReportItemData itemData, string message, params object[] args)
    {
        return new LogEntry(itemData, Log.MessageType.General, string.Format(message, args));
    }

    public static LogEntry General(Action action, string message, params object[] args)
    {
        return new LogEntry(Log.MessageType.General, string.Format(message, args), action);
    }

    public static LogEntry General(ExtendedReportItemData itemData, Action action, string message, params object[] args)
    {
        return new LogEntry(itemData, Log.MessageType.General, string.Format(message, args), action);
    }

    public static LogEntry Warning(string message, params object[] args)
    {
        return new LogEntry(Log.MessageType.Warning, string.Format(message, args));
    }

    public static LogEntry Warning(ExtendedReportItemData itemData, string message, params object[] args)
    {
        return new LogEntry(itemData, Log.MessageType.Warning, string.Format(message, args));
    }

    public static LogEntry Warning(Action action, string message, params object[] args)
    {
        return new LogEntry(Log.MessageType.Warning, string.Format(message, args), action);
    }

    public static LogEntry Warning(ExtendedReportItemData itemData, Action action, string message, params object[] args)
    {
        return new LogEntry(itemData, Log.MessageType.Warning, string.Format(message, args), action);
    }

    /// <summary>
    /// Success entries exist only with item data, unlike the other types, which each have a plain
    /// message overload.
    /// </summary>
    public static LogEntry Success(ExtendedReportItemData itemData, string message, params object[] args)
    {
        return new LogEntry(itemData, Log.MessageType.Success, string.Format(message, args));
    }

    public static LogEntry Success(ExtendedReportItemData itemData, Action action, string message, params object[] args)
    {
        return new LogEntry(itemData, Log.MessageType.Success, string.Format(message, args), action);
    }
}
