using Xunit;

// The Unity stand-in keeps one scene, one PlayerPrefs and one frame loop per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
