/*
 * Base class for INotifyPropertyChanged objects whose subclasses raise change events for one or
 * several property names.
 */
using System.ComponentModel;

namespace GarneBex.BusinessObjects.UserInterface
{
    public abstract class NotifiableObject : INotifyPropertyChanged
    {
        protected void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChangedEvent(params string[] propertyNames)
        {
            // Checks for subscribers once, then raises one event per name, in order. An empty
            // array raises nothing.
            if (PropertyChanged == null) return;
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
