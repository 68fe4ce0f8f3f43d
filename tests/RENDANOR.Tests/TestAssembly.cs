using Xunit;

// Many test classes share the configuration folder beside the test assembly (`LTT Config`, where
// GlobalConfig looks) and the static settings of the configuration model, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
