/*
 * AI data-source page models: the paged list of data-source configurations, and one configuration
 * for the edit page.
 */
using DrabeNex.DccService.Framework.AI.AIProvider.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.AI
{
    public class DBConfigIndexModel : ListBaseModel
    {
        public List<VM<DBConfig>> Results { get; set; } = new List<VM<DBConfig>>();
    }

    public class DBConfigInfoModel : BaseModel
    {
        public DBConfig Result { get; set; } = new DBConfig();
    }
}
