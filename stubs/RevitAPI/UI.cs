// Stand-in for the Revit API (Autodesk.Revit.UI, .UI.Selection, .Attributes): no real user interface, only state.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
	/// <summary>
	/// State-only imitations of Revit's command attributes, selection, ribbon and dialog classes;
	/// TransactionMode here has only Manual, where Revit also offers ReadOnly.
	/// </summary>
	public enum TransactionMode { Manual }
	public enum RegenerationOption { Manual }
	[AttributeUsage(AttributeTargets.Class)]
	public class TransactionAttribute(TransactionMode mode) : Attribute
	{
		public TransactionMode Mode { get; } = mode;
	}
	[AttributeUsage(AttributeTargets.Class)]
	public class RegenerationAttribute(RegenerationOption option) : Attribute
	{
		public RegenerationOption Option { get; } = option;
	}
}

namespace Autodesk.Revit.UI.Selection
{
	public class Selection
	{
		ICollection<ElementId> ids = new List<ElementId>();
		public ICollection<ElementId> GetElementIds() => ids.ToList();
		public void SetElementIds(ICollection<ElementId> elementIds) => ids = elementIds.ToList();
	}
}

namespace Autodesk.Revit.UI
{
	/// <summary>
	/// Revit also defines Cancelled = 1, which this stub lacks.
	/// </summary>
	public enum Result { Failed = -1, Succeeded }

	public class UIDocument
	{
		public UIDocument(Document document) { Document = document; }
		public Document Document { get; }
		public Selection.Selection Selection { get; } = new Selection.Selection();
		public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
		public ICollection<ElementId> ShownElementIds { get; private set; } = new List<ElementId>();
		/// <summary>
		/// Only records the ids; Revit also zooms the active view to show the elements.
		/// </summary>
		public void ShowElements(ICollection<ElementId> elementIds) => ShownElementIds = elementIds.ToList();
		public void ShowElements(ElementId elementId) => ShowElements(new List<ElementId> { elementId });
		public void ShowElements(Element element) => ShowElements(element.Id);
	}

	public class UIApplication
	{
		public UIApplication(ApplicationServices.Application application) { Application = application; }
		public ApplicationServices.Application Application { get; }
		public UIDocument ActiveUIDocument { get; set; }
	}

	public class ExternalCommandData
	{
		public UIApplication Application { get; set; }
	}

	public interface IExternalCommand
	{
		Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
	}

	public interface IExternalApplication
	{
		Result OnStartup(UIControlledApplication application);
		Result OnShutdown(UIControlledApplication application);
	}

	public enum ContextualHelpType { Url }

	public class ContextualHelp(ContextualHelpType helpType, string helpPath)
	{
		public ContextualHelpType HelpType { get; } = helpType;
		public string HelpPath { get; } = helpPath;
	}

	public class RibbonItemData
	{
		public RibbonItemData(string name) { Name = name; }
		public string Name { get; }
		public string Text { get; set; }
		public string ToolTip { get; set; }
		// What F1 opens on the button; nothing opens it here.
		internal ContextualHelp ContextualHelp { get; private set; }
		public void SetContextualHelp(ContextualHelp contextualHelp) => ContextualHelp = contextualHelp;
	}

	public class ButtonData : RibbonItemData
	{
		/// <summary>
		/// assemblyName is dropped here; Revit keeps it on the button data as AssemblyName.
		/// </summary>
		public ButtonData(string name, string text, string assemblyName, string className) : base(name) { Text = text; ClassName = className; }
		public string ClassName { get; }
		// An ImageSource in Revit; kept as object so the stand-in needs no WPF.
		public object LargeImage { get; set; }
	}

	public class PushButtonData(string name, string text, string assemblyName, string className) : ButtonData(name, text, assemblyName, className) { }

	public class RibbonItem
	{
		internal RibbonItem(RibbonItemData data) { Name = data.Name; ToolTip = data.ToolTip; }
		public string Name { get; }
		public string ToolTip { get; set; }
		public bool Enabled { get; set; } = true;
	}

	public class PushButton : RibbonItem
	{
		internal PushButton(PushButtonData data) : base(data) { ClassName = data.ClassName; }
		public string ClassName { get; }
	}

	public class RibbonPanel
	{
		readonly List<RibbonItem> items = new List<RibbonItem>();
		internal RibbonPanel(string name) { Name = name; }
		public string Name { get; }
		public string Title { get; set; }
		public RibbonItem AddItem(RibbonItemData item)
		{
			if (items.Any(i => i.Name == item.Name)) throw new Exceptions.ArgumentException("An item with this name already exists in the panel.");
			var added = item is PushButtonData p ? new PushButton(p) : new RibbonItem(item);
			items.Add(added);
			return added;
		}
		public IList<RibbonItem> GetItems() => items.ToList();
		/// <summary>
		/// Empty here; Revit adds a separator line to the panel.
		/// </summary>
		public void AddSeparator() { }
	}

	// Revit's own tabs; they always exist.
	public enum Tab { AddIns, Analyze }

	public class UIControlledApplication
	{
		readonly Dictionary<string, List<RibbonPanel>> tabs = new Dictionary<string, List<RibbonPanel>>();
		public UIControlledApplication(ApplicationServices.ControlledApplication controlledApplication) { ControlledApplication = controlledApplication; }
		public ApplicationServices.ControlledApplication ControlledApplication { get; }
		public void CreateRibbonTab(string tabName)
		{
			if (tabs.ContainsKey(tabName)) throw new Exceptions.ArgumentException("A tab with this name already exists.");
			tabs[tabName] = new List<RibbonPanel>();
		}
		public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
		{
			if (!tabs.TryGetValue(tabName, out var panels)) throw new Exceptions.ArgumentException("The tab does not exist.");
			if (panels.Any(p => p.Name == panelName)) throw new Exceptions.ArgumentException("A panel with this name already exists.");
			var panel = new RibbonPanel(panelName);
			panels.Add(panel);
			return panel;
		}
		public RibbonPanel CreateRibbonPanel(Tab tab, string panelName)
		{
			if (!tabs.ContainsKey(tab.ToString())) tabs[tab.ToString()] = new List<RibbonPanel>();
			return CreateRibbonPanel(tab.ToString(), panelName);
		}
		public List<RibbonPanel> GetRibbonPanels(Tab tab) => tabs.TryGetValue(tab.ToString(), out var panels) ? panels.ToList() : new List<RibbonPanel>();
		public List<RibbonPanel> GetRibbonPanels(string tabName) =>
			tabs.TryGetValue(tabName, out var panels) ? panels.ToList() : throw new Exceptions.ArgumentException("The tab does not exist.");
	}

	public enum TaskDialogResult { Close }

	public static class TaskDialog
	{
		// Nothing is shown; the dialog answers as if closed with its default button.
		public static TaskDialogResult Show(string title, string mainInstruction) => TaskDialogResult.Close;
	}
}
