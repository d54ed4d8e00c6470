// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices): written from how PribeDex calls it.
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
	public class ControlledApplication
	{
		public event System.EventHandler<DB.Events.DocumentOpenedEventArgs> DocumentOpened;
		internal void RaiseDocumentOpened(Document document) => DocumentOpened?.Invoke(this, new DB.Events.DocumentOpenedEventArgs(document));
		public string VersionName { get; set; } = "Autodesk Revit 2025";
		public string VersionNumber { get; set; } = "2025";
	}

	public class Application
	{
		public string VersionName { get; set; } = "Autodesk Revit 2025";
		public string VersionNumber { get; set; } = "2025";
		public string FamilyTemplatePath { get; set; } = "";
		public string SharedParametersFilename { get; set; } = "";
		public Creation.Application Create { get; } = new Creation.Application();
		public Document NewFamilyDocument(string templateFileName)
		{
			if (!File.Exists(templateFileName)) throw new Exceptions.ArgumentException("The template file does not exist: " + templateFileName);
			var doc = new Document(this, true);
			doc.OwnerFamily = new Family(doc) { Name = Path.GetFileNameWithoutExtension(templateFileName) };
			return doc;
		}
		readonly Dictionary<string, DefinitionFile> sharedFiles = new Dictionary<string, DefinitionFile>();
		public DefinitionFile OpenSharedParameterFile()
		{
			if (string.IsNullOrEmpty(SharedParametersFilename)) return null;
			if (!sharedFiles.TryGetValue(SharedParametersFilename, out var f)) sharedFiles[SharedParametersFilename] = f = new DefinitionFile(SharedParametersFilename);
			return f;
		}
	}
}

namespace Autodesk.Revit.DB.Events
{
	public class RevitAPIEventArgs : System.EventArgs { }
	public class DocumentOpenedEventArgs : RevitAPIEventArgs
	{
		public DocumentOpenedEventArgs(Document document) { Document = document; }
		public Document Document { get; }
	}
}
