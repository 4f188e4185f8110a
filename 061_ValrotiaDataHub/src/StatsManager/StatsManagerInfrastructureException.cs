/*
 * Signals stats manager infrastructure failures; its three constructors only pass message and
 * inner exception through to Exception.
 */
using System;

namespace Valrotia.DataHub.StatsManager
{
    public class StatsManagerInfrastructureException : Exception
    {
        public StatsManagerInfrastructureException() : base() { }
        public StatsManagerInfrastructureException(string message) : base(message) { }
        public StatsManagerInfrastructureException(string message, Exception innerException) : base(message, innerException) { }
    }
}
