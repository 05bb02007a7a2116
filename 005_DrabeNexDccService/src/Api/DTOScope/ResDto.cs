/*
 * A menu resource entry holding the parent link, name, group, order, URL, icons, type, title and
 * link target, built on BaseDto.
 */
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Api.DTOScope
{
    public class ResDto : BaseDto
    {
        public string MenuParentId { get; set; } = string.Empty;


        public string MenuName { get; set; } = string.Empty;


      
        public string Group { get; set; } = string.Empty;
 
        public string GroupIcon { get; set; } = string.Empty;

       
        public int MenuOrder { get; set; } 

      
        public string MenuUrl { get; set; } = string.Empty;
 
        public string MenuIcon { get; set; } = string.Empty;

        public string FilterUrl { get; set; } = string.Empty;
    

        public string MenuType { get; set; } = string.Empty;

        public string  MenuTitle { get; set; } = string.Empty;

        public short? IconType { get; set; }

        public string Target { get; set; } = string.Empty;

        public ResDto()
        {
            // Unordered entries fall back to 99. A Target of "_self" opens the link in the same
            // browsing context, as the HTML target attribute does.
            MenuOrder = 99;
            Target = "_self";
        }
    }
}
