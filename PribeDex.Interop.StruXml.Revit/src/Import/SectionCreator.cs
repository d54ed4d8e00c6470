/*
 * Keeps the Revit document given to its constructor; Create takes a Section_type record and
 * returns a FamilySymbol.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public class SectionCreator
    {
        private readonly Document document;

        public SectionCreator(Document document)
        {
            this.document = document;
        }

        public FamilySymbol Create(Section_type fDMaterial)
        {
            return null;
        }
    }
}
