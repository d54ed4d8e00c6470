/*
 * View model for the import options. Fourteen switches choose which kinds of structural and model
 * elements to import, and a separate Update flag sits beside them. Every setter stores the value
 * and then raises PropertyChanged with the property's name, so a bound view refreshes on each
 * assignment. The constructor starts every switch off, and ImportAll turns every kind switch on
 * while leaving Update as it was.
 */
using System.ComponentModel;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class SettingsVM : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Every property below follows this pattern: a backing field plus a setter that notifies
        /// even when the new value equals the old one. The string passed must match the property
        /// name exactly, or a bound control will not see the change.
        /// </summary>
        private bool importBeams;
        public bool ImportBeams
        {
            get { return importBeams; }
            set
            {
                importBeams = value;
                OnPropertyChanged("ImportBeams");
            }
        }

        private bool importColumns;
        public bool ImportColumns
        {
            get { return importColumns; }
            set
            {
                importColumns = value;
                OnPropertyChanged("ImportColumns");
            }
        }
        
        private bool importBraces;
        public bool ImportBraces
        {
            get { return importBraces; }
            set
            {
                importBraces = value;
                OnPropertyChanged("ImportBraces");
            }
        }

        private bool importWalls;
        public bool ImportWalls
        {
            get { return importWalls; }
            set
            {
                importWalls = value;
                OnPropertyChanged("ImportWalls");
            }
        }

        private bool importFloors;
        public bool ImportFloors
        {
            get { return importFloors; }
            set
            {
                importFloors = value;
                OnPropertyChanged("ImportFloors");
            }
        }

        private bool importIsolatedFoundations;
        public bool ImportIsolatedFoundations
        {
            get { return importIsolatedFoundations; }
            set
            {
                importIsolatedFoundations = value;
                OnPropertyChanged("ImportIsolatedFoundations");
            }
        }

        private bool importWallFoundations;
        public bool ImportWallFoundations
        {
            get { return importWallFoundations; }
            set
            {
                importWallFoundations = value;
                OnPropertyChanged("ImportWallFoundations");
            }
        }

        private bool importSlabFoundations;
        public bool ImportSlabFoundations
        {
            get { return importSlabFoundations; }
            set
            {
                importSlabFoundations = value;
                OnPropertyChanged("ImportSlabFoundations");
            }
        }

        private bool importLoads;
        public bool ImportLoads
        {
            get { return importLoads; }
            set
            {
                importLoads = value;
                OnPropertyChanged("ImportLoads");
            }
        }

        private bool importPointConnections;
        public bool ImportPointConnections
        {
            get { return importPointConnections; }
            set
            {
                importPointConnections = value;
                OnPropertyChanged("ImportPointConnections");
            }
        }

        private bool importSupports;
        public bool ImportSupports
        {
            get { return importSupports; }
            set
            {
                importSupports = value;
                OnPropertyChanged("ImportSupports");
            }
        }

        private bool importLevels;
        public bool ImportLevels
        {
            get { return importLevels; }
            set
            {
                importLevels = value;
                OnPropertyChanged("ImportLevels");
            }
        }

        private bool importGrids;
        public bool ImportGrids
        {
            get { return importGrids; }
            set
            {
                importGrids = value;
                OnPropertyChanged("ImportGrids");
            }
        }

        private bool importPanels;
        public bool ImportPanels
        {
            get { return importPanels; }
            set
            {
                importPanels = value;
                OnPropertyChanged("ImportPanels");
            }
        }

        /// <summary>
        /// ImportAll does not set this flag, so selecting every kind keeps the current update
        /// choice.
        /// </summary>
        private bool update;
        public bool Update
        {
            get { return update; }
            set
            {
                update = value;
                OnPropertyChanged("Update");
            }
        }

        #endregion // Properties
        #region Constructors

        /// <summary>
        /// Assigning through the properties raises PropertyChanged, but nothing can have subscribed
        /// while the constructor runs, so in effect this only sets the fields. False is already
        /// their default, so the explicit assignments state the starting state rather than change
        /// it.
        /// </summary>
        public SettingsVM()
        {
            //General settings
            ImportBeams = false;
            ImportColumns = false;
            ImportBraces = false;
            ImportWalls = false;
            ImportFloors = false;
            ImportIsolatedFoundations = false;
            ImportWallFoundations = false;
            ImportSlabFoundations = false;
            ImportLoads = false;
            ImportPointConnections = false;
            ImportSupports = false;
            ImportLevels = false;
            ImportGrids = false;
            ImportPanels = false;

            //Export updated or all elements?
            Update = false;
        }

        #endregion // Constructors

        /// <summary>
        /// Sets the fourteen kind switches to true one at a time, so a subscriber receives fourteen
        /// separate notifications rather than one.
        /// </summary>
        public void ImportAll()
        {
            //General settings
            ImportBeams = true;
            ImportColumns = true;
            ImportBraces = true;
            ImportWalls = true;
            ImportFloors = true;
            ImportIsolatedFoundations = true;
            ImportWallFoundations = true;
            ImportSlabFoundations = true;
            ImportLoads = true;
            ImportPointConnections = true;
            ImportSupports = true;
            ImportLevels = true;
            ImportGrids = true;
            ImportPanels = true;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised after a field changes and carries the property name; data binding listens to it
        /// through INotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed by another thread between the
        /// null check and the call cannot cause a NullReferenceException. Because the method is
        /// virtual, a subclass can override it to see every change.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion // INotifyPropertyChanged Members
    }
}
