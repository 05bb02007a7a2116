/*
 * Plays a prerecorded announcement: the text names an MP3 under Data\Voices in the application
 * directory, which ClsMCI plays. If no such file exists, an error result with code 500 is
 * returned.
 */
using DrabeNex.DccApp.Services;
using DrabeNex.DccShare;
using System;

namespace DrabeNex.DccApp.Components.Speecher.Impls
{
    public class TemplateOVSpeech : IOVSpeech
    {
        public AjaxResult Synthesis(string text)
        {
            string filePath = System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "Voices", $"{text}.mp3");

            if (System.IO.File.Exists(filePath))
            {
                new ClsMCI { FileName = filePath }.play();
                return AjaxResult.Success();
            }

            return AjaxResult.Error($"不存在播报文件", 500);
        }
    }
}
