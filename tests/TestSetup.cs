using Xunit;

// The IoC container is static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
