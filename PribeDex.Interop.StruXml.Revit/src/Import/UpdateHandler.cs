using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Import
{
	/// <summary>
	/// Holds a database and a document. UpdateDocument currently does nothing.
	/// </summary>
	public class UpdateHandler
	{
		/// <summary>
		/// Database to generate Revit document.
		/// </summary>
		private Database database;

		/// <summary>
		/// Revit document to update.
		/// </summary>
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
