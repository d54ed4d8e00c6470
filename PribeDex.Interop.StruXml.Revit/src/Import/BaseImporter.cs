/*
 * Shared base for the StruXML-to-Revit importers: it holds the settings view model and its Revit
 * document, declares Execute as the per-kind entry point, and builds the log messages every
 * importer returns. Messages follow the pattern "name; GUID; text", with the GUID also passed
 * separately. Material lookup goes through the settings' material mapping table first and falls
 * back to default materials chosen by material class.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal abstract class BaseImporter
{
    /// <summary>
    /// Message-only result, returned when a material class has a default slot that holds no Revit
    /// Material.
    /// </summary>
    private static string UnmappedMaterial = "Unmapped material.";

    protected ViewModel settings;
    protected Document document;

    public abstract List<LogMessage> Execute(List<ICommonProperties> struXmlElements);

    protected BaseImporter(ViewModel settings)
    {
        this.settings = settings;
        this.document = settings.Document;
    }

    protected LogMessage Success(string name, Identity identity)
    {
        return new LogMessage(LogType.Success, name + "; " + identity.Guid.ToString() + "; imported.", identity.Guid.ToString());
    }

    protected LogMessage Warning(string name, Identity identity, string message)
    {
        if (message == null || message == "")
            return new LogMessage(LogType.Warning, name + "; " + identity.Guid.ToString() + "; Some properties are not imported.", identity.Guid.ToString());
        else
            return new LogMessage(LogType.Warning, name + "; " + identity.Guid.ToString() + "; " + message, identity.Guid.ToString());
    }

    /// <summary>
    /// A null message yields Success. An empty string still yields a Warning, which then uses the
    /// generic "Some properties are not imported." text.
    /// </summary>
    protected LogMessage SuccessOrWarning(string name, Identity identity, string message)
    {
        if (message != null)
        {
            return Warning(name, identity, message);
        }
        return Success(name, identity);
    }

    protected LogMessage Error(string name, Identity identity, string message)
    {
        if (message == null || message == "")
            return new LogMessage(LogType.Error, name + "; " + identity.Guid.ToString() + "; Something went wrong!", identity.Guid.ToString());
        else
            return new LogMessage(LogType.Error, name + "; " + identity.Guid.ToString() + "; " + message, identity.Guid.ToString());
    }

    /// <summary>
    /// Finds the mapping row whose StruXML text equals the element's material text. A Default
    /// marker there defers to GetDefaultMaterial by material class; otherwise the mapped Revit
    /// element is returned, which is null when it is not a Material. If the element has no material
    /// or no row matches, the default concrete material is returned together with a warning
    /// message.
    /// </summary>
    protected Result<Material> GetMaterial(ICommonProperties structuralElement)
    {
        Material_type material = settings.GetMaterial(structuralElement);

        if (material != null)
        {
            foreach (MappingElement map in settings.MaterialMapping)
            {
                if (map.StruXmlElement.Text == Common.StruXmlElement.GetText(material))
                {
                    if (map.RevitElement.Element_ is Common.Default)
                        return GetDefaultMaterial(map.StruXmlElement.Element_ as Material_type);

                    return map.RevitElement.Element_ as Material;
                }
            }
        }
        return (settings.DefaultConcreteMaterial.Element_ as Material, "Missing material. Imported with default concrete material.");
    }

    /// <summary>
    /// Concrete, steel and timber each check their own default slot, and any other class falls back
    /// to default concrete with a warning. For example, a steel material whose steel slot holds no
    /// Material returns only the "Unmapped material." message.
    /// </summary>
    protected Result<Material> GetDefaultMaterial(Material_type material)
    {
        if (material.IsConcrete())
        {
            if (settings.DefaultConcreteMaterial.Element_ is Material)
                return (Material)settings.DefaultConcreteMaterial.Element_;

            return UnmappedMaterial;
        }
        else if (material.IsSteel())
        {
            if (settings.DefaultSteelMaterial.Element_ is Material)
                return (Material)settings.DefaultSteelMaterial.Element_;

            return UnmappedMaterial;
        }
        else if (material.IsTimber())
        {
            if (settings.DefaultTimberMaterial.Element_ is Material)
                return (Material)settings.DefaultTimberMaterial.Element_;

            return UnmappedMaterial;
        }

        if (settings.DefaultConcreteMaterial.Element_ is Material)
            return (settings.DefaultConcreteMaterial.Element_ as Material, "Unhandled material class. Imported with default concrete material.");

        return UnmappedMaterial;
    }

    /// <summary>
    /// Returns null on success or when name import is switched off. It returns a message when the
    /// element has no parameter called "StruXML Name", so callers can pass it on as a warning.
    /// </summary>
    protected string SetStruXmlNameParameter(Element revitElement, string name)
    {
        if (settings.ImportNamesAsParameters){
            Parameter namePar = revitElement.LookupParameter("StruXML Name");

            if (namePar is object)
            {
                namePar.Set(name);
            }
            else return "Could not import StruXML Name";
        }
        return null;
    }
}
