namespace GeneralUpdate.Common.Internal.JsonContext
{
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::GeneralUpdate.Common.Shared.Object.ProcessInfo))]
    public partial class ProcessInfoJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
    }
}
