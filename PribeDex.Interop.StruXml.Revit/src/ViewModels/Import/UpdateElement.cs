using Autodesk.Revit.DB;
using System;
using System.ComponentModel;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class UpdateElement : INotifyPropertyChanged
    {
        /// <summary>
        /// Several of these labels differ only by trailing spaces. That keeps them unequal in
        /// comparisons while they look alike on screen, so they must never be trimmed.
        /// </summary>
        public static readonly string Existed = "Original";
        public static readonly string NotExisted = "-";
        public static readonly string UnchangedExisted = "Original ";
        public static readonly string UnchangedNotExisted = "- ";
        public static readonly string Modified = "Modified";
        public static readonly string Created = "New";
        public static readonly string Removed = "-  ";

        // Constructor

        public UpdateElement()
        {
            this.typeFDOld = "";
            this.nameFDOld = "";
            this.categoryFDOld = "";
            this.typeFDNew = "";
            this.nameFDNew = "";
            this.categoryFDNew = "";
            this.guid = "";
            this.typeROld = "";
            this.nameROld = "";
            this.categoryROld = "";
            this.typeRNew = "";
            this.nameRNew = "";
            this.categoryRNew = "";
            this.id = "";
            // Defaults mean the base does not exist and neither side has changed; CheckSelf reads
            // them as such.
            this.eventOld = NotExisted;
            this.eventLocal = UnchangedNotExisted;
            this.eventImport = UnchangedNotExisted;
            this.orderRank = 0;
            this.conflict = false;
            this.changed = false;
            this.active = true;
            // Returns the first non-empty argument, else "-". For example ("", "x") gives "x" and
            // ("", "") gives "-".
            this._convert = (s1, s2) => (s1 != "") ? s1 : ((s2 != "") ? s2 : "-");
        }

        private UpdateElementVersion versionOld;

        private UpdateElementVersion versionLocal;

        private UpdateElementVersion versionImport;

        private UpdateVersionSelection selectedVersion;

        // OLD

        private string typeFDOld;
        private string nameFDOld;
        private string categoryFDOld;

        // NEW

        private string typeFDNew;
        private string nameFDNew;
        private string categoryFDNew;

        // GUID

        private string guid;

        // OLD

        private string typeROld;
        private string nameROld;
        private string categoryROld;

        // NEW

        private string typeRNew;
        private string nameRNew;
        private string categoryRNew;

        private string id;

        // OLD
        private string eventOld;
        private string eventLocal;
        private string eventImport;

        private int orderRank;

        private bool conflict;
        private bool changed;
        private bool active;
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Compares only the handler's Method, so the same method bound to a different instance
        /// still counts as registered.
        /// </summary>
        public bool IsEventHandlerRegistered(Delegate prospectiveHandler)
        {
            if (this.PropertyChanged != null)
            {
                foreach (Delegate existingHandler in this.PropertyChanged.GetInvocationList())
                {
                    if (existingHandler.Method == prospectiveHandler.Method)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Methods

        private void CheckElementIsRestorable()
        {
            if (selectedVersion == UpdateVersionSelection.Old && VersionOld != null && VersionOld.ItemStruXml == null)
            {
                if (VersionLocal == null || VersionLocal.UpdateEvent != UpdateEvent.Original)
                {
                    if (VersionImport == null || VersionImport.UpdateEvent != UpdateEvent.Original)
                    {
                        this.Active = false;
                        return;
                    }
                }
            }

            this.Active = true;
        }

        public UpdateElementVersion VersionOld
        {
            get { return versionOld; }
            set
            {
                // Equals here uses the version type's own equality, or reference equality if it
                // has none.
                if (Equals(value, versionOld)) return;
                versionOld = value;
                this.OnPropertyChanged("VersionOld");
            }
        }

        public UpdateElementVersion VersionLocal
        {
            get { return versionLocal; }
            set 
            {
                if (Equals(value, versionLocal)) return;
                versionLocal = value;
                this.OnPropertyChanged("VersionLocal");
            }
        }
        
        public UpdateElementVersion VersionImport
        {
            get { return versionImport; }
            set 
            {
                if (Equals(value, versionImport)) return;
                versionImport = value;
                this.OnPropertyChanged("VersionImport");
            }
        }

        public UpdateVersionSelection SelectedVersion
        {
            get { return selectedVersion; }
            set 
            {
                if (value == selectedVersion) return;

                selectedVersion = value;
                this.CheckElementIsRestorable();
                this.OnPropertyChanged("SelectedVersion");
            }
        }

        // OLD files
        
        public string TypeFDOld
        {
            get { return typeFDOld; }
            set 
            {
                if (value == typeFDOld) return;
                typeFDOld = value;
                this.OnPropertyChanged("TypeFDOld");
            }
        }

        public string NameFDOld
        {
            get { return nameFDOld; }
            set 
            {
                if (value == nameFDOld) return;
                nameFDOld = value;
                this.OnPropertyChanged("NameFDOld");
            }
        }
        
        public string CategoryFDOld
        {
            get { return categoryFDOld; }
            set 
            {
                if (value == categoryFDOld) return;
                categoryFDOld = value;
                this.OnPropertyChanged("CategoryFDOld");
            }
        }

        /// <summary>
        /// Returns empty unless type, category and name are all set.
        /// </summary>
        public string TextFDOld
        {
            get
            {
                if (this.TypeFDOld == "" || this.CategoryFDOld == "" || this.NameFDOld == "")
                    return "";
                return this.TypeFDOld + ", " + this.CategoryFDOld + ", " + this.NameFDOld;
            }
        }

        // NEW Files

        public string TypeFDNew
        {
            get { return typeFDNew; }
            set 
            {
                if (value == typeFDNew) return;
                typeFDNew = value;
                this.OnPropertyChanged("TypeFDNew");
            }
        }

        public string NameFDNew
        {
            get { return nameFDNew; }
            set 
            {
                if (value == nameFDNew) return;
                nameFDNew = value;
                this.OnPropertyChanged("NameFDNew");
            }
        }
        
        public string CategoryFDNew
        {
            get { return categoryFDNew; }
            set 
            {
                if (value == categoryFDNew) return;
                categoryFDNew = value;
                this.OnPropertyChanged("CategoryFDNew");
            }
        }

        public string TextFDNew
        {
            get
            {
                if (this.TypeFDNew == "" || this.CategoryFDNew == "" || this.NameFDNew == "")
                    return "";
                return this.TypeFDNew + ", " + this.CategoryFDNew + ", " + this.NameFDNew;
            }
        }

        // GUID

        public string Guid
        {
            get { return guid; }
            set 
            {
                if (value == guid) return;
                guid = value; 
                this.OnPropertyChanged("Guid");
            }
        }

        // OLD Revit

        public string TypeROld
        {
            get { return typeROld; }
            set 
            {
                if (value == typeROld) return;
                typeROld = value;
                this.OnPropertyChanged("TypeROld");
            }
        }
        
        public string NameROld
        {
            get { return nameROld; }
            set 
            {
                if (value == nameROld) return;
                nameROld = value;
                this.OnPropertyChanged("NameROld");
            }
        }
        
        public string CategoryROld
        {
            get { return categoryROld; }
            set 
            {
                if (value == categoryROld) return;
                categoryROld = value;
                this.OnPropertyChanged("CategoryROld");
            }
        }

        /// <summary>
        /// Unlike the external-model text, this uses the Id rather than the type, and it is empty
        /// while Id is empty.
        /// </summary>
        public string TextROld
        {
            get
            {
                if (this.CategoryROld == "" || this.NameROld == "" || this.Id == "")
                    return "";
                return this.CategoryROld + ", " + this.NameROld + ", " + this.Id;
            }
        }

        // NEW Revit

        public string TypeRNew
        {
            get { return typeRNew; }
            set 
            {
                if (value == typeRNew) return;
                typeRNew = value;
                this.OnPropertyChanged("TypeRNew");
            }
        }
        
        public string NameRNew
        {
            get { return nameRNew; }
            set 
            {
                if (value == nameRNew) return;
                nameRNew = value;
                this.OnPropertyChanged("NameRNew");
            }
        }
        
        public string CategoryRNew
        {
            get { return categoryRNew; }
            set 
            {
                if (value == categoryRNew) return;
                categoryRNew = value;
                this.OnPropertyChanged("CategoryRNew");
            }
        }

        public string TextRNew
        {
            get
            {
                if (this.CategoryRNew == "" || this.NameRNew == "" || this.Id == "")
                    return "";
                return this.CategoryRNew + ", " + this.NameRNew + ", " + this.Id;
            }
        }

        public string Id
        {
            get { return id; }
            set 
            {
                if (value == id) return;
                id = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Preference order is Revit base, Revit current, external base, then external current; the
        /// first non-empty text wins.
        /// </summary>
        public string TextAny
        {
            get
            {
                string text = this.TextROld;
                if (text == "")
                {
                    text = this.TextRNew;
                    if (text == "")
                    {
                        text = this.TextFDOld;
                        if (text == "")
                        {
                            text = this.TextFDNew;
                        }
                    }
                }
                return text;
            }
        }

        // EVENT

        public string EventOld
        {
            get { return eventOld; }
            set 
            {
                if (eventOld == value) return;
                eventOld = value; 
                this.OnPropertyChanged("EventOld");
            }
        }

        public string EventLocal
        {
            get { return eventLocal; }
            set 
            {
                if (eventLocal == value) return;
                eventLocal = value; 
                this.OnPropertyChanged("EventLocal");
            }
        }

        public string EventImport
        {
            get { return eventImport; }
            set 
            {
                if (eventImport == value) return;
                eventImport = value; 
                this.OnPropertyChanged("EventImport");
            }
        }

        // RANK AND CONFLICT

        public int OrderRank
        {
            get { return orderRank; }
            set 
            {
                if (orderRank == value) return;
                orderRank = value;
                this.OnPropertyChanged("OrderRank");
            }
        }

        public bool Conflict
        {
            get { return conflict; }
            set 
            {
                if (value == conflict) return;
                conflict = value; 
                this.OnPropertyChanged("Conflict");
            }
        }

        public bool Changed
        {
            get { return changed; }
            set 
            {
                if (value == changed) return;
                changed = value; 
                this.OnPropertyChanged("Changed");
            }
        }

        public bool Active
        {
            get { return active; }
            set 
            {
                if (value == active) return;
                active = value; 
                this.OnPropertyChanged("Active");
            }
        }
        private Func<string, string, string> _convert;

        public string OldTime
        {
            get
            {
                // Falls back to the external base text when the Revit base text is empty.
                return "Base Name: " + this._convert((this.TextROld),(this.TextFDOld)) + "\n" +
                       "Last change: " + (this.VersionOld != null ? this.VersionOld.LastChange.ToString() :"-") + "\n";
            }
        }
        
        public string LocalTime
        {
            get
            {
                return "Revit Name: " + this._convert((this.TextRNew), "-") + "\n" +
                  "Last change: " + (this.VersionLocal != null ? this.VersionLocal.LastChange.ToString() : "-") + "\n";
            }
        }

        public string ImportTime
        {
            get
            {
                return "External Name: " + this._convert((this.TextFDNew), "-") + "\n" +
                     "Last change: " + (this.VersionImport != null ? this.VersionImport.LastChange.ToString() : "-") + "\n";
            }
        }

        public string Tooltip
        {
            get
            {
                string s =  "Base Name: " + this._convert((this.TextROld), (this.TextFDOld)) + "\n" +
                            "Last change: " + (this.VersionOld != null ? this.VersionOld.LastChange.ToString() : "-") + "\n" +
                            "--------------------------------------------------\n" +
                            "Revit Name: " + this._convert((this.TextRNew), "-") + "\n" +
                            "Last change: " + (this.VersionLocal != null ? this.VersionLocal.LastChange.ToString() : "-") + "\n" +
                            "--------------------------------------------------\n" +
                            "External Name: " + this._convert((this.TextFDNew), "-") + "\n" +
                            "Last change: " + (this.VersionImport != null ? this.VersionImport.LastChange.ToString() : "-") + "\n" +
                            "--------------------------------------------------\n" + 
                            "Revit ID: " + this._convert((this.Id), "-")  + "\n" +
                            "FEM-Design GUID: " + this._convert((this.Guid), "-") + "\n";
                return s;
            }
        }

        /// <summary>
        /// Classifies local and import against the base by comparing LastChange. Conflict and
        /// Changed are only ever set to true here, so calling this again never clears them.
        /// </summary>
        public void CheckSelf()
        {
            if (VersionOld != null)
            {
                this.EventOld = Existed;
                if (VersionLocal != null && VersionImport != null)
                {
                    // Both sides differ from the base, which is a conflict. If both match the
                    // base, nothing is flagged.
                    if (VersionLocal.LastChange != VersionOld.LastChange && VersionImport.LastChange != VersionOld.LastChange)
                    {
                        this.Conflict = true;
                        this.Changed = true;
                        this.EventLocal = Modified;
                        this.EventImport = Modified;
                    }
                    else if (VersionLocal.LastChange != VersionOld.LastChange && VersionImport.LastChange == VersionOld.LastChange)
                    {
                        this.Changed = true;
                        this.EventLocal = Modified;
                    }
                    else if (VersionLocal.LastChange == VersionOld.LastChange && VersionImport.LastChange != VersionOld.LastChange)
                    {
                        this.Changed = true;
                        this.EventImport = Modified;
                    }
                }
                else if (VersionLocal == null && VersionImport != null)
                {
                    if (VersionImport.LastChange != VersionOld.LastChange)
                    {
                        this.Conflict = true;
                        this.Changed = true;
                        this.EventLocal = Removed;
                        this.EventImport = Modified;
                    }
                    else
                    {
                        this.Changed = true;
                        this.EventLocal = Removed;
                    }
                }
                else if (VersionLocal != null && VersionImport == null)
                {
                    if (VersionLocal.LastChange != VersionOld.LastChange)
                    {
                        this.Conflict = true;
                        this.Changed = true;
                        this.EventLocal = Modified;
                        this.EventImport = Removed;
                    }
                    else
                    {
                        this.Changed = true;
                        this.EventImport = Removed;
                    }
                }
                else
                {
                    // Both sides are missing while the base existed, and this is flagged as a
                    // conflict.
                    this.Conflict = true;
                    this.Changed = true;
                    this.EventLocal = Removed;
                    this.EventImport = Removed;
                }
            }
            else if (VersionLocal != null)
            {
                // Not Existed Local und Old
                this.Changed = true;
                this.EventLocal = Created;
            }
            else if (VersionImport != null)
            {
                // Not Existed Import and Old
                this.Changed = true;
                this.EventImport = Created;
            }

            // Unchanged Status

            if (EventOld == Existed && EventLocal == UnchangedNotExisted)
            {
                this.EventLocal = UnchangedExisted; 
            }
            if (EventOld == Existed && EventImport == UnchangedNotExisted)
            {
                this.EventImport = UnchangedExisted; 
            }

            // Both sides unchanged keeps the base. If only one side changed, that side is
            // selected; otherwise the selection is left to the user.
            if ((EventLocal == UnchangedExisted || EventLocal == UnchangedNotExisted) && (EventImport == UnchangedExisted || EventImport == UnchangedNotExisted))
            {
                this.SelectedVersion = UpdateVersionSelection.Old;
            }
            else if ((EventLocal != UnchangedExisted || EventLocal != UnchangedNotExisted) && (EventImport == UnchangedExisted || EventImport == UnchangedNotExisted))
            {
                this.SelectedVersion = UpdateVersionSelection.Local;
            }
            else if ((EventLocal == UnchangedExisted || EventLocal == UnchangedNotExisted) && (EventImport != UnchangedExisted || EventImport != UnchangedNotExisted))
            {
                this.SelectedVersion = UpdateVersionSelection.Import;
            }
            else if ((EventLocal != UnchangedExisted || EventLocal != UnchangedNotExisted) && (EventImport != UnchangedExisted || EventImport != UnchangedNotExisted))
            {
                this.SelectedVersion = UpdateVersionSelection.None;
            }


        }

        /// <summary>
        /// Reports whether the element exists after the merge for the current selection. None
        /// always yields true, and a selected version that is null yields false.
        /// </summary>
        public bool WillExist()
        {
            switch (this.SelectedVersion)
            {
                case UpdateVersionSelection.Old:
                    if (this.VersionOld == null)
                        return false;
                    else
                    {
                        // A base without a StruXml item does not survive.
                        if (this.VersionOld.ItemStruXml != null)
                            return true;
                    }
                    break;
                case UpdateVersionSelection.Local:
                    if (this.VersionLocal == null)
                        return false;
                    else
                    {
                        // Only Created, Modified and Original survive; any other event falls
                        // through to false.
                        if (this.VersionLocal.UpdateEvent == UpdateEvent.Created)
                            return true;
                        if (this.VersionLocal.UpdateEvent == UpdateEvent.Modified)
                            return true;
                        if (this.VersionLocal.UpdateEvent == UpdateEvent.Original)
                            return true;
                    }
                    break;
                case UpdateVersionSelection.Import:
                    if (this.VersionImport == null)
                        return false;
                    else
                    {
                        if (this.VersionImport.UpdateEvent == UpdateEvent.Created)
                            return true;
                        if (this.VersionImport.UpdateEvent == UpdateEvent.Modified)
                            return true;
                        if (this.VersionImport.UpdateEvent == UpdateEvent.Original)
                            return true;
                    }
                    break;
                case UpdateVersionSelection.None:
                default:
                    return true;
            }
            return false;
        }

    }
}
