/*
 * Creates shared parameter definitions in the application's shared parameter file and binds them
 * to categories as instance parameters. It also writes values into those parameters on elements of
 * the given categories, all against the document captured at construction. The setters look
 * parameters up by name, so they only reach elements that already have a parameter of that name,
 * such as one bound through BindParameter. Elements without it are skipped without notice. Nothing
 * here opens a transaction, so changes to the document need one started by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit
{
    public class ParamHandler
    {
        private Autodesk.Revit.ApplicationServices.Application app;
        private Document document;

        /// <summary>
        /// Needs an active document. The document taken here is used by every later call, even if
        /// the active document changes afterwards.
        /// </summary>
        public ParamHandler(UIApplication uiApp)
        {
            var uiDoc = uiApp.ActiveUIDocument;
            app = uiApp.Application;
            document = uiDoc.Document;
        }

        public void BindParameter(Definition def, List<BuiltInCategory> categories, ForgeTypeId group)
        {
            // One binding covers all the given categories, and the parameter is inserted into the
            // document as an instance parameter under the given group.
            InstanceBinding instanceBinding = app.Create.NewInstanceBinding();
            foreach (var c in categories)
            {
                instanceBinding.Categories.Insert(document.Settings.Categories.get_Item(c));
            }
            document.ParameterBindings.Insert(def, instanceBinding, group);
            // Regenerates the document after the binding change, before any values are written.
            document.Regenerate();
        }

        public void SetParameter(string parameterName, List<BuiltInCategory> categories, Func<Element, string> fn)
        {
            foreach (var e in document.GetElements(categories))
            {
                var p = e.LookupParameter( parameterName );
                if (p != null)
                {
                    // fn is evaluated only for elements that have the parameter.
                    var value = fn(e);
                    p.Set(value);
                }
            }
        }

        public void SetParameter(string parameterName, List<BuiltInCategory> categories, int val)
        {
            foreach (var e in document.GetElements(categories))
            {
                var p = e.LookupParameter(parameterName);
                if (p != null)
                {
                    p.Set(val);
                }
            }
        }

        public void SetParameter(string parameterName, List<BuiltInCategory> categories, string val)
        {
            foreach (var e in document.GetElements(categories))
            {
                var p = e.LookupParameter(parameterName);
                if (p != null)
                {
                    p.Set(val);
                }
            }
        }

        public void SetParameterIfEmpty(string parameterName, List<BuiltInCategory> categories, string val)
        {
            foreach (var e in document.GetElements(categories))
            {
                var p = e.LookupParameter(parameterName);
                if (p != null)
                {
                    // Counts both a parameter with no value and one holding an empty string as
                    // empty; any other value is kept.
                    if (!p.HasValue || p.AsString() == "")
                    {
                        p.Set(val);
                    }
                }
            }
        }

        public void SetParameterIfNotOptional(string parameterName, List<BuiltInCategory> categories, string val, List<string> options)
        {
            foreach (var e in document.GetElements(categories))
            {
                var p = e.LookupParameter(parameterName);
                if (p != null)
                {
                    // The current value is kept only if it exactly matches one of options, using
                    // case-sensitive List.Contains. Anything else, including an empty value, is
                    // replaced by val unless options holds it.
                    var currentVal = p.AsString();
                    if (!options.Contains(currentVal))
                    {
                        p.Set(val);
                    }
                }
            }
        }

        public Definition RawCreateSharedParameter(
            string name, 
            string tooltip, 
            string group,
            ForgeTypeId type,
            bool visible=true, 
            bool userModifiable=true
        )
        {
            var defFile = app.OpenSharedParameterFile();
            // OpenSharedParameterFile gives null when no shared parameter file is set, which is
            // reported here as FileNotFoundException.
            if (defFile == null)
            {
                throw new FileNotFoundException("No SharedParameter File!");
            }
            // Reuses the group with this exact name, or creates it in the shared parameter file.
            var groupDef = defFile.Groups.FirstOrNull(g => g.Name == group) ??
                                defFile.Groups.Create(group);

            var definition = groupDef.Definitions.FirstOrNull(d => d.Name == name);
            // An existing definition is returned unchanged, so tooltip, type, visibility and
            // editability apply only when the definition is first created.
            if (definition != null) return definition;

            var options = new ExternalDefinitionCreationOptions(name, type);
            options.Description = tooltip;
            options.Visible = visible;
            options.UserModifiable = userModifiable;
            definition = groupDef.Definitions.Create(options);

            return definition;
        }
    }
}
