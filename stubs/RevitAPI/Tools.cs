// Stand-in for the Revit API (Autodesk.Revit.UI): the contextual help of the ribbon buttons.
namespace Autodesk.Revit.UI
{
	public enum ContextualHelpType { Url }

	public class ContextualHelp(ContextualHelpType helpType, string helpPath)
	{
		public ContextualHelpType HelpType { get; } = helpType;
		public string HelpPath { get; } = helpPath;
	}

	public partial class RibbonItemData
	{
		// What F1 opens on the button; nothing opens it here.
		internal ContextualHelp ContextualHelp { get; private set; }
		public void SetContextualHelp(ContextualHelp contextualHelp) => ContextualHelp = contextualHelp;
	}
}
