/*
 * Holds string constants that name two dialog actions, agree and back.
 */
namespace DrabeNex.DccApp.Views.Home
{
    public class FunctionAction
    {
        public const string AgreeDialog = "agreeDialog";
        public const string BackDialog = "backDialog";
    }
}
