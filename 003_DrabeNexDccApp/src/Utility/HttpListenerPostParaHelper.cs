using System.Collections.Specialized;
using System.Net;
using System.Web;

namespace DrabeNex.DccApp.Utility
{
    /// <summary>
    /// The parameters of a module-server request: the query string, then the body's form fields
    /// (application/x-www-form-urlencoded, or a JSON object whose values are taken as text); a body
    /// field replaces a query value of the same name.
    /// </summary>
    public class HttpListenerPostParaHelper
    {
        private readonly HttpListenerRequest _request;

        public HttpListenerPostParaHelper(HttpListenerRequest request) { _request = request; }

        public NameValueCollection GetFormData()
        {
            var values = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            foreach (string key in _request.QueryString)
            {
                if (key != null) values[key] = _request.QueryString[key];
            }
            if (!_request.HasEntityBody) return values;

            string body;
            using (var reader = new StreamReader(_request.InputStream, _request.ContentEncoding ?? System.Text.Encoding.UTF8))
                body = reader.ReadToEnd();
            if (string.IsNullOrWhiteSpace(body)) return values;

            var contentType = _request.ContentType ?? "";
            if (contentType.IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0 || body.TrimStart().StartsWith("{"))
            {
                try
                {
                    using var document = System.Text.Json.JsonDocument.Parse(body);
                    foreach (var property in document.RootElement.EnumerateObject())
                    {
                        values[property.Name] = property.Value.ValueKind == System.Text.Json.JsonValueKind.String
                            ? property.Value.GetString()
                            : property.Value.GetRawText();
                    }
                    return values;
                }
                catch (System.Text.Json.JsonException)
                {
                    // not JSON after all: read as form fields
                }
            }
            var form = HttpUtility.ParseQueryString(body);
            foreach (string key in form)
            {
                if (key != null) values[key] = form[key];
            }
            return values;
        }
    }
}
