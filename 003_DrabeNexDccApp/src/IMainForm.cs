/*
 * Contract that the main window exposes to other code: logging out, driving a progress bar with
 * step values and text, re-rendering the user, showing itself and finding web controls by key.
 */
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp
{
    public interface IMainForm
    {
        void doLogout();
        void ShowProgressBar();
        void HideProgressBar();

        void StepProgressBar(int value, string text);
        void UserStateChanged(AjaxResult result);

        void ShowWindow();

        void RenderCurrentUser();
        OpenFileTaskFrm DownloadTaskFrm { get; }
        System.Windows.Forms.Control[] FindWebControl(string key, bool hasChild = false);
    }
}
