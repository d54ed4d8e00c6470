namespace PribeDex.Interop;

/// <summary>
/// Implements the ObservableObject interface that can be used to bind a variable in a view model to a variable in the user interface
/// </summary>
/// <typeparam name="T">The type of the observable object</typeparam>
public class Observed<T> : System.ComponentModel.INotifyPropertyChanged
{
    public Observed()
    {
        NotificationActive = true;
    }

    public Observed(T value) : this()
    {
        this.value = value;
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public bool NotificationActive { get; set; }

    private T value;

    public T Value
    {
        get => value;
        set
        {
            // Uses reference comparison. For value types both sides are boxed separately, so every
            // set counts as a change and raises the event.
            if (!object.ReferenceEquals(this.value, value))
            {
                this.value = value;
                NotifyPropertyChanged("Value");
            }
        }
    }

    public override string ToString()
    {
        if (value != null)
            return value.ToString();
        return string.Empty;
    }

    private void NotifyPropertyChanged(string propertyName)
    {
        // When NotificationActive is false, the value still changes but no event is raised.
        if (!NotificationActive)
            return;
        // Copied to a local so an unsubscribe between the check and the call cannot null the
        // handler.
        var handler = PropertyChanged;
        handler?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
}
