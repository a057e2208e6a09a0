using Xunit;

// The engine stand-in keeps one world (scenes, frame loop, PlayerPrefs) per process, as Unity does,
// so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
