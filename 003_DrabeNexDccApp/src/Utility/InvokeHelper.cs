namespace DrabeNex.DccApp.Utility
{
    public static class InvokeHelper
    {
        /// <summary>
        /// Runs the action on the control's UI thread (waiting for it), inline when already there;
        /// nothing when the control is disposed or has no handle yet off its thread.
        /// </summary>
        public static void SafeInvoke(Control control, Action action)
        {
            if (control == null || control.IsDisposed) return;
            if (control.InvokeRequired)
            {
                if (!control.IsHandleCreated) return;
                try { control.Invoke(action); }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { }
            }
            else
            {
                action();
            }
        }
    }
}
