/*
 * Base of the view models: it raises PropertyChanged for bound properties, and gives Dispose a
 * virtual hook for a subclass's own cleanup.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BririRo.ViewModels;

public class BaseViewModel : INotifyPropertyChanged, IDisposable
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>Sets the field and tells the bindings, when the value changes.</summary>
    protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;
        field = value;
        OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Dispose only forwards to the hook, so subclasses override OnDisposeInternal rather than
    /// Dispose.
    /// </summary>
    public void Dispose() => OnDisposeInternal();

    protected virtual void OnDisposeInternal()
    {
    }
}
