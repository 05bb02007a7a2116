/*
 * The kinds of verification a login can ask for.
 */
namespace DrabeNex.DccService.Framework.Contracts.Authorization
{
    public enum LoginValidatorType
    {
        Image = 0,
        Behavior = 1,
        SMS = 2,
        Email = 3
    }
}
