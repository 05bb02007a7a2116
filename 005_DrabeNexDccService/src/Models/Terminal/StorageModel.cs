/*
 * Model for the storage page; it carries only the shared page state it inherits from BaseModel.
 */
using DrabeNex.DccService;
using DrabeNex.DccService.Models;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Terminal
{
    public class StorageModel : BaseModel
    {
        public StorageModel()
        {
            
        }
    }
}
