/*
 * Converts Revit load-case elements into StruXml load-case records, one result per input element
 * and in input order. Each element's stored identity is read, or created when absent, the record
 * is built from it, and the identity is then written back through
 * AnalyticalSchemas.SetUpdatedIdentityData.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class LoadCaseExporter(ViewModel settings)
        : BaseExporter(settings)
    {
        public ExportResult<Load_case_type> Execute(List<Element> revitElements)
        {
            return new ExportResult<Load_case_type>(
                [.. revitElements.Select(Transform)]
            );
        }

        private ExportResult<Load_case_type> Transform(Element revitElement)
        {
            var revitStripFooting = revitElement.As<Autodesk.Revit.DB.Structure.LoadCase>();
            // An element that is not a Revit load case yields an error result, so Execute still
            // returns one result for every element it was given.
            if (revitStripFooting == null)
                return new LogMessage(LogType.Error, "Invalid Type!");

            // Get existing identity and test for changes.
            var identity = AnalyticalSchemas.GetEntity<Identity>(revitStripFooting);
            // An element that already has an identity is reported as Modified; one without gets a
            // new Guid and the current time and is reported as Added.
            var action = Modification_type.Modified;
            if (identity == null)
            {
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                action = Modification_type.Added;
            }
            else
            {
                // HasChanged is cleared before the identity is stored again.
                identity.HasChanged = false;
            }

            // Xml element.
            var element = new Load_case_type
            {
                Type = revitStripFooting.SubcategoryId.Value == -2005211 ? Loadcasetype_type.Dead : Loadcasetype_type.Live,
                Duration_class = Loadcasedurationtype.permanent,
                Last_change = identity.LastChangedDate,
                Action = action,
                Guid = identity.Guid.ToString(),
                Name = revitStripFooting.Name
            };

            // Update identity and store it.
            AnalyticalSchemas.SetUpdatedIdentityData(revitStripFooting, identity);


            // Create export result object.
            return new ExportResult<Load_case_type>(element, SuccessOrWarning(revitElement, identity, null));
        }
    }
}
