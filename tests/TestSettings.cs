using Xunit;

// The engine stand-in and the game keep global state (the scene, PlayerPrefs, singletons): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
