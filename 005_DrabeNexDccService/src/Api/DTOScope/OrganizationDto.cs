/*
 * An organization node linked upward by ParentId and ordered by OrganOrder, built on BaseDto and
 * marked serializable.
 */
using DrabeNex.DccService.Framework.Contracts;
using System.Collections.Generic;

namespace DrabeNex.DccService.Api.DTOScope
{
    [System.Serializable]
    public class OrganizationDto : BaseDto
    {
         

        public virtual string Name { get; set; } = string.Empty;
     
        public virtual string Desc { get; set; } = string.Empty;
     
        public virtual string ParentId { get; set; } = string.Empty;
    
        public virtual int OrganOrder { get; set; }

        public virtual string OrganNO { get; set; } = string.Empty;
 
        /// <summary>
        /// IsLeaf and DataAreaEnable are nullable but start at 0, so a new instance reports 0
        /// rather than null.
        /// </summary>
        public virtual int? IsLeaf { get; set; } = 0;

        public virtual int? DataAreaEnable { get; set; } = 0;

        public virtual List<string> DataAreaCodeList { get; set; }

        public OrganizationDto()
        {
            // DataAreaCodeList is never null on construction.
            DataAreaCodeList = new List<string>();
        }
    }
}
