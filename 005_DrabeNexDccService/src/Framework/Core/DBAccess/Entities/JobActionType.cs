/*
 * How an agent job calls its Url: the HTTP method of the request.
 */
namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities
{
    public enum JobActionType
    {
        Get = 0,
        Post = 1
    }
}
