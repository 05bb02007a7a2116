/*
 * Typed form-cache contract that exposes the held form and shows it either as a modal dialog or as
 * a single reused window, with an optional setup callback.
 */
using System.Windows.Forms;

namespace DrabeNex.DccApp.Components.Cache
{
    public interface IFormCache<TForm> : IFormCache where TForm : Form ,new()
    {
        TForm? Instance { get; }
        DialogResult ShowDialog(IWin32Window? owner = null, Action<TForm>? initAction = null);

        void ShowSingle(IWin32Window? owner = null, Action<TForm>? initAction = null);
        void ShowSingleWithNewFlag(IWin32Window? owner = null, Action<TForm, bool>? initAction = null);
    }
}
