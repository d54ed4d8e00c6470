/*
 * Creates Revit load cases from StruXml load-case elements, each assigned the same load nature.
 * The constructor picks the document's first LoadNature, or creates one named "Load Nature" if
 * none exists. The identity stored on each new load case is what the load importers match against
 * to link their loads.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class LoadCaseImporter : BaseImporter
    {
        LoadNature defaultLoadNature;
        public LoadCaseImporter(ViewModel settings) : base(settings)
        {
            // When several load natures exist, only the first returned is used for every case.
            defaultLoadNature = document.GetElements<LoadNature>().FirstOrDefault();
            if (defaultLoadNature == null)
            {
                // With no source element to copy, the created nature gets a fresh Guid and the
                // current UTC time as its identity.
                PribeDex.Interop.StruXml.Revit.SchemaData.Identity loadNatureIdentity = new Identity(Guid.NewGuid(), DateTime.UtcNow);
                defaultLoadNature = LoadNature.Create(document, "Load Nature");
                defaultLoadNature.SetEntity(loadNatureIdentity);
            }
        }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        private LogMessage Transform(ICommonProperties struXmlElement)
        {
            Load_case_type loadCase = struXmlElement.As<Load_case_type>();
            if (loadCase == null) return new LogMessage(LogType.Error, "Invalid Type!");

            Identity loadCaseIdentity = new Identity(new System.Guid(loadCase.Guid), loadCase.Last_change);
            try
            {
                // Every case uses LoadCaseCategory.None.
                LoadCase.Create(document, loadCase.Name, defaultLoadNature.Id, LoadCaseCategory.None).SetEntity(loadCaseIdentity);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                // Creation throws ArgumentException when it fails, and this is reported as a
                // duplicate name. No case is made, so loads referencing this Guid will not find
                // it.
                return Error("Load Case", loadCaseIdentity, "Name '" + loadCase.Name + "' already exists.");
            }

            return Success("Load Case", loadCaseIdentity);
        }
    }
}
