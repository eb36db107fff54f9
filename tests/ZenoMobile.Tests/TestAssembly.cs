using Xunit;

// The program has one main-thread loop, one IoC container and one data root: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
