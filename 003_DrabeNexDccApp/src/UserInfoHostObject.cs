/*
 * Wraps a UserInfoForm in an object whose two string-taking methods run their delegates on the
 * form's UI thread through Invoke.
 */
using System;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService;

namespace DrabeNex.DccApp
{
    // WebView2 hands only COM-visible objects to page script (AddHostObjectToScript).
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class UserInfoHostObject
    {
        private readonly UserInfoForm _form;

        public UserInfoHostObject(UserInfoForm form)
        {
            _form = form;
        }

        public void ReceiveData(string data)
        {
            _form.Invoke(new MethodInvoker(() =>
            {
            }));
        }

        public string ProcessData(string data)
        {
            // 处理数据并返回结果
            _form.Invoke(new MethodInvoker(() =>
            {
            }));
            // Example: "abc" returns "处理结果: ABC (长度: 3)", while a null data throws here.
            return $"处理结果: {data.ToUpper()} (长度: {data.Length})";
        }
    }
}
