/*
 * Modal list-box dialog that returns the strings a user picks. Start wraps the texts in a
 * SelectionVM with an empty Selected list, shows the window, and returns that same list once it
 * closes. The list is filled only when the Select button is clicked.
 */
using PribeDex.Interop.StruXml.Revit.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PribeDex.Interop.StruXml.Revit.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectionBox.xaml
    /// </summary>
    public partial class SelectionBox : Window
    {
        SelectionVM vm;
        public SelectionBox(string name, SelectionVM vm_, bool uniqueSelection)
        {
            InitializeComponent();

            DataContext = vm_;
            vm = vm_;

            Title = name;

            // Extended mode allows several items to be picked with Shift or Ctrl; otherwise the
            // list box keeps its single-selection default.
            if (!uniqueSelection)
                lbTexts.SelectionMode = SelectionMode.Extended;
        }

        public static List<string> Start(string name,List<string> texts,bool uniqueSelection=true)
        {
            var vm = new SelectionVM
            {
                Texts = texts,
                Selected=new List<string>()
            };

            var box = new SelectionBox(name, vm,uniqueSelection);
            box.ShowDialog();

            // If the window was closed without clicking Select, this is the empty list rather than
            // null.
            return vm.Selected;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Copies the picks into the view model's list, which is the same list Start hands back
            // to the caller.
            foreach (string item in lbTexts.SelectedItems)
            {
                vm.Selected.Add(item);
            }

            this.Close();
        }
    }
}
