using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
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
    }
}
