using Xunit;

// The game's classes keep much in statics and the game-server stand-in listens on a fixed port: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
