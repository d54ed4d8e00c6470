using System.Collections.Generic;
using PribeDex.Interop.Common;

namespace PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport
{
  public class TableElement
  {
    /// <summary>
    ///   Initializes a new instance of the <see cref="TableElement" /> class.
    /// </summary>
    public TableElement()
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="TableElement" /> class.
    /// </summary>
    /// <param name="b">if set to <c>true</c> [b].</param>
    public TableElement(bool b)
    {
      // With false, no field is set: IsFork is false, Count is 0, and the message and Elements
      // stay null.
      if(b)
      {
        Initialize();
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableElement"/> class.
    /// </summary>
    /// <param name="logEntry">The log entry.</param>
    public TableElement(LogEntry logEntry)
    {
      // Leaf from a log entry: it is not a fork and has no child list, so code that walks the tree
      // must stop here.
      IsFork = false;
      Count = 0;
      AttributeMessage = logEntry.Message;
      // The operation value is stored as AttributeExported; the names differ, so the mapping has
      // to be kept in mind when grouping by attribute.
      AttributeExported = logEntry.ItemData.AttributeOperation;
      AttributeType = logEntry.ItemData.AttributeType;
      AttributeName = logEntry.ItemData.AttributeName;
      AttributeID = logEntry.ItemData.AttributeID;
    }

    /// <summary>
    ///   In case of default data
    /// </summary>
    private void Initialize()
    {
      AttributeMessage = "no message";
      IsFork = false;
      Count = 0;
    }

    /// <summary>
    ///   The attribute message.
    /// </summary>
    private string message;

    /// <summary>
    /// Gets or sets the attribute message.
    /// </summary>
    /// <value>
    /// The attribute message.
    /// </value>
    public string AttributeMessage
    {
      set
      {
        message = value;
      }
      get
      {
        // The count suffix is added only when the value is read, so the stored message stays free
        // of it and a later change to Count shows on the next read.
        if(IsFork)
        {
          // For example, a message of "Slab" with Count 4 reads back as "Slab (4)".
          return message + " (" + Count + ")";
        }
        return message;
      }
    }

    /// <summary>
    /// Gets or sets the attribute exported.
    /// </summary>
    /// <value>
    /// The attribute exported.
    /// </value>
    public string AttributeExported
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the type of the attribute.
    /// </summary>
    /// <value>
    ///   The type of the attribute.
    /// </value>
    public string AttributeType
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the name of the attribute.
    /// </summary>
    /// <value>
    ///   The name of the attribute.
    /// </value>
    public string AttributeName
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the attribute id.
    /// </summary>
    /// <value>
    ///   The attribute id.
    /// </value>
    public string AttributeID
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets a value indicating whether this instance is fork.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is fork; otherwise, <c>false</c>.
    /// </value>
    public bool IsFork
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the elements.
    /// </summary>
    /// <value>
    ///   The elements.
    /// </value>
    public List<TableElement> Elements
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the count.
    /// </summary>
    /// <value>
    ///   The count.
    /// </value>
    public int Count
    {
      get;
      set;
    }
  }
}
