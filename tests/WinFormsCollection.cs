using Xunit;

namespace Tests
{
    /// <summary>Every test that makes forms or uses System.Drawing joins this collection: Mono's drawing code must not run on several threads at once.</summary>
    [CollectionDefinition("WinForms", DisableParallelization = true)]
    public class WinFormsCollection { }
}
