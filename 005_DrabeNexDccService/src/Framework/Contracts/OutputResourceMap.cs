/*
 * Defines one write filter for DynamicDTO. For a given AppID, Service and Action, only names
 * listed in IncludeProperties are accepted as dynamic members. The list starts empty, so a
 * matching map with no names blocks every dynamic write for that scope.
 */
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Contracts
{
    public class OutputResourceMap
    {
        public OutputResourceMap()
        {
            IncludeProperties = new List<string>();
        }
        public string AppID { get; set; }

        public string Service { get; set; }

        public string Action { get; set; }

        public List<string> IncludeProperties { get; set; }
    }
}
