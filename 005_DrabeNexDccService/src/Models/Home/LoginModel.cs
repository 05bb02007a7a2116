/*
 * Login page model that overrides GetWebTitle to return an empty string.
 */
namespace DrabeNex.DccService.Models.Home
{
    public class LoginModel : BaseModel
    {
        public override string GetWebTitle()
        {
            return "";
        }

        public LoginModel()
        {
        }
    }
}
