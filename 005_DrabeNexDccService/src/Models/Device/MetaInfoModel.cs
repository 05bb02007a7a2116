/*
 * Meta tag detail model whose Result starts as a new Meta; Parent is the parent meta shown beside
 * the form, null at the top level.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class MetaInfoModel : BaseModel
    {
        public Meta? Parent { get; set; }
        public Meta Result { get; set; }
        public MetaInfoModel()
        {
            this.Result = new Meta();
        }
    }
}
