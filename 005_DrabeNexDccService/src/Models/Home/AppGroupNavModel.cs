/*
 * Groups app navigation entries under a name; Apps starts as an empty list, so a group can be
 * shown before any app is added.
 */
namespace DrabeNex.DccService.Models.Home
{
    public class AppGroupNavModel
    {
        public string Name { get; set; } = string.Empty;
        public List<AppNavModel> Apps { get; set; } = new List<AppNavModel>();
        public AppGroupNavModel()
        {
            
        }
    }
}
