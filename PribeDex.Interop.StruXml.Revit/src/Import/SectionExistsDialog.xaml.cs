/*
 * Modal window shown when a section already exists in the Revit section library, offering use
 * existing, overwrite or skip, plus a checkbox copied into ForAll. Each button stores Result and
 * ForAll and closes with a true DialogResult. Closing is refused until a choice is stored, and the
 * system menu is removed once the window loads.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public partial class SectionExistsDialog : Window
    {
        public enum SectionExistsResult { UseExisting, Overwrite, Skip };
        /// <summary>
        /// Stays null until a button is clicked; OnClosing relies on this.
        /// </summary>
        public SectionExistsResult? Result { get; private set; } = null;

        public bool ForAll { get; private set; }

        public SectionExistsDialog(string sectionName)
        {
            // The style change runs in Loaded, when the window handle exists.
            Loaded += window_Loaded;

            InitializeComponent();

            tbMessage.Text = $"'{sectionName}' already exists in your Revit section library.\n\n" +
                $"If you have already imported this section before, you can use the existing section. " +
                $"If you have updated the section in FEM-Design, the recommended approach is to overwrite the existing section.";
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        const int GWL_STYLE = -16;
        const int WS_SYSMENU = 0x00080000;

        void window_Loaded(object sender, RoutedEventArgs args)
        {
            IntPtr hWnd = new WindowInteropHelper(sender as Window).Handle;
            int style = GetWindowLong(hWnd, GWL_STYLE);

            // Clearing WS_SYSMENU removes the title-bar menu and close button, leaving the three
            // buttons as the way out.
            SetWindowLong(hWnd, GWL_STYLE, style & ~WS_SYSMENU);
        }

        private void buttonUseExisting_Click(object sender, RoutedEventArgs e)
        {
            Result = SectionExistsResult.UseExisting;
            // An indeterminate checkbox counts as false.
            ForAll = cbForAll.IsChecked ?? false;

            DialogResult = true;
            Close();
        }

        private void buttonOverwrite_Click(object sender, RoutedEventArgs e)
        {
            Result = SectionExistsResult.Overwrite;
            ForAll = cbForAll.IsChecked ?? false;

            DialogResult = true;
            Close();
        }

        private void buttonSkip_Click(object sender, RoutedEventArgs e)
        {
            Result = SectionExistsResult.Skip;
            ForAll = cbForAll.IsChecked ?? false;

            DialogResult = true;
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!Result.HasValue)
            {
                // Blocks closing, such as by Alt+F4, while no choice is stored.
                e.Cancel = true;
            }

            base.OnClosing(e);
        }
    }
}
