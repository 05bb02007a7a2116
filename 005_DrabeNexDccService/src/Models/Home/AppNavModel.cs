/*
 * Describes one app tile for navigation: its ID, URL address, name, cover and description. Each
 * starts as an empty string rather than null.
 */
namespace DrabeNex.DccService.Models.Home
{
    public class AppNavModel
    {
        public string AppID { get; set; } = string.Empty;
        public string UrlAddress { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Cover { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public AppNavModel()
        {

        }
    }
}
