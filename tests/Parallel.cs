// The engine stand-in keeps one world, as the engine does: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
