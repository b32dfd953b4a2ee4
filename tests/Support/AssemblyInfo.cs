using Xunit;

// Windows Forms and the shared ApplicationConfig under Mono: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
