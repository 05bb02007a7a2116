/*
 * Round-trips update data through the generated GeneralUpdate JSON contexts. A ProcessInfo with
 * one VersionInfo is serialised and read back, and a VersionRespDTO is read from literal JSON.
 */
using System.Collections.Generic;
using System.Text.Json;
using GeneralUpdate.Common.Internal.JsonContext;
using GeneralUpdate.Common.Shared.Object;
using Xunit;

namespace DrabeNex.Dcc.Tests.Updater
{
    public class JsonContextTests
    {
        [Fact]
        public void TheGeneratedContextsRoundTripTheUpdateData()
        {
            var info = new ProcessInfo { AppName = "DrabeNex.DccUpdate.exe", CurrentVersion = "1.0.0", UpdateVersions = new List<VersionInfo> { new VersionInfo { Name = "dcc", Version = "1.1.0" } } };

            // Serialising and deserialising both go through
            // ProcessInfoJsonContext.Default.ProcessInfo, not reflection-based options.
            var json = JsonSerializer.Serialize(info, ProcessInfoJsonContext.Default.ProcessInfo);
            var back = JsonSerializer.Deserialize(json, ProcessInfoJsonContext.Default.ProcessInfo)!;

            Assert.Equal("1.1.0", back.UpdateVersions[0].Version);
            // The Body list must come back from the literal, with the Version of its first entry
            // intact.
            Assert.Equal("1.0.0", JsonSerializer.Deserialize("{\"Code\":200,\"Body\":[{\"Version\":\"1.0.0\"}]}", VersionRespJsonContext.Default.VersionRespDTO)!.Body[0].Version);
        }
    }
}
