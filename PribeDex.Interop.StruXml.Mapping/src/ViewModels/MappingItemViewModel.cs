namespace PribeDex.Interop.StruXml.Mapping.ViewModels
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// One mapped item. Id and Name are read from the model's properties of those names, so any
    /// map entry (material, section) can be shown. Two items are equal when their Ids are.
    /// </summary>
    public class MappingItemViewModel : INotifyPropertyChanged
    {
        private bool isInUse;

        public MappingItemViewModel(object model, bool isInUse)
        {
            Model = model;
            this.isInUse = isInUse;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Model { get; }

        public string Id
        {
            get { return Read("Id"); }
        }

        public string Name
        {
            get { return Read("Name"); }
        }

        /// <summary>
        /// Display name; the model's Name is what gets saved.
        /// </summary>
        public string CustomName { get; set; }

        public bool IsInUse
        {
            get { return isInUse; }
            set
            {
                if (isInUse == value) return;
                isInUse = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsInUse)));
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as MappingItemViewModel;
            return other != null && Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id == null ? 0 : Id.GetHashCode();
        }

        private string Read(string property)
        {
            return Model == null ? null : Convert.ToString(TypeDescriptor.GetProperties(Model)[property]?.GetValue(Model));
        }
    }
}
