/*
 * Pairs one imported element's Revit element, its StruXml counterpart and a helper record holding
 * the Revit id, together with a guid, a timestamp, an update event and a loose list of related
 * objects. Each property setter raises PropertyChanged with its own name, so bound views refresh.
 * The two getter methods throw when the part they need is unset, and GetDependency picks the first
 * related object of a requested type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    using Data = PribeDex.Interop.StruXml.Data;
    public class UpdateElementVersion : INotifyPropertyChanged
    {
        // Položky klasě.
        private Autodesk.Revit.DB.Element itemRevit;
        private Data.ICommonProperties itemStruXml;
        private RevitElementData itemHelper;

        private String guid;
        private DateTime lastChange;

        private UpdateEvent updateEvent;

        private List<Object> dependencies;

        // Vlastnosti.

        public Autodesk.Revit.DB.Element ItemRevit
        {
            get { return itemRevit; }
            set { itemRevit = value; OnPropertyChanged("ItemRevit"); }
        }

        public Data.ICommonProperties ItemStruXml
        {
            get { return itemStruXml; }
            set { itemStruXml = value; OnPropertyChanged("ItemStruXml"); }

        }

        public RevitElementData ItemHelper
        {
            get { return itemHelper; }
            set { itemHelper = value; OnPropertyChanged("ItemHelper"); }
        }

        public String Guid
        {
            get { return guid; }
            set { guid = value; OnPropertyChanged("Guid"); }
        }

        public DateTime LastChange
        {
            get { return lastChange; }
            set { lastChange = value; OnPropertyChanged("LastChange"); }
        }

        public UpdateEvent UpdateEvent
        {
            get { return updateEvent; }
            set { updateEvent = value; OnPropertyChanged("UpdateEvent"); }
        }

        public List<object> Dependencies 
        { 
            get { return dependencies; }
            set { dependencies = value; OnPropertyChanged("Dependencies"); }
        }

        public UpdateElementVersion()
        {
            // Starting with an empty list lets GetDependency loop without a null check; setting
            // Dependencies to null later would make GetDependency throw.
            Dependencies = new List<object>();
        }

        // Implementace INotifyPropertyChanged.

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the handler to a local keeps a listener that unsubscribes between the check
            // and the call from causing a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Metody.

        /// <summary>
        /// Vrací prvek StruXml.
        /// </summary>
        public Data.ICommonProperties GetStruXmlElement()
        {
            if (ItemStruXml == null)
            {
                // The method throws instead of returning null, so callers never receive a missing
                // StruXml element silently.
                throw new NullReferenceException("StruXml element is missing!");
            }

            return ItemStruXml;
        }

        /// <summary>
        /// Vrací Id prvku v revitu.
        /// </summary>
        public Autodesk.Revit.DB.ElementId GetRevitElementId()
        {
            if (ItemHelper == null)
            {
                throw new NullReferenceException("Helper element is missing!");
            }

            // RevitId goes through Convert.ToInt32, so a value such as 12345 becomes ElementId
            // 12345, while an unconvertible or out-of-range value throws from Convert.
            return new Autodesk.Revit.DB.ElementId(Convert.ToInt32(ItemHelper.RevitId));
        }

        public T GetDependency<T>() where T : class
        {
            // The first match in list order wins, and `is T` also matches subclasses of T. Null
            // entries never match, and the method returns null when nothing fits.
            foreach (Object item in Dependencies)
            {
                if (item is T)
                {
                    return item as T;
                }
            }

            return null;
        }
    }
}
