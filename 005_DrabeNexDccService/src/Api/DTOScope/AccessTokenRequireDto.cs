/*
 * Holds the fields of an access-token request: signature, integer timestamp, app ID and user ID.
 */
namespace DrabeNex.DccService.Api.DTOScope
{
    public class AccessTokenRequireDto
    {
        public string Signature { get; set; } = "";
        public int Timestamp { get; set; }
        public string AppId { get; set; } = "";
        public string UserId { get; set; } = "";
    }
}
