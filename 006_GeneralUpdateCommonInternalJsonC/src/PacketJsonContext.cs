namespace GeneralUpdate.Common.Internal.JsonContext
{
    using System.Text.Json.Serialization;
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::GeneralUpdate.Common.Shared.Object.Packet))]
    public partial class PacketJsonContext : JsonSerializerContext
    {
    }
}
