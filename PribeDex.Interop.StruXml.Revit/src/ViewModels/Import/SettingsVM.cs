/*
 * Holds one boolean per import option and raises PropertyChanged with the property's name on every
 * set, so bound views see each change. The constructor sets every flag to false. ImportAll turns
 * on the sixteen element-kind flags but leaves ImportNamesAsParameters and Update as they are.
 */
using System.ComponentModel;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class SettingsVM : INotifyPropertyChanged
    {
        private bool importBeams;
        public bool ImportBeams
        {
            get { return importBeams; }
            // The event is raised on every assignment, even when the new value equals the old one.
            set { importBeams = value; OnPropertyChanged("ImportBeams"); }
        }

        private bool importColumns;
        public bool ImportColumns
        {
            get { return importColumns; }
            set { importColumns = value; OnPropertyChanged("ImportColumns"); }
        }

        private bool importBraces;
        public bool ImportBraces
        {
            get { return importBraces; }
            set { importBraces = value; OnPropertyChanged("ImportBraces"); }
        }

        private bool importWalls;
        public bool ImportWalls
        {
            get { return importWalls; }
            set { importWalls = value; OnPropertyChanged("ImportWalls"); }
        }

        private bool importFloors;
        public bool ImportFloors
        {
            get { return importFloors; }
            set { importFloors = value; OnPropertyChanged("ImportFloors"); }
        }


        private bool importIsolatedFoundations;
        public bool ImportIsolatedFoundations
        {
            get { return importIsolatedFoundations; }
            set { importIsolatedFoundations = value; OnPropertyChanged("ImportIsolatedFoundations"); }
        }

        private bool importWallFoundations;
        public bool ImportWallFoundations
        {
            get { return importWallFoundations; }
            set { importWallFoundations = value; OnPropertyChanged("ImportWallFoundations"); }
        }

        private bool importSlabFoundations;
        public bool ImportSlabFoundations
        {
            get { return importSlabFoundations; }
            set { importSlabFoundations = value; OnPropertyChanged("ImportSlabFoundations"); }
        }

        private bool importLoads;
        public bool ImportLoads
        {
            get { return importLoads; }
            set { importLoads = value; OnPropertyChanged("ImportLoads"); }
        }

        private bool importPointConnections;
        public bool ImportPointConnections
        {
            get { return importPointConnections; }
            set { importPointConnections = value; OnPropertyChanged("ImportPointConnections"); }
        }


        private bool importSupports;
        public bool ImportSupports
        {
            get { return importSupports; }
            set { importSupports = value; OnPropertyChanged("ImportSupports"); }
        }

        private bool importLevels;
        public bool ImportLevels
        {
            get { return importLevels; }
            set { importLevels = value; OnPropertyChanged("ImportLevels"); }
        }

        private bool importGrids;
        public bool ImportGrids
        {
            get { return importGrids; }
            set { importGrids = value; OnPropertyChanged("ImportGrids"); }
        }

        private bool importReferencePlanes;
        public bool ImportReferencePlanes
        {
            get { return importReferencePlanes; }
            set { importReferencePlanes = value; OnPropertyChanged("ImportReferencePlanes"); }
        }

        private bool importPanels;
        public bool ImportPanels
        {
            get { return importPanels; }
            set { importPanels = value; OnPropertyChanged("ImportPanels"); }
        }

        private bool importReinforcements;
        public bool ImportReinforcements
        {
            get { return importReinforcements; }
            set { importReinforcements = value; OnPropertyChanged("ImportReinforcements"); }
        }

        /// <summary>
        /// Not touched by ImportAll, so it keeps whatever the user chose.
        /// </summary>
        private bool importNamesAsParameters;
        public bool ImportNamesAsParameters
        {
            get { return importNamesAsParameters; }
            set
            {
                importNamesAsParameters = value;
                OnPropertyChanged("ImportNamesAsParameters");
            }
        }

        /// <summary>
        /// Also left out of ImportAll, so selecting everything does not switch this mode on.
        /// </summary>
        private bool update;
        public bool Update
        {
            get { return update; }
            set { update = value; OnPropertyChanged("Update"); }
        }

        /// <summary>
        /// The fields already default to false. Going through the setters only raises
        /// PropertyChanged, which does nothing here because no handler can be attached during
        /// construction.
        /// </summary>
        public SettingsVM() 
        {
            this.ImportBeams = false;
            this.ImportColumns = false;
            this.ImportBraces = false;
            this.ImportWalls = false;
            this.ImportFloors = false;
            this.ImportIsolatedFoundations = false;
            this.ImportWallFoundations = false;
            this.ImportSlabFoundations = false;
            this.ImportLoads = false;
            this.ImportPointConnections = false;
            this.ImportSupports = false;
            this.ImportLevels = false;
            this.ImportGrids = false;
            this.ImportReferencePlanes = false;
            this.ImportPanels = false;
            this.ImportReinforcements = false;
            this.ImportNamesAsParameters = false;
            this.Update = false;
        }

        /// <summary>
        /// Raises sixteen separate PropertyChanged notifications, one per flag, in the order
        /// listed.
        /// </summary>
        public void ImportAll()
        {
            this.ImportBeams = true;
            this.ImportColumns = true;
            this.ImportBraces = true;
            this.ImportWalls = true;
            this.ImportFloors = true;
            this.ImportIsolatedFoundations = true;
            this.ImportWallFoundations = true;
            this.ImportSlabFoundations = true;
            this.ImportLoads = true;
            this.ImportPointConnections = true;
            this.ImportSupports = true;
            this.ImportLevels = true;
            this.ImportGrids = true;
            this.ImportReferencePlanes = true;
            this.ImportPanels = true;
            this.ImportReinforcements = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a NullReferenceException.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // The name passed in must match the property name exactly. If a property is
                // renamed, its string must change with it, or bound views will not refresh.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
