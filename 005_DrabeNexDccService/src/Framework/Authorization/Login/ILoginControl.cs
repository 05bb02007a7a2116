/*
 * Role-specific login, registration and access controls that an authorization can hold.
 */
namespace DrabeNex.DccService.Framework.Authorization.Login
{
    public interface ILoginControl
    {
    }

    public interface IRegisterControl
    {
    }

    public interface IAccessControl
    {
    }
}
