using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Valrotia.Data
{
    using System;

    /// <summary>
    /// Holds records as objects for binding. Indexed loops cast every item to BindableObject, so
    /// any other item type makes Delete and RejectChanges throw InvalidCastException.
    /// </summary>
    public class BindableObjectCollection : ObservableCollection<object>
    {
        /// <summary>
        /// Buffer for records picked for deletion. Delete empties it when it finishes.
        /// </summary>
        private Collection<BindableObject> _deletedBindableObjects;
        internal event EventHandler<EventArgs> AddRecord;

        public BindableObjectCollection()
        {
            this._deletedBindableObjects = new Collection<BindableObject>();
        }

        /// <summary>
        /// This function adds a new BindableObject to the collection
        /// </summary>
        /// <param name="bindableObject">The BindableObject that will be added to the collection</param>
        internal BindableObject Add(BindableObject bindableObject)
        {
            // Subscribes before inserting, so the record can leave the list on its own once it is
            // deleted or rejected.
            bindableObject.DeleteFromCollection += BindableObject_DeleteFromCollection;
            bindableObject.RemoveFromCollection += BindableObject_RemoveFromCollection;
            base.Add(bindableObject);
            // Raises Reset on top of the Add notification from base.Add, so bound views rebuild
            // completely.
            base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            return bindableObject;
        }

        /// <summary>
        /// This function asks the DataHub to Add a new record to the collection it is bound to
        /// </summary>
        public void Add()
        {
            // With no subscriber, asking for a new record does nothing.
            if (this.AddRecord != null)
            {
                // Add a record to the bindable collection
                this.AddRecord(this, new EventArgs());
            }
        }

        /// <summary>
        /// This function will delete all selected records from the collection it is bound to.
        /// </summary>
        public void Delete()
        {
            // First pass only marks and collects the selected records. Removing them inside this
            // indexed loop would shift later items down and skip some of them.
            for (int index = 0; index < this.Count; index++)
            {
                BindableObject bindableObject = (BindableObject) base[index];
                if (bindableObject.GetSelected())
                {
                    bindableObject.SetDeleted();
                    this._deletedBindableObjects.Add(bindableObject);
                }
            }

            // Second pass removes the collected records once the scan is over, so the list no
            // longer changes under the index.
            foreach (BindableObject t in this._deletedBindableObjects)
            {
                base.Remove(t);
            }

            this._deletedBindableObjects.Clear();
        }

        /// <summary>
        /// This function rejects the changes of every record in the collection
        /// </summary>
        public void RejectChanges()
        {
            for (int index = 0; index < this.Count; index++)
            {
                ((BindableObject) base[index]).RejectChanges();
            }
        }
          
        /// <summary>
        /// This function Removes a BinableObject from the collection.
        /// </summary>
        /// <param name="bindableObject"></param>
        internal void Remove(BindableObject bindableObject)
        {
            // Unsubscribes first, so the record's handler no longer points at this collection
            // after it leaves.
            bindableObject.RemoveFromCollection -= BindableObject_RemoveFromCollection;
            base.Remove(bindableObject);
            // Raises Reset so views rebuild, matching Add.
            base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Will be called when this bindable object wants to be removed form the collection
        /// when all changes are submitted and accepted.
        /// </summary>
        private void BindableObject_DeleteFromCollection(object sender, EventArgs e)
        {
            // The sender must be a BindableObject, or the cast throws.
            var bindableObject = (BindableObject) sender;
            this._deletedBindableObjects.Add(bindableObject);
            this.Remove(bindableObject);
        }

        /// <summary>
        /// Will be called when this bindable object wants to be removed from this collection
        /// because it was rejected.
        /// </summary>
        private void BindableObject_RemoveFromCollection(object sender, EventArgs e)
        {
            // Remove this bindableObject from the Primary Observable Collection
            this.Remove((BindableObject) sender);
        }
    }
}
