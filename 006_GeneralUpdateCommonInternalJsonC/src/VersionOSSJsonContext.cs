using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GeneralUpdate.Common.Internal.JsonContext;

[JsonSerializable(typeof(List<Shared.Object.VersionOSS>))]
public partial class VersionOSSJsonContext : JsonSerializerContext
{
}
