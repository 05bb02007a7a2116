namespace GeneralUpdate.Common.Internal.JsonContext
{
    /// <summary>
    /// JSON serialization context for VersionRespDTO and its dependent types.
    /// </summary>
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GeneralUpdate.Common.Shared.Object.VersionRespDTO))]
    public partial class VersionRespJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
