using System.Data;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Interface defining execution method support for database access invoked by DataHub security managers
    /// </summary>
    public interface ISecurityManagerDatabaseAccessor
    {
        /// <summary>
        /// Returns a bool, not the scalar value, so the comparison is done by the accessor.
        /// </summary>
        bool ExecuteScalarCommandAndCompareResult(IDbCommand command);

        /// <summary>
        /// The overload that takes a string has no way to pass parameters, so values must be
        /// carried inside the command text.
        /// </summary>
        void ExecuteNonQuery(IDbCommand command);
        void ExecuteNonQuery(string commandText);
    }
}
