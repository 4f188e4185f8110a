namespace Valrotia.DataHub.Security.Literals.Reporting {
    /// <summary>
    /// The values are lowercase schema identifiers. Per the summary, Charts files are named
    /// "section.*.xml".
    /// </summary>
    public static class Schemas {
        /// <summary>
        /// A schema describing the content of an XML file describing heirarchical information about a service.
        /// Could be used for creating charts or tables.
        ///
        /// Note that the filename, as stored on disk, is "section.*.xml", where * is some descriptive suffix.
        /// </summary>
        public const string
            Charts = "charts",
            /// <summary>
            /// A schema describing the content of an XML file containing one or more test suites
            /// (as described in the Testing library), each with one or more test cases.
            /// </summary>
            Integrity = "integrity";
    }
}
