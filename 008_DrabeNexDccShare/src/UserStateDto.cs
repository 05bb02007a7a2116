/*
 * Stores a module name, a timestamp and string options keyed by name.
 */
using System;
using System.Collections.Generic;

namespace DrabeNex.DccShare;

public class UserStateDto
{
   public string Module { get; set; } = "";

   public DateTime StateTime { get; set; }

   public Dictionary<string, string> Options { get; set; } = new Dictionary<string, string>();
}
