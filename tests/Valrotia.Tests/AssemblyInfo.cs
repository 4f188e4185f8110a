using Xunit;

// The host stand-in and the plugin framework keep their state in statics (the native export
// table, the main thread), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
