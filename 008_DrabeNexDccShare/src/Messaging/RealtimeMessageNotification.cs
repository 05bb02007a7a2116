namespace DrabeNex.DccShare.Messaging;

/// <summary>
/// Data message published when realtime message work state changes.
/// </summary>
public sealed class RealtimeMessageNotification
{
    /// <summary>
    /// Gets the id.
    /// </summary>
    public string Id { get; init; } = string.Empty;

    /// <summary>
    /// Gets the source kernel.
    /// </summary>
    public int SourceKernel { get; init; }

    /// <summary>
    /// Gets the type.
    /// </summary>
    public int Type { get; init; }

    /// <summary>
    /// Gets the level.
    /// </summary>
    public int Level { get; init; }

    /// <summary>
    /// Gets the title.
    /// </summary>
    public string Title { get; init; } = string.Empty;

    /// <summary>
    /// Gets the content.
    /// </summary>
    public string Content { get; init; } = string.Empty;

    /// <summary>
    /// Gets the relation id.
    /// </summary>
    public string? RelationId { get; init; }

    /// <summary>
    /// Gets the created time.
    /// </summary>
    public DateTime CreatedAt { get; init; }
}
