/*
 * Plays a sound file through the Windows Media Control Interface (winmm mciSendString, as declared
 * in APIClass): opens FileName under an alias, plays it and closes the previous clip first. The
 * path is passed in its short (8.3) form where Windows gives one, so spaces need no quoting. Other
 * systems have no winmm: play does nothing there.
 */
using System.Runtime.InteropServices;
using System.Text;
using DrabeNex.DccApp.Components.Speecher.Impls;
using DrabeNex.DccCore.Logs;

namespace DrabeNex.DccApp.Services
{
    public class ClsMCI
    {
        private const string Alias = "DccVoice";

        public string FileName { get; set; } = "";

        public void play()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || string.IsNullOrEmpty(FileName) || !File.Exists(FileName)) return;
            try
            {
                var shortPath = new string(' ', 260);
                var length = APIClass.GetShortPathName(FileName, shortPath, shortPath.Length);
                var path = length > 0 ? shortPath.Substring(0, length).TrimEnd('\0', ' ') : FileName;
                APIClass.mciSendString($"close {Alias}", null, 0, 0);
                APIClass.mciSendString($"open \"{path}\" type mpegvideo alias {Alias}", null, 0, 0);
                APIClass.mciSendString($"play {Alias}", null, 0, 0);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "播放语音失败");
            }
        }

        public void stop()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return;
            APIClass.mciSendString($"close {Alias}", null, 0, 0);
        }
    }
}
