/*
 * Win32 imports for audio playback. GetShortPathName converts a path to its short 8.3 form, and
 * mciSendString sends a Media Control Interface command string to winmm and receives its reply
 * text. Both use CharSet.Auto, which maps to the Unicode API variants on current Windows.
 */
using System;
using System.Runtime.InteropServices;

namespace DrabeNex.DccApp.Components.Speecher.Impls
{
    public class APIClass
    {
        /// <summary>
        /// 把任意路径格式转换成短路径格式
        /// </summary>
        /// <param name="lpszLongPath">文件路径或文件夹路径</param>
        /// <param name="shortFile">短文件或者文件夹路径</param>
        /// <param name="cchBuffer">shortFile的Buffer大小</param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(String lpszLongPath, string shortFile, int cchBuffer);


        /// <summary>
        /// 调用WindowsAPI,发送指令给Mci处理
        /// </summary>
        /// <param name="lpstrCommand">command name</param>
        /// <param name="lpstrReturnString">return meassage</param>
        /// <param name="uReturnLength">the length of the return meassage string</param>
        /// <param name="hwndCallback">windows handle</param>
        /// <returns></returns>
         [DllImport("winmm.dll", CharSet = CharSet.Auto)]
         public static extern int mciSendString(string lpstrCommand, string lpstrReturnString, int uReturnLength, int hwndCallback);
    }
}
