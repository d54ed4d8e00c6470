/*
 * Acts as a bindable view model for choosing a design code from the list that CodeStandard.GetAll
 * returns. It raises PropertyChanged for SelectedCode and IsDefaultCode. It also warns the user
 * when the chosen code differs from the one recorded at the previous export or import.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Mapping;
using PribeDex.Interop.StruXml.Mapping.Annotations;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    class ChooseCodeVM : INotifyPropertyChanged
    {
        readonly ObservableCollection<CodeStandard> codeStandards;
        Eurocodetype selectedCode;
        Eurocodetype? originalCode;
        bool isDefaultCode;

        /// <summary>
        /// This constructor leaves originalCode null, so selection changes never trigger the
        /// warning.
        /// </summary>
        public ChooseCodeVM(Eurocodetype selectedCode)
        {

            codeStandards = new ObservableCollection<CodeStandard>(CodeStandard.GetAll());
            this.selectedCode = selectedCode;
        }

        /// <summary>
        /// A null originalCode means no earlier code is known, so no change warning is ever
        /// shown.
        /// </summary>
        public ChooseCodeVM(Eurocodetype selectedCode, bool isDefaultCode, Eurocodetype? originalCode = null)
            : this(selectedCode)
        {
            // Setting this through the property raises PropertyChanged when the value is true.
            IsDefaultCode = isDefaultCode;
            this.originalCode = originalCode;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<CodeStandard> CodeStandards
        {
            get { return codeStandards; }
        }


        public Eurocodetype SelectedCode
        {
            get
            {
                return selectedCode;
            }
            set
            {

                // Setting the current value again does nothing: no warning and no notification.
                if (value == selectedCode)
                {
                    return;
                }
                // The warning does not block the change. For example, with original A and current
                // A, picking B warns and applies B. Picking A again applies A without a warning.
                if (originalCode != null && originalCode != value)
                {
                    MessageBox.Show("The code was different at previous export/import!", "Changed Code", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                selectedCode = value;
                OnPropertyChanged("SelectedCode");
            }
        }


        public bool IsDefaultCode
        {
            get
            {
                return isDefaultCode;
            }
            set
            {

                // Returns early on an equal value, so bindings are notified only on a real change.
                if (value.Equals(isDefaultCode))
                    return;

                isDefaultCode = value;
                OnPropertyChanged("IsDefaultCode");
            }
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local, so a subscriber removed after the null check
            // cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
