using Xunit;

// The engine stand-in, the config tables, the texts and the log are process-wide, so the test
// classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
