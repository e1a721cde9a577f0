using Xunit;

// The add-in keeps its state in statics (the application, calendars, duration units, options), so
// the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
