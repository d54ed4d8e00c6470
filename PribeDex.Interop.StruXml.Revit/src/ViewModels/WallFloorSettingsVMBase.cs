using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    public class WallFloorSettingsVMBase
	{
		public static String ParameterName = "Export as";

		protected static readonly List<BuiltInCategory> floorCategories = new List<BuiltInCategory>()
		{
			BuiltInCategory.OST_Floors,
            BuiltInCategory.OST_FloorAnalytical,
		};

		protected static readonly List<BuiltInCategory> wallCategories = new List<BuiltInCategory>()
		{
			BuiltInCategory.OST_Walls,
            BuiltInCategory.OST_WallAnalytical,
        };

        /// <summary>
        /// Index 0 of each list is the default written by InitParams. Reordering these lists
        /// changes the value new elements receive.
        /// </summary>
        public static List<string> FloorCategoryNames { get { return new List<string>() { "Floor","Hollow Core: HD-F 120-20", "Hollow Core: HD-F 120-27", "Hollow Core: HD-F 120-32", "Hollow Core: HD-F 120-38", "Timber panel", "Fictitious shell", "Diaphragm", "Cover", }; } }
        public static List<string> WallCategoryNames { get { return new List<string>() { "Wall","Timber panel", "Cover" }; } }

        
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		protected readonly UIApplication application;

		public WallFloorSettingsVMBase(UIApplication uiApplication)
		{
			this.application = uiApplication;
		}

		/// <summary>
		/// The settings of one kind, walls or floors: the names offered, the first one preselected, and the
		/// parameter added at once.
		/// </summary>
		protected WallFloorSettingsVMBase(UIApplication uiApplication, List<BuiltInCategory> categories, List<string> names) : this(uiApplication)
		{
			this.categories = categories;
			Names = names;
			SelectedName = names[0];
			InitSuccess = InitParams();
		}

		private readonly List<BuiltInCategory> categories;

		/// <summary>
		/// False when the parameter could not be added; the user has already been told why.
		/// </summary>
		public bool InitSuccess { get; }

		public List<string> Names { get; }

		/// <summary>
		/// The value the settings window applies, one of the category names.
		/// </summary>
		public string SelectedName { get; set; }

		public void ApplyToSelected() => Apply(true);

		public void ApplyToAll() => Apply(false);

		/// <summary>
		/// Writes SelectedName to the parameter of the elements of the categories: the selected ones, with
		/// their analytical models that the export reads, or all.
		/// </summary>
		private void Apply(bool selectedOnly)
		{
			var document = application.ActiveUIDocument.Document;
			var elements = selectedOnly ?
				application.ActiveUIDocument.Selection.GetElementIds().Select(document.GetElement).Where(e => e?.Category != null && categories.Contains(e.GetBuiltInCategory()))
					.SelectMany(e => new[] { e, e.GetAnalyticalModel() }).Where(e => e != null) :
				document.GetElements(categories);
			foreach (var element in elements)
			{
				element.LookupParameter(ParameterName)?.Set(SelectedName);
			}
		}

		/// <summary>
		/// Should be called whenever changes to parameters value are allowed to occur, 
		/// so when the from switching from Framework to StruXml or from opening a doc that has no such parameters yet, the params are created with default values
		/// </summary>
		protected bool InitParams()
		{
			ParamHandler paramHandler = new ParamHandler(application);

			// One transaction covers both parameter setups, so both commit together or neither
			// does.
			var tag = new Transaction(application.ActiveUIDocument.Document, "Parameter creation");

			tag.Start("Add panel identifier as Shared Parameters");

			try
			{
				var definition = paramHandler.RawCreateSharedParameter(ParameterName, ParameterName, "StruXML", SpecTypeId.String.Text);
				paramHandler.BindParameter(definition, floorCategories.Concat(wallCategories).ToList(), GroupTypeId.IdentityData);

				// Floors and walls share one parameter name, but each category set gets its own
				// default value.
				paramHandler.SetParameterIfEmpty(ParameterName, floorCategories, FloorCategoryNames[0]);

				paramHandler.SetParameterIfEmpty(ParameterName, wallCategories, WallCategoryNames[0]);
			}
			catch (System.IO.FileNotFoundException)
			{
				tag.RollBack();

                ShowError("You should create a shared parameter file first!", "Shared Parameter File Missing");
				
                return false;
			}
			catch (Exception)
			{
				tag.RollBack();

                ShowError("Unknown error!", "Unknown error!");

                return false;
			}

			tag.Commit();

            return true;
		}

		// A method of its own, so that InitParams also runs where WPF is not loaded (the tests).
		private static void ShowError(string text, string caption)
		{
			System.Windows.MessageBox.Show(text, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
		}
        
	}
}
