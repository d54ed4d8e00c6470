using System;

using Autodesk.Revit.DB;

using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.FamilyCreation
{
    /// <summary>
    /// Gives the Revit material for a StruXML material: the one with the same name (ignoring case)
    /// or a new one; null when it cannot be made.
    /// </summary>
    public class MaterialCreator : BaseCreator
    {
        public MaterialCreator(Document document, Action<double?, LogEntry> log) : base(document, log)
        {
        }

        public Material Create(Material_type material)
        {
            string name = material.GetFullName();
            Material existing = document.GetElement((Material m) => string.Compare(m.Name, name, true) == 0);
            if (existing != null)
            {
                return existing;
            }

            try
            {
                Material created = document.GetElement(Material.Create(document, name)) as Material;
                SuccessReport(name, created.Id.ToString(), "Material created.");
                return created;
            }
            catch (Exception)
            {
                ErrorReport(name, "Creation failed because of unknown reason.");
                return null;
            }
        }
    }
}
