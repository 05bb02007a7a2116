/*
 * Two roles: Member (0, the default) and Manager (1).
 */
namespace DrabeNex.DccService.Framework.Authorization
{
    public enum HawkerRole
    {
        Member = 0,
        Manager = 1
    }
}
