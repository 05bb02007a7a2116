/*
 * Talks to an authentication center over HTTP and checks the tokens it signs. The constructor
 * loads an RSA private key and the center's RSA public key from Base64 and fixes the base address
 * for every request. RequestTokenAsync posts an issue request and pulls the tokenId out of the
 * JSON reply. VerifyTokenLocally rebuilds the signed string and checks the signature against the
 * center key without any network call. VerifyTokenRemotelyAsync instead asks the center and treats
 * any success status as valid.
 */
using System;
using System.CodeDom;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace DrabeNex.DccShare;

public class TokenClient
{
    // 存储我们自己的公钥和私钥（内部使用）
    private readonly RSA _clientRsa;

    // 存储服务器的公钥（我们用来验签，防伪变）
    private readonly RSA _centerRsa;
    private readonly string _clientId;
    private readonly HttpClient _httpClient;

    public TokenClient(string clientId, string clientPrivateKeyBase64, string centerPublicKeyBase64, string centerBaseUrl)
    {
        _clientId = clientId;

        _clientRsa = RSA.Create();
        // ImportRSAPrivateKey expects PKCS#1 DER bytes; bad Base64 throws FormatException and a
        // wrong key format throws CryptographicException, so construction fails at once.
        _clientRsa.ImportRSAPrivateKey(Convert.FromBase64String(clientPrivateKeyBase64), out _);

        _centerRsa = RSA.Create();
        // The center key must likewise be a PKCS#1 RSAPublicKey blob.
        _centerRsa.ImportRSAPublicKey(Convert.FromBase64String(centerPublicKeyBase64), out _);

        // centerBaseUrl must be absolute, and relative paths such as "api/token/issue" resolve
        // against it, so a base without a trailing slash loses its last segment.
        _httpClient = new HttpClient { BaseAddress = new Uri(centerBaseUrl) };
    }


    /// <summary>
    /// 向认证中心发送请求，返回签发的 Token ID
    /// </summary>
    public async Task<string> RequestTokenAsync(string targetClientId, string payload)
    {
        // 1. 组装请求数据
        var requestData = new
        {
            IssuerClientId = _clientId,
            SubjectClientId = targetClientId,
            Payload = payload
        };

        // 2. 发送 POST 请求到认证中心的 TokenController
        HttpResponseMessage response = await _httpClient.PostAsJsonAsync("api/token/issue", requestData);
        // A non-2xx status throws HttpRequestException before the body is read.
        response.EnsureSuccessStatusCode();

        var tokenResult = await response.Content.ReadFromJsonAsync<JsonElement>();
        // Yields an empty string when the body is not a JSON object, lacks a "tokenId" property
        // (the match is case-sensitive) or holds null; a non-string value makes GetString throw.
        string returnedTokenId = tokenResult.ValueKind == JsonValueKind.Object && tokenResult.TryGetProperty("tokenId", out var tokenIdElement)
            ? tokenIdElement.GetString() ?? ""
            : "";

        return returnedTokenId;
    }


    /// <summary>
    /// 使用配置好的中心公钥在本地验证收到的令牌或数据是否受到篡改
    /// </summary>
    public bool VerifyTokenLocally(
        string tokenId,
        string issuer,
        string subject,
        string payload,
        string signatureBase64,
        DateTime issuedAt)
    {
        // 1. 核心：无论你收到什么元素，都强制按认证中心的【统一格式】拼接出要求验签的原始字符串
        // 格式必须跟发行时保持字节级别的绝对一致 ($"{TokenId}|{Issuer}|{Subject}|{IssuedAt:O}|{Payload}")
        string originalRawData = $"{tokenId}|{issuer}|{subject}|{issuedAt:O}|{payload}";
        // The "O" format writes round-trip ISO 8601, so the DateTime Kind changes the text: a Utc
        // value ends in Z, an Unspecified one has no offset. Any difference from the issuer's
        // bytes fails verification.
        byte[] dataBytes = Encoding.UTF8.GetBytes(originalRawData);
        // Invalid Base64 throws FormatException instead of returning false.
        byte[] signatureBytes = Convert.FromBase64String(signatureBase64);

        // 2. 使用内置的 _centerRsa（构造时导入的认证中心公钥）进行验证
        // 只要是黑客改过任何一个字符，或者不是我们的私钥签的，这里立刻返回 false
        bool isGenuine = _centerRsa.VerifyData(
            dataBytes,
            signatureBytes,
            HashAlgorithmName.SHA256,
            RSASignaturePadding.Pkcs1
        );

        return isGenuine;
    }


    /// <summary>
    /// 强联调：直接把自己刚才收到的 tokenId 发给认证中心，问问它数据库里有没有这张票
    /// </summary>
    public async Task<bool> VerifyTokenRemotelyAsync(string tokenId, string expectedIssuer, string expectedSubject)
    {
        // 发送 GET 请求：api/token/verify?tokenId={tokenId}&issuer={expectedIssuer}&subject={expectedSubject}
        HttpResponseMessage response = await _httpClient.GetAsync(
            $"api/token/verify?tokenId={Uri.EscapeDataString(tokenId ?? "")}&issuer={Uri.EscapeDataString(expectedIssuer ?? "")}&subject={Uri.EscapeDataString(expectedSubject ?? "")}");

        // 如果后端 Controller 会话验证通过返回 Ok，就是真的；如果假冒返回 BadRequest/NotFound，就是假的！
        return response.IsSuccessStatusCode;
    }
}
