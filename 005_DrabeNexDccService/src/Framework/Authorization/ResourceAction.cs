/*
 * Resource actions numbered from 1, so a value of 0 names no action.
 */
namespace DrabeNex.DccService.Framework.Authorization
{
    public enum ResourceAction
    {
        Insert = 1,
        Update = 2,
        Delete = 3,
        Audit=4
    }
}
