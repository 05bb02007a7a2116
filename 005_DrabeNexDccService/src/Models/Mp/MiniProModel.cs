/*
 * Two plain transfer objects for QR-code login. One carries the scan identifier with the QR image
 * as Base64 text; the other carries the mini program AppID with the user's openid and unionid.
 * Every string defaults to empty rather than null.
 */
namespace DrabeNex.DccService.Models.Mp
{
    public class LoginQRCodeModel
    {
        /// <summary>
        /// 本次扫码唯一标识
        /// </summary>
        public string UserID { get; set; } = string.Empty;

        /// <summary>
        /// 二维码图片的Base64
        /// </summary>
        public string QrCodeImageBase64 { get; set; } = string.Empty;
    }

    public class LoginQRCodeResultModel
    {
        /// <summary>
        /// 小程序的唯一标识AppID
        /// </summary>
        public string AppID { get; set; } = string.Empty;

        /// <summary>
        /// 微信用户openid
        /// </summary>
        public string Openid { get; set; } = string.Empty;

        /// <summary>
        /// 微信用户unionid
        /// </summary>
        public string Unionid { get; set; } = string.Empty;
    }
}
