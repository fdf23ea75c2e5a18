using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace pccleaner.ViewModels
{
    /// <summary>
    /// Base of every view model that is saved with the state; the subscribers are not saved.
    /// </summary>
    [Serializable]
    public class SerializableBaseViewModel : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            InvokePropertyChanged(propertyName);
        }

        public void InvokePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
