/*
 * Terminal home page model that adds a freshly created ActivityInfo to the shared page state.
 */
using DrabeNex.DccService.Framework.Modules;

namespace DrabeNex.DccService.Models.Terminal
{
    public class IndexModel : BaseModel
    {
        public ActivityInfo ActivityInfo { get; set; } = new ActivityInfo();
    }
}
