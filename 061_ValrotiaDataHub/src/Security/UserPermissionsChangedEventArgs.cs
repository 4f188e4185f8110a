/*
 * Event data carrying the name of the user whose permissions changed.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public class UserPermissionsChangedEventArgs : EventArgs
    {
        #region Instance Fields

        public String UserName;

        #endregion // Instance Fields

        #region Constructors and Destructor

        /// <summary>
        /// This is the only constructor and it is private, so only code inside this class can
        /// create instances.
        /// </summary>
        private UserPermissionsChangedEventArgs(String userName)
            : base()
        {
            UserName = userName;
        }

        #endregion // Constructors and Destructor
    }
}
