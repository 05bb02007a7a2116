namespace GeneralUpdate.Common.Internal.JsonContext
{
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.Collections.Generic.List<global::GeneralUpdate.Common.FileBasic.FileNode>))]
    public partial class FileNodesJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
