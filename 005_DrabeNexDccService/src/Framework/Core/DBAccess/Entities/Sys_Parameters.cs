/*
 * A named parameter set with a tag and a string dictionary. The constructor makes the dictionary
 * empty and sets Status to 1, leaving Text and Tag null.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

public class Sys_Parameters : EntityBase
{
    public string Text { get; set; }
    public string Tag { get; set; }
    public int Status { get; set; }
    public Dictionary<string, string> Parameters { get; set; }

    public Sys_Parameters()
    {
        this.Parameters = new Dictionary<string, string>();
        this.Status = 1;
    }
}
