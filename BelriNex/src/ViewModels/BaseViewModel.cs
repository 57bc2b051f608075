using System.ComponentModel;

namespace BelriNex.ViewModels
{
    /// <summary>
    /// Base of all view models: an id and change notification for bindings.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        private string _id;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id
        {
            get => _id;
            set
            {
                if (_id == value) return;

                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
