/*
 * Exposed to script for a WebViewApp page. Each method marshals work to the form's UI thread with
 * Invoke, which blocks the script call until that thread has run it. ShowMessage and ProcessData
 * return text built from their input, and ShowMessage adds the local time formatted as hours,
 * minutes and seconds.
 */
using System;
using System.Windows.Forms;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccApp.Views.Home {
    // C# 宿主对象类（JavaScript 调用的对象）
    // WebView2 hands only COM-visible objects to page script (AddHostObjectToScript).
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class WebAppHostObject
    {
        private readonly WebViewApp _form;

        public WebAppHostObject(WebViewApp form)
        {
            this._form = form;
        }

        // 提供给 JavaScript 调用的方法
        public string ShowMessage(string message)
        {
            _form.Invoke(new MethodInvoker(() =>
            {
            }));

            return $"C#已收到消息: {message} (处理时间: {System.DateTime.Now:HH:mm:ss})";
        }

        public void ReceiveData(object data)
        {
            _form.Invoke(new MethodInvoker(() =>
            {
                // The argument is serialized to JSON on the UI thread.
                var msg = JsonHelper.ToJson(data);
            }));
        }

        // 提供给 JavaScript 调用的方法（带返回值）        
        public string ProcessData(string data)
        {
            _form.Invoke(new MethodInvoker(() =>
            {
            }));            

            // For example, "ab" returns "AB" with length 2.
            return $"处理结果: {data.ToUpper()} (长度: {data.Length})";
        }
    }
}
