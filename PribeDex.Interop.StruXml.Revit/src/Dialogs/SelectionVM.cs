/*
 * Bindable holder for the dialog's option list and the user's picks, raising PropertyChanged when
 * either list is replaced.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PribeDex.Interop.StruXml.Revit.Dialogs
{
    public class SelectionVM : INotifyPropertyChanged
    {
        private List<string> texts;
        private List<string> selected;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate even if a subscriber detaches in between.
            var changed = PropertyChanged;
            if(changed!=null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public List<string> Texts
        {
            get
            {
                return texts;
            }
            set
            {
                // Only replacing the list raises a notification; items added in place, as
                // SelectionBox does with Selected, raise no event.
                texts = value;
                OnPropertyChanged("Texts");
            }
        }

        public List<string> Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                OnPropertyChanged("Selected");
            }
        }
    }
}
