/*
 * Runs a per-element export and turns every outcome into log entries. Execute calls the subclass's
 * Transform for each Revit element, drops null results, converts any exception into an error entry
 * for that element, and merges everything into one ExportResult whose element and log lists are
 * concatenated in input order. The log helpers format lines as name, guid and text separated by
 * semicolons, and GetFDId picks an export identifier from a configurable parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;

using ElementId = Autodesk.Revit.DB.ElementId;
using System.Text.RegularExpressions;

namespace PribeDex.Interop.StruXml.Revit.Export;

abstract class BaseExporter<T>
{
    protected ViewModel settings;

    protected BaseExporter(ViewModel settings)
    {
        this.settings = settings;
    }

    public ExportResult Execute(List<Element> revitElements)
    {
        var results = new List<ExportResult>();
        foreach (var revitElement in revitElements)
        {
            try
            {
                var result = Transform(revitElement);
                if (result != null)
                {
                    results.Add(result);
                }
            }
            catch (Exception e)
            {
                // Identity is read here only to put the element's guid into the error line; the
                // failed element contributes no exported object.
                var id = AnalyticalSchemas.GetIdentityDataSafe(revitElement);
                results.Add(new ExportResult(Error(revitElement, id, e.Message)));
            }

        }
        return new ExportResult(results);
    }

    protected abstract ExportResult? Transform(Element revitElement);

    /// <summary>
    /// Family instances log as "instance name (family name)"; other elements use their class name
    /// with a space inserted before each interior capital, so an unnamed AnalyticalMember logs as
    /// "Analytical Member" and a Floor named "Slab A" as "Floor (Slab A)".
    /// </summary>
    public static string GetLogName(Element element)
    {
        if (element is FamilyInstance fi)
        {
            string familyName = fi.Symbol.FamilyName;
            return element.Name + " (" + familyName + ")";
        }

        string? name = element.Name;
        string typeName = Regex.Replace(element.GetType().Name, "(\\B[A-Z])", " $1");
        
        return string.IsNullOrEmpty(name) 
            ? typeName 
            : typeName + " (" + name + ")";
    }

    protected static LogMessage Success(Element element, Identity identity)
    {
        string name = GetLogName(element);
        return new LogMessage(LogType.Success, name + "; " + identity.Guid.ToString() + "; exported.", identity.Guid.ToString());
    }

    protected static LogMessage Warning(Element element, Identity identity, string message)
    {
        string name = GetLogName(element);
        return new LogMessage(LogType.Warning, name + "; " + identity.Guid.ToString() + "; " + message, identity.Guid.ToString());
    }

    /// <summary>
    /// A null message means success; any non-null text, even an empty one, produces a warning.
    /// </summary>
    protected static LogMessage SuccessOrWarning(Element element, Identity identity, string? message)
    {
        if (message != null)
            return Warning(element, identity, message);

        return Success(element, identity);
    }

    protected static LogMessage Error(Element element, Identity identity, string message)
    {
        string name = GetLogName(element);
        return new LogMessage(LogType.Error, name + "; " + identity.Guid.ToString() + "; " + message, identity.Guid.ToString());
    }

    /// <summary>
    /// Carries no guid, since no identity is read for an element of an unhandled type.
    /// </summary>
    protected static LogMessage TypeError()
    {
        return new LogMessage(LogType.Error, "Invalid Type!", null);
    }

    /// <summary>
    /// Falls back to default_, or the element name when that is null, whenever the option is off,
    /// the parameter name is empty, the parameter is missing, or its string and value-string forms
    /// give nothing usable.
    /// </summary>
    protected string GetFDId(Element element, string? default_ = null)
    {
        var default_value = default_ ?? element.Name;

        if (!settings.ParameterAsFemId || settings.ParameterAsFemIdName == null || settings.ParameterAsFemIdName == "")
        {
            return default_value;
        }

        var fd_par = element.LookupParameter(settings.ParameterAsFemIdName);

        if (fd_par == null) return default_value;

        var fdid = fd_par.AsString();
        if (fdid == null) fdid = fd_par.AsValueString();

        if (fdid == null) return default_value;
        if (fdid == "") return default_value;

        return fdid;
    }

    public class ExportResult
    {
        public List<T> Elements = new List<T>();
        public List<LogMessage> Log = new List<LogMessage>();

        public ExportResult() { }

        public ExportResult(LogMessage message) => Log.Add(message);

        public ExportResult(T curve, LogMessage message)
        {
            Elements.Add(curve);
            Log.Add(message);
        }

        /// <summary>
        /// Flattens several results into one, keeping each child's elements and log entries in
        /// their original order.
        /// </summary>
        public ExportResult(IEnumerable<ExportResult> elements)
        {
            Elements = elements.SelectMany(x => x.Elements).ToList();
            Log = elements.SelectMany(x => x.Log).ToList();
        }

        /// <summary>
        /// Lets Transform implementations return a bare LogMessage, such as TypeError(), as a
        /// result holding no elements.
        /// </summary>
        public static implicit operator ExportResult(LogMessage message) => new ExportResult(message);
    }
}
