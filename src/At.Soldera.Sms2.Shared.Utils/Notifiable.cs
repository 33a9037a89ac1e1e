namespace At.Soldera.Sms2.Shared.Utils
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Base class for objects that tell of their property changes.
    /// </summary>
    [Serializable]
    public abstract class Notifiable : INotifyPropertyChanged
    {
        /// <summary>
        /// Handlers are not serialized with the object, so after deserialization the event starts
        /// empty.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the given property.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps a handler removed on another thread, between the check and the
            // call, from leaving a null call.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
