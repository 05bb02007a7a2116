/*
 * A role with a name, a description and three string lists: resource IDs, permission sources and
 * data-area codes.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Api.DTOScope
{

    [System.Serializable]
    public class RoleDto : BaseDto
    {
    
        public string Name { get; set; }

     
        public string Desc { get; set; }
       
        public List<string> ResourceIdList { get; set; }

        public List<string> PermissionSources { get; set; }

        public List<string> DataAreaCodes { get; set; }

        public RoleDto()
        {
            // All three lists start empty and are ready to add to, while Name and Desc start null.
            ResourceIdList = new List<string>();
            PermissionSources = new List<string>();
            DataAreaCodes = new List<string>();
        }
    }
}
