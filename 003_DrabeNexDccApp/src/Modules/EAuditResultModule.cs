/*
 * Handles "eauditresult" (param id or key): hands the page the annotation images the annotation
 * window stored (ImageCache). With id: that image; with key: every image stored under the key. Each
 * image is a PNG as a data: address.
 */
using System.Collections.Specialized;
using System.Drawing.Imaging;
using System.Net;
using DrabeNex.DccApp.Components.Cache;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class EAuditResultModule : BaseModule, IModule
    {
        public EAuditResultModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "eauditresult";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new[] { "id", "key" }, context, args);
            var id = kvs.Get("id");
            var key = kvs.Get("key");
            if (!string.IsNullOrWhiteSpace(id))
            {
                var image = ImageCache.Instance.GetImage(id);
                return image == null ? AjaxResult.Error("批注图片不存在或已过期", 404) : AjaxResult.Success(new { Id = id, Data = ToDataUrl(image) });
            }
            if (!string.IsNullOrWhiteSpace(key))
            {
                var images = ImageCache.Instance.GetKeyIds(key)
                    .Select(i => new { Id = i, Image = ImageCache.Instance.GetImage(i) })
                    .Where(i => i.Image != null)
                    .Select(i => new { i.Id, Data = ToDataUrl(i.Image) })
                    .ToList();
                return AjaxResult.Success(images);
            }
            return AjaxResult.Error("缺少图片ID", 500);
        }

        private static string ToDataUrl(Image image)
        {
            using var stream = new MemoryStream();
            lock (image) image.Save(stream, ImageFormat.Png);
            return "data:image/png;base64," + Convert.ToBase64String(stream.ToArray());
        }
    }
}
