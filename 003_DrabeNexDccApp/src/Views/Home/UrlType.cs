/*
 * URL page kinds, with All set to 99, plus a show-or-hide callback for them.
 */
namespace DrabeNex.DccApp.Views.Home
{
    public delegate void OnDCCToolStateChange(UrlType urlType, bool show);

    public enum UrlType
    {
        FileList = 0,
        Approve = 1,
        All = 99
    }
}
