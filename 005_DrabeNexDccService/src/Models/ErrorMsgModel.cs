/*
 * Model for the message panel shown to users: a code, title and message, plus optional links that
 * ShowLinkers switches on. Urls starts as an empty dictionary.
 */
using System.Collections.Generic;

namespace DrabeNex.DccService.Models
{
    /// <summary>
    /// 现实系统给用户提示面板
    /// </summary>
    public class ErrorMsgModel : BaseModel
    {
        public int Code { get; set; }
        public string Message { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public Dictionary<string, string> Urls { get; set; }
        public bool ShowLinkers { get; set; }

        public ErrorMsgModel() {
            Urls = new Dictionary<string, string>();
        }
    }
}
