/*
 * Enumerates browser choices, with Default as the zero value.
 */
namespace DrabeNex.DccCore.Utility;

public enum BrowserType
{
    Default,

    IE,

    Google,

    Firefox,

    Edge,

    Chrome360
    
}
