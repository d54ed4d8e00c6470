/*
 * Three Revit external commands that each open a modal WPF window. The wall and floor commands
 * build a settings view model from the UI application and stop with Succeeded if it did not
 * initialise. Otherwise they start a manual transaction on the active document, show the settings
 * dialog bound to the view model, and commit once the dialog closes; an exception from the dialog
 * rolls back and returns Failed. The material command opens a search window on the active UI
 * document without a transaction of its own and reports errors in a message box. Static Name,
 * Text, ToolTip and Help strings describe each command.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Revit.UI.Tools;
using PribeDex.Interop.StruXml.Revit.ViewModels;
using System.Windows;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    /// <summary>
    /// With manual transaction mode Revit opens no transaction for the command, so Execute creates,
    /// starts and ends its own.
    /// </summary>
    [
        Transaction(TransactionMode.Manual),
        Regeneration(RegenerationOption.Manual)
    ]
    public class WallParam : IExternalCommand
    {
        public static string ClassName => typeof(WallParam).ToString();

        public static string Name => "Wall Conversion";
        /// <summary>
        /// The newline splits this label over two lines.
        /// </summary>
        public static string Text => "Wall\nConversion";
        public static string ToolTip => "Adds a special parameter to structural wall, which makes it possible to export it as a timber panel or cover.";
        public static string Help => "http://docs.example/xwiki/wiki/femdesignwiki/view/BIM%20Integration/StruXML%20Revit%20%20Add-In/Tools/Wall%20Identifier/";
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData,ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            var UiApp = commandData.Application;
            var paramHandler = new ParamHandler(UiApp);
            var transaction = new Transaction(UiApp.ActiveUIDocument.Document, "Parameter creation");

            var vm = new WallSettingsVM(UiApp);
            // Returning here happens before the transaction is started, so there is nothing to
            // roll back and the command still reports success.
            if (!vm.InitSuccess)
            {
                return Autodesk.Revit.UI.Result.Succeeded;
            }

            // Started before the dialog opens so that any document change made while the dialog is
            // showing falls inside this transaction.
            transaction.Start("Add wall identifier as Shared Parameters");
            try
            {
                var settingsDialog = new WallSettings();
                settingsDialog.DataContext = vm;

                // ShowDialog blocks until the window closes, and its result is not checked, so the
                // transaction is committed however the window was closed.
                settingsDialog.ShowDialog();
            }
            catch
            {
                // Rolling back discards the partial changes and avoids leaving the document with
                // an open transaction.
                transaction.RollBack();
                message = "Unknown exception.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            transaction.Commit();

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    [
    Transaction(TransactionMode.Manual),
    Regeneration(RegenerationOption.Manual)
    ]
    public class FloorParam : IExternalCommand
    {
        public static string ClassName => typeof(FloorParam).ToString();

        public static string Name => "Floor Conversion";
        public static string Text => "Floor\nConversion";
        public static string ToolTip => "Adds a special parameter to structural floor, which makes it possible to export it as profiled panel, timber panel, fictitious shell, diaphragm or cover.";
        public static string Help => "http://docs.example/xwiki/wiki/femdesignwiki/view/BIM%20Integration/StruXML%20Revit%20%20Add-In/Tools/Floor%20Identifier/";
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData,ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            var UiApp = commandData.Application;
            var paramHandler = new ParamHandler(UiApp);
            var transaction = new Transaction(UiApp.ActiveUIDocument.Document, "Parameter creation");

            // Same sequence as the wall command: no transaction unless the view model initialised,
            // then commit after the dialog or roll back on an exception.
            var vm = new FloorSettingsVM(UiApp);
            if (!vm.InitSuccess)
            {
                return Autodesk.Revit.UI.Result.Succeeded;
            }

            transaction.Start("Add floor identifier as Shared Parameters");
            try
            {
                var settingsDialog = new FloorSettings();
                settingsDialog.DataContext = vm;

                settingsDialog.ShowDialog();
            }
            catch
            {
                transaction.RollBack();
                message = "Unknown exception.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            transaction.Commit();

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    [
    Transaction(TransactionMode.Manual),
    Regeneration(RegenerationOption.Manual)
    ]
    class SearchMaterials : IExternalCommand
    {
        public static string ClassName => typeof(SearchMaterials).ToString();

        public static string Name => "Materials";
        public static string Text => "Material";
        public static string ToolTip => "Checks if all structural objects have a valid Structural Material parameter.";
        public static string Help => "http://docs.example/xwiki/wiki/femdesignwiki/view/BIM%20Integration/StruXML%20Revit%20%20Add-In/Tools/Material/";

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elementSet)
        {
            try
            {
                // Fully qualified because this command class has the same name as the window type.
                var window = new PribeDex.Interop.StruXml.Revit.UI.Tools.SearchMaterials(commandData.Application.ActiveUIDocument);
                window.ShowDialog();
            }
            catch (System.Exception e)
            {
                message = "Unknown error.";
                // An empty exception message falls back to the generic "Unknown error." text shown
                // in an error-icon box.
                MessageBox.Show(e.Message == "" ? message : e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return Autodesk.Revit.UI.Result.Failed;
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
