using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>Reading the service's JSON replies, shared by the service test classes.</summary>
    public static class ServiceReplies
    {
        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        public static async Task<JsonElement> Read(HttpResponseMessage response)
        {
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.StatusCode == HttpStatusCode.OK, $"{(int)response.StatusCode}: {text}");
            return JsonDocument.Parse(text).RootElement;
        }

        public static async Task<JsonElement> Post(HttpClient client, string path, Dictionary<string, string> form = null) =>
            await Read(await client.PostAsync(path, new FormUrlEncodedContent(form ?? new Dictionary<string, string>())));

        /// <summary>Asserts a success reply and returns its Data.</summary>
        public static JsonElement Ok(JsonElement json)
        {
            Assert.False(json.GetProperty("IsError").GetBoolean(), json.ToString());
            return json.GetProperty("Data");
        }

        /// <summary>POST /OS/{endpoint}?knl=ProjectAdmin&amp;ma=Admin.{ma} with the body as JSON.</summary>
        public static HttpRequestMessage Request(string endpoint, string ma, object body) =>
            new(HttpMethod.Post, $"/OS/{endpoint}?knl=ProjectAdmin&ma=Admin.{ma}")
            {
                Content = new StringContent(JsonSerializer.Serialize(body ?? new { }), Encoding.UTF8, "application/json")
            };

        /// <summary>A kernel module call (see Request); returns the whole reply.</summary>
        public static async Task<JsonElement> Call(HttpClient client, string ma, object body = null, string endpoint = "Query") =>
            await Read(await client.SendAsync(Request(endpoint, ma, body)));

        /// <summary>Asserts a refusal, whose message holds message where one is given.</summary>
        public static void Refused(JsonElement json, string message = null)
        {
            Assert.True(json.GetProperty("IsError").GetBoolean(), json.ToString());
            if (message != null) Assert.Contains(message, json.GetProperty("Message").GetString());
        }

        /// <summary>A page's HTML, decoded, after asserting 200.</summary>
        public static async Task<string> Page(HttpClient client, string path)
        {
            var response = await client.GetAsync(path);
            var text = WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());
            Assert.True(response.StatusCode == HttpStatusCode.OK, $"{(int)response.StatusCode}: {text}");
            return text;
        }
    }
}
