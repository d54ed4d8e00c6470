/*
 * An abstract base for Revit external commands that keeps the Revit application and handles add-in
 * upkeep. Execute stores the application in App, and every protected method passes App to the path
 * helpers, so Execute must run first. AddinVersionChecker downloads a remote ini file into the
 * add-in's app-data folder and compares the version it lists with a built-in version string. It
 * shows a NewVersion dialog only when the remote version is higher, then calls
 * CheckStoredLibraries. That method erases the cached section and material libraries whenever the
 * add-in version recorded in App.ini differs from the built-in one.
 */
using System;
using System.IO;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.UI;
using static PribeDex.Interop.Common;
using static PribeDex.Interop.IniHandler;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    public abstract class StruXmlCommand : IExternalCommand
    {
        #region Protected members

        protected Autodesk.Revit.ApplicationServices.Application App { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns Succeeded and does no other work beyond setting App.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            App = commandData.Application.Application;
            return Result.Succeeded;
        }

        #endregion

        #region Protected methods

        protected void AddinVersionChecker()
        {
            try
            {
                string url = @"https://updates.example/FEM-Design/tools/version.ini";
                string tempFile = Path.Combine(Application.GetAddinAppDataFolder(App), "version" + ".ini");
                // The download goes to a temporary file so that IniFile can read it as an ini
                // file.
                DownloadFile(url, tempFile);

                IniFile iniAppVersion = new IniFile(tempFile);
                string appVersion = "2.0.012";
                string actVersion = iniAppVersion.IniReadValue("DATA", "actVersion2025");
                string downloadLink = iniAppVersion.IniReadValue("DATA", "downloadLink");

                // The temporary copy is deleted before the comparison, so it is removed whether or
                // not a dialog follows.
                File.Delete(tempFile);

                if (appVersion != actVersion)
                {
                    // Dots are removed and the rest is compared as an integer. For example,
                    // "2.0.012" becomes 20012 and "2.1.000" becomes 21000, so the dialog opens. If
                    // either string does not parse, no dialog is shown.
                    if (int.TryParse(appVersion.Replace(".", ""), out int appVersionValue) && int.TryParse(actVersion.Replace(".", ""), out int actVersionValue))
                    {
                        if (appVersionValue < actVersionValue)
                        {
                            new NewVersion(appVersion, actVersion, downloadLink).ShowDialog();
                        }
                    }
                }
            }
            catch
            {
                // A failure anywhere in the download, read, delete or dialog lands here. The
                // library check below still runs afterwards.
                MessageBox.Show("This addin can't check if there is a newer addin version on the web. " +
                                "Maybe there is some problem with the internet connection.", "Can't check new version", MessageBoxButton.OK,
                                MessageBoxImage.Warning);
            }

            CheckStoredLibraries();
        }

        protected void CheckStoredLibraries()
        {
            try
            {
                string basedVersion = "2.0.012";
                string appTempFolderPath = Path.Combine(Application.GetAddinAppDataFolder(App), "Information");
                var pathStruXmlAddinAppSettings = Path.Combine(appTempFolderPath, "App.ini");

                var gilaIniAppSettings = new IniHandler(pathStruXmlAddinAppSettings);
                // On first run, the folder and an empty App.ini are created before the file is
                // read or written.
                if (!File.Exists(pathStruXmlAddinAppSettings))
                {
                    Directory.CreateDirectory(appTempFolderPath);
                    File.Create(pathStruXmlAddinAppSettings).Close();
                }

                // When the stored version differs, the current version is written first and then
                // the caches are erased.
                if (gilaIniAppSettings.IniReadValue("APPLICATION", "AddinVersion") != basedVersion)
                {
                    gilaIniAppSettings.IniWriteValue("APPLICATION", "AddinVersion", basedVersion);

                    this.EraseStoredLibraries();
                }
            }
            catch { }
        }

        /// <summary>
        /// Any failure, such as a missing file, is ignored.
        /// </summary>
        private void EraseStoredMaterialLibrary(Standardtype standardtype, Eurocodetype eurocodetype)
        {
            try
            {
                File.Delete(Application.GetMaterialLibraryPath(
                    App, Environment.SpecialFolder.ApplicationData, standardtype, eurocodetype));
            }
            catch
            { }
        }

        /// <summary>
        /// Each delete is wrapped separately, so one failure does not stop the remaining deletions.
        /// </summary>
        protected void EraseStoredLibraries()
        {
            try
            {
                File.Delete(Application.GetSectionLibraryPath(
                   App, Environment.SpecialFolder.ApplicationData));
            }
            catch
            { }

            // Every Eurocode variant has its own EC material library; AIS has only the n/a one.
            foreach (Eurocodetype eurocodetype in Enum.GetValues(typeof(Eurocodetype)))
            {
                this.EraseStoredMaterialLibrary(Standardtype.EC, eurocodetype);
            }

            this.EraseStoredMaterialLibrary(Standardtype.AIS, Eurocodetype.Na);
        }

        #endregion
    }
}
