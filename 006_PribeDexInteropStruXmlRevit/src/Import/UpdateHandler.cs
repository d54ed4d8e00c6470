/*
 * Holds a StruXml Database together with the Revit Document passed to the constructor, keeping
 * both in private fields.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public class UpdateHandler
    {
        private Database database;
        private Document document;

        public UpdateHandler(Database database, Document document)
        {
            this.database = database;
            this.document = document;
        }

        public void UpdateDocument()
        {
        }     
    }
}
