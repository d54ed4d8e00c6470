using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Autodesk.Revit.DB.Structure;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for GuidSearchDialogue.xaml
    /// </summary>
    public partial class GuidSearchDialogue : Window
    {
        /// <summary>
        /// Stays null when the dialog closes without a match.
        /// </summary>
        public ElementId Searched;

        Dictionary<string, ElementId> map;

        public GuidSearchDialogue(Document d)
        {
            InitializeComponent();

            map = GuidSearch.GetMap(d);

            txtBoxGuid.Focus();
        }

        /// <summary>
        /// The typed text is used as a regular expression against each Guid string, ignoring case,
        /// so a partial Guid matches and the first matching entry in dictionary order wins. An
        /// invalid pattern lands in the catch and shows the not-found message.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            Action OnError = () => MessageBox.Show(this, "There is no existing element with this guid.", "Object not found", MessageBoxButton.OK, MessageBoxImage.Error);
            // Empty text does nothing and leaves the dialog open.
            if (txtBoxGuid.Text.Length > 0)
            {
                try
                {
                    Searched = GuidSearch.Find(map, txtBoxGuid.Text);
                    if (Searched != null)
                    {
                        Close();
                        return;
                    }
                    OnError();
                }
                catch (Exception)
                {
                    OnError();
                }
            }
        }

        private void txtBoxGuid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Passes null event args; the click handler never reads them.
                btnSearch_Click(sender, null);
            }
        }

    }

    /// <summary>
    /// The search behind the dialog, apart from the window.
    /// </summary>
    internal static class GuidSearch
    {
        /// <summary>
        /// Maps each element's Guid text to the element's id. Since Revit 2023 the analytical
        /// elements are elements of their own, so they are searched beside the model elements.
        /// </summary>
        internal static Dictionary<string, ElementId> GetMap(Document d)
        {
            var instancesOfInterest = d.GetAllModelElements().Concat(new FilteredElementCollector(d).OfClass(typeof(AnalyticalElement)));
            var map = new Dictionary<string, ElementId>();

            foreach (var e in instancesOfInterest)
            {
                Identity identity = AnalyticalSchemas.GetEntity<Identity>(e);
                if (identity != null)
                {
                    try
                    {
                        // Add throws on a duplicate key; the first element found keeps the Guid
                        // and later ones are skipped.
                        map.Add(identity.Guid.ToString(), e.Id);
                    }
                    catch (ArgumentException) { };
                }
            }
            return map;
        }

        /// <summary>
        /// The text is a regular expression matched against each Guid string, ignoring case, so a
        /// partial Guid matches and the first matching entry in dictionary order wins; null when
        /// none matches.
        /// </summary>
        internal static ElementId Find(Dictionary<string, ElementId> map, string text) =>
            map.FirstOrDefault(kvp => Regex.IsMatch(kvp.Key, text, RegexOptions.IgnoreCase)).Value;
    }
}
