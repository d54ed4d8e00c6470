/*
 * Turns a section definition into a beam or column FamilySymbol in the Revit document, reusing one
 * already imported for the same section. Create first searches for a PribeDex family symbol tagged
 * with the section's GUID. It then builds the template family name and type name from the
 * section's code, type and size, gets the dimension parameters from ParameterCreator, and asks
 * FamilyHandler to copy the template. The new symbol's Identity entity is then given the section
 * GUID under OriginalGuid, which later lookups match on. Each failure after the lookup is logged
 * as an error and yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Autodesk.Revit.DB;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.FamilyCreation
{
    public class FamilySymbolCreator : BaseCreator
    {
        private FamilyHandler familyHandler;
        private ParameterCreator parameterCreator;

        public FamilySymbolCreator(Document document, Action<double?, LogEntry> log) : base(document, log)
        {
            familyHandler = new FamilyHandler(document);
            parameterCreator = new ParameterCreator();
        }

        /// <summary>
        /// The bar type string also selects the template family, and it must match the end of the
        /// family name for a symbol to be reused in Exists.
        /// </summary>
        public FamilySymbol CreateBeam(Section_type section)
            => Create(section, "Beam");

        public FamilySymbol CreateColumn(Section_type section)
            => Create(section, "Column");

        private FamilySymbol Create(Section_type section, string barType)
        {
            FamilySymbol exists = Exists(section, barType);
            if (exists != null)
            {
                return exists;
            }

            string templateName = GetTemplateName(section, barType);
            string name = GetNameSize(section);

            Dictionary<string, double> parameters = parameterCreator.GetParams(section);
            if (parameters == null)
            {
                ErrorReport(name, "Creation failed because of unknown reason.");
                return null;
            }

            FamilySymbol create = null;
            try
            {
                // Beams take the section's GUID as identity, so a malformed GUID string throws
                // here and is reported by the catch. Columns get a fresh GUID, so only
                // OriginalGuid ties them to the section.
                create = familyHandler.CreateNewType<FamilySymbol>(templateName, name, barType == "Beam" ? new Guid(section.Guid) : Guid.NewGuid(), parameters);
            }
            catch (Exception)
            {
                ErrorReport(name, "Creation failed because of unknown reason.");
                return null;
            }

            if (create == null)
            {
                ErrorReport(name, "Creation failed because of unknown reason.");
                return null;
            }

            // The Identity entity is read back from the new symbol, extended with the section GUID
            // and written again. Without this tag Exists would not find the symbol, and each
            // import would create another copy.
            var identity = AnalyticalSchemas.GetEntity<Identity>(create);

            identity.SetAdditionalData("OriginalGuid", section.Guid);

            AnalyticalSchemas.SetEntity(create, identity);

            return create;
        }

        /// <summary>
        /// Square sections reuse the Rectangle family; the code part before the first space picks
        /// the family, e.g. code "Concrete sections", type Square and Beam give "PribeDex - Concrete
        /// - Rectangle Beam".
        /// </summary>
        private string GetTemplateName(Section_type section, string barType)
        {
            if (section.Fd_name_type == "Square")
            {
                return "PribeDex - " + section.Fd_name_code.Split(' ')[0] + " - Rectangle " + barType;
            }

            return "PribeDex - " + section.Fd_name_code.Split(' ')[0] + " - " + section.Fd_name_type + " " + barType;
        }

        private string GetNameSize(Section_type section)
        {
            // Examples: Square with size "300" gives "300 x 300mm"; Rectangle "300x500" gives "300
            // x 500mm". Any other code or type returns the size unchanged.
            if (section.Fd_name_code == "Concrete sections")
            {
                if (section.Fd_name_type == "Square")
                {
                    return section.Fd_name_size + " x " + section.Fd_name_size + "mm";
                }
                else if (section.Fd_name_type == "Rectangle")
                {
                    string[] bSplit = section.Fd_name_size.Split('x');
                    // A rectangle size without exactly one 'x' falls through to the raw size.
                    if (bSplit.Count() == 2)
                    {
                        return bSplit[0] + " x " + bSplit[1] + "mm";
                    }
                }
            }

            return section.Fd_name_size;
        }

        /// <summary>
        /// Only families whose names start with "PribeDex - " and end with the bar type are
        /// searched, so symbols from other families are never reused.
        /// </summary>
        private FamilySymbol Exists(Section_type section, string barType)
            => document.GetElements<FamilySymbol>().Select(x => x)
                .Where(x => x.FamilyName.StartsWith("PribeDex - "))
                .FirstOrNull(x => x.FamilyName.EndsWith(barType) &&
                    AnalyticalSchemas.GetEntity<Identity>(x) is Identity i &&
                    i.GetAdditionalData("OriginalGuid") == section.Guid);
    }
}
