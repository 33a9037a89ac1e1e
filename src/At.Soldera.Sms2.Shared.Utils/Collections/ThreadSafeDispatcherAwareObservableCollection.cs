namespace At.Soldera.Sms2.Shared.Utils.Collections
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The observable collection that holds the states of a state cache object. Its changes are
    /// raised on the thread that makes them; a UI caller dispatches them itself.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    [Serializable]
    public class ThreadSafeDispatcherAwareObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Removes the items one by one, so that each removal names the item it removes.
        /// </summary>
        protected override void ClearItems()
        {
            // Removing from the last item down means no remaining item shifts. Each removal
            // reports its item and index instead of one reset.
            while (this.Count > 0)
            {
                this.RemoveAt(this.Count - 1);
            }
        }
    }
}
