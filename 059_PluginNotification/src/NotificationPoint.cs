namespace Plugin_Notification
{
    #region Framework
    using Valrotia;
    using System;
    using System.Collections.Generic;
    #endregion

    /// <summary>
    /// A data point plus the action bindings watching it; the first added and last removed binding
    /// tell the caller when to start or stop tracking the point.
    /// </summary>
    public class NotificationPoint : Valrotia.DataPoint
    {
        private List<ActionBinding> _RegisteredActions;
        public List<ActionBinding> RegisteredActions
        {
            get { return _RegisteredActions; }
            set
            {
                if (Object.Equals(_RegisteredActions, value))
                {
                    return;
                }

                _RegisteredActions = value;
                OnPropertyChanged(nameof(RegisteredActions));
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public NotificationPoint()
        {
            RegisteredActions = new List<ActionBinding>();
        }

        /// <summary>
        /// Adds a new action to the Registered Actions list.
        /// If this is the first action in the list, it returns true to indicate that this is a new point
        /// </summary>
        /// <param name="actionBinding">ActionBinding to add</param>
        /// <returns>bool indicating whether or not the point is new</returns>
        public bool AddRegisteredAction(ActionBinding actionBinding)
        {
            // Duplicates are ignored and return false, so a repeated add never reports a new
            // point.
            if (!RegisteredActions.Contains(actionBinding))
            {
                RegisteredActions.Add(actionBinding);
                return RegisteredActions.Count == 1;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Removes an action from the Registered Actions list. If this is the last one in the list, returns true to indicate that this is an expired point
        /// </summary>
        /// <param name="actionBinding">ActionBinding to remove</param>
        /// <returns>bool indicating whether or not the point is expired</returns>
        public bool RemoveRegisteredAction(ActionBinding actionBinding)
        {
            // Removing a binding that is not present returns false, so a point is reported expired
            // only once.
            if (RegisteredActions.Contains(actionBinding))
            {
                RegisteredActions.Remove(actionBinding);
                return RegisteredActions.Count == 0;
            }
            else
            {
                return false;
            }
        }
    }
}
