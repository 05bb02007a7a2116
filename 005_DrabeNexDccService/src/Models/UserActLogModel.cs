/*
 * Holds the module and table names used to query user activity logs; BaseModel.BuildActLogQuery
 * fills it.
 */
namespace DrabeNex.DccService.Models
{
    public class UserActLogModel
    {
       public string Module { get; set; } = string.Empty;
       public string Table { get; set; } = string.Empty;
        public UserActLogModel() {            
        }    
    }
}
