using System;
using System.Collections.Generic;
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

            // Maps each element's Guid text, and the Guid of its analytical model if it has one,
            // to the element's id.
            var instancesOfInterest = d.GetAllModelElements();
            map = new Dictionary<string, ElementId>();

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

                AnalyticalModel aMod = e.GetAnalyticalModel();
                if (aMod != null)
                {
                    Identity aId = AnalyticalSchemas.GetEntity<Identity>(aMod);
                    if (aId != null)
                    {
                        try
                        {
                            map.Add(aId.Guid.ToString(), e.Id);
                        }
                        catch (ArgumentException) { };
                    }
                }
            }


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
                    foreach (var kvp in map)
                    {
                        if (Regex.IsMatch(kvp.Key, txtBoxGuid.Text, RegexOptions.IgnoreCase))
                        {
                            Searched = kvp.Value;
                            Close();
                            return;
                        }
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
}
