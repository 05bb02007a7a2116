/*
 * Home page model holding notices, each wrapped in VM, in a list that the constructor starts
 * empty.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.Home
{
    public class IndexModel : BaseModel
    {
        public List<VM<Sys_Notice>> Results { get; set; }
        public IndexModel()
        {
            this.Results = new List<VM<Sys_Notice>>();
        }
    }
}
