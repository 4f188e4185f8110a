namespace Valrotia.DataHub.Security.Literals.Configuration
{
    /// <summary>
    /// Because these are const, their values are compiled into every assembly that reads them, so a
    /// change only takes effect once those callers are rebuilt too. CloneExpiry counts days while
    /// the other periods count seconds. Each reused lifetime is longer than its not-reused one (900
    /// over 180, 300 over 60), and a recognized identity outlives an unrecognized one in the same
    /// case. The abuse threshold counts connection attempts, not seconds.
    /// </summary>
    public static class DataHubIdentityCache
    {
        /// <summary>
        /// This is the period that, once reached, the Data Hub will require its clones to be re-authenticated.
        /// </summary>
        public const int CloneExpiry = 30; //days

        /// <summary>
        /// This is how frequently LDAP identities (referenced by clones) should be verified
        /// </summary>
        public const int MonitorCheckPeriodInSeconds = 60; //1 minute

        /// <summary>
        /// This is how long an LDAP identity is considered valid if the clone holding it is re-authenticating within CloneReuseCheckPeriodInSeconds
        /// </summary>
        public const int CacheExpiry_RecognizedIdentity_Reused = 900; //15 minutes (900 seconds)

        /// <summary>
        /// This is how long an LDAP identity is considered valid if the clone holding it is NOT re-authenticating within CloneReuseCheckPeriodInSeconds
        /// </summary>
        public const int CacheExpiry_RecognizedIdentity_NotReused = 180; //3 minutes (180 seconds)


        /// <summary>
        /// This is how long an LDAP identity is *NOT* recognized / in the LDAP store is considered valid if the clone holding it is re-authenticating within CloneReuseCheckPeriodInSeconds
        /// </summary>
        public const int CacheExpiry_UnrecognizedIdentity_Reused = 300; //5 minutes (300 seconds)

        /// <summary>
        /// This is how long an LDAP identity is *NOT* recognized / in the LDAP store is considered valid if the clone holding it is NOT re-authenticating within CloneReuseCheckPeriodInSeconds
        /// </summary>
        public const int CacheExpiry_UnrecognizedIdentity_NotReused = 60; // 1 minute (60 seconds)


        /// <summary>
        /// This is the number of times that re-authentications are tolerated if an LDAP identity is rejected.
        /// The theory being that an LDAP identity might not be recognized for a while eg. if the Data Hub is restarting
        /// but shouldn't remain unrecognized for more than a few connection attempts.
        /// 
        /// If an LDAP identity of a clone remains unrecognized for this number of connection attempts (during the validity
        /// period of this clone), this indicates the LDAP identity is being abused (because an LDAP identity shouldn't be
        /// unrecognized for this long) - this will lead to the clone being shutdown to respond to and discourage such abuse
        /// </summary>
        public const int ThresholdBeforeUnrecognizedIdentityCloneCountIsConsideredAnomalous = 10;
    }
}
