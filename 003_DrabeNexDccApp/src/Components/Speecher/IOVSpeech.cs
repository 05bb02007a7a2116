/*
 * Speech synthesis contract that turns text into a result object.
 */
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Components.Speecher
{
    /// <summary>
    /// 语音合成接口
    /// </summary>
    public interface IOVSpeech
    {
        AjaxResult Synthesis(string text);
    }
}
