namespace GeneralUpdate.Common.Internal.JsonContext
{
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::GeneralUpdate.Common.Shared.Object.BaseResponseDTO<bool>))]
    public partial class ReportRespJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
