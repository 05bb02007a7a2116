/*
 * Signs requests in from the session token: uid and jwt are read the way BaseController.CurOnline
 * reads them (cookies first, else headers) and the jwt is checked by the main kernel's
 * authorization. The session's user types become "UserType" claims, which the RequireAdminRole
 * policy tests. Pages without a valid session are sent to the login page; /OS calls get 401/403.
 */
using System.Security.Claims;
using System.Text.Encodings.Web;
using DrabeNex.DccService.Framework;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

namespace DrabeNex.DccService.Extends
{
    public class SessionAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string SchemeName = "DccSession";
        public const string UserTypeClaim = "UserType";

        public SessionAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
            : base(options, logger, encoder)
        {
        }

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            // The headers are used only when either cookie is missing, and then both values come
            // from the headers; a uid cookie with no jwt cookie is replaced entirely.
            string uid = Request.Cookies["uid"];
            string jwt = Request.Cookies["jwt"];
            if (string.IsNullOrEmpty(jwt) || string.IsNullOrEmpty(uid))
            {
                uid = Request.Headers["uid"];
                jwt = Request.Headers["jwt"];
            }
            if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(jwt))
            {
                // NoResult rather than Fail lets anonymous requests continue, so only endpoints
                // that demand authorization trigger the challenge below.
                return Task.FromResult(AuthenticateResult.NoResult());
            }
            // A missing Authorization on the kernel gives null, which is handled the same way as
            // an unknown or expired token.
            var session = OSRuntime.Run("hmb-main").Authorization?.GetSession(jwt);
            if (session == null)
            {
                return Task.FromResult(AuthenticateResult.Fail("会话无效或已过期"));
            }
            var claims = new List<Claim>
            {
                new Claim(ClaimTypes.NameIdentifier, session.UserId),
                new Claim(ClaimTypes.Name, session.Username ?? "")
            };
            // Each user type becomes its own claim through ToString, and each role becomes a
            // standard role claim, so role checks and the UserType policy both work.
            claims.AddRange(session.UserType.Select(t => new Claim(UserTypeClaim, t.ToString())));
            claims.AddRange(session.Roles.Select(r => new Claim(ClaimTypes.Role, r)));
            var principal = new ClaimsPrincipal(new ClaimsIdentity(claims, SchemeName));
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(principal, SchemeName)));
        }

        protected override Task HandleChallengeAsync(AuthenticationProperties properties)
        {
            // API paths get the base handler's plain 401 status instead of a redirect.
            if (IsApiRequest())
            {
                return base.HandleChallengeAsync(properties);
            }
            // The return url keeps the path and query, escaped; /AI/Index?kw=a becomes
            // url=%2FAI%2FIndex%3Fkw%3Da.
            Response.Redirect("/Home/Login?url=" + Uri.EscapeDataString(Request.Path + Request.QueryString));
            return Task.CompletedTask;
        }

        protected override Task HandleForbiddenAsync(AuthenticationProperties properties)
        {
            if (IsApiRequest())
            {
                return base.HandleForbiddenAsync(properties);
            }
            // Signed-in users who fail the policy are sent to the error page with code 403, except
            // on API paths.
            Response.Redirect("/Home/Error?code=403&message=" + Uri.EscapeDataString("没有访问权限"));
            return Task.CompletedTask;
        }

        /// <summary>
        /// StartsWithSegments matches whole segments: /OS and /OS/x match, but /OSx does not.
        /// </summary>
        private bool IsApiRequest() => Request.Path.StartsWithSegments("/OS") || Request.Path.StartsWithSegments("/Passage");
    }
}
