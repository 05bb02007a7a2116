/*
 * Three-state flag for an item's local state: none, new or edited.
 */
namespace DrabeNex.DccShare;

public enum LocalState
{
    None,
    New,
    Edit
}
