/*
 * Runs handler actions on the main form's UI thread, and Control.Invoke blocks the calling request
 * thread until the action completes.
 */
using DrabeNex.DccShare;
using System;
using System.Text.Json;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class UIRequestHandler
    {
        private Form _mainForm;
        public UIRequestHandler(Form mainForm)
        {
            _mainForm = mainForm;
        }

        public void ProcessRequest(Action uiAction)
        {
            _mainForm.Invoke(() => uiAction());
        }

    }


}
