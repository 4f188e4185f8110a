using System;

using Valrotia;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Writes to the persistent stores.
    /// </summary>
    public abstract class DataUpdater : DataOperator
    {
        /// <summary>
        /// Updates the login information for the specified user.
        /// </summary>
        /// <param name="userName"></param>
        public abstract void UpdateUserLoginInformation(String userName);

        /// <summary>
        /// Either updates the row corrsesponding to the given user's password with the value provided,
        /// or creates a new password record for that user.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="evidence"></param>
        /// <returns System.Boolean></returns>
        internal abstract Boolean UpsertUserPassword(String userName, String evidence);

        /// <summary>
        /// Updates a session and inserts a session activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="activity"></param>
        /// <param name="activityNamespace"></param>
        /// <param name="activityType"></param>
        /// <param name="activitySeverity"></param>
        /// <param name="activityResult"></param>
        public void UpdateSessionAndInsertSessionActivity(
            DataHubSession session,
            String activity, 
            String activityNamespace, 
            String activityType, 
            String activitySeverity, 
            String activityResult)
        {
        }

        /// <summary>
        /// Updates a session and inserts a session activity.
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="lastSecurityTokenCheckTimestamp"></param>
        /// <param name="lastSecurityTokenValidTimestamp"></param>
        /// <param name="lastTransactionId"></param>
        /// <param name="lastTransactionTimestamp"></param>
        /// <param name="activity"></param>
        /// <param name="activityNamespace"></param>
        /// <param name="activityType"></param>
        /// <param name="activitySeverity"></param>
        /// <param name="activityResult"></param>
        public void UpdateSessionAndInsertSessionActivity(
            Guid sessionId,
            DateTime lastSecurityTokenCheckTimestamp,
            DateTime lastSecurityTokenValidTimestamp,
            Int64 lastTransactionId,
            DateTime lastTransactionTimestamp,
            String activity, 
            String activityNamespace, 
            String activityType, 
            String activitySeverity, 
            String activityResult)
        {
        }

        #region Singleton Support
        /// <summary>
        /// Protected, so that only the concrete store classes can create an updater.
        /// </summary>
        protected DataUpdater()
        {
        }
        #endregion
    }
}
