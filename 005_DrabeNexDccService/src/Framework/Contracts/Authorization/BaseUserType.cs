/*
 * User types as sessions carry them (Session.UserType): the login type of the account.
 */
namespace DrabeNex.DccService.Framework.Contracts.Authorization
{
    public enum BaseUserType
    {
        User = 0,
        Admin = 1,
        SupperAdmin = 99
    }
}
