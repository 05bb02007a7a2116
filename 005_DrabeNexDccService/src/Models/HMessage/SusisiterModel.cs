/*
 * SusisiterModel adds nothing to BaseModel; its constructor is empty.
 */
namespace DrabeNex.DccService.Models.HMessage
{
    public class SusisiterModel : BaseModel
    {
        public SusisiterModel()
        {
        }
    }
}
