/*
 * Base class for bindable objects whose setters call SetProperty, which stores a changed value and
 * raises PropertyChanged under the caller's property name.
 */
using System;
using System.Runtime.CompilerServices;

namespace Evrolor.Common.Core
{
    using System.ComponentModel;

    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propName = null)
        {
            var ev = this.PropertyChanged;
            if (ev != null)
                ev(this, new PropertyChangedEventArgs(propName));
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // When the values match, including both null, nothing is stored or raised and false is
            // returned.
            if (Object.Equals(storage, value))
                return false;

            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }
    }
}
