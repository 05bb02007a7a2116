using System;
using System.IO;
using Xunit;

// The libraries keep paths and loggers in static state, so their tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrabeNex.Dcc.Tests.Core
{
    /// <summary>A fresh folder under the system temp folder, removed afterwards.</summary>
    public sealed class TestDirectory : IDisposable
    {
        public TestDirectory()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dcc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose()
        {
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
