/*
 * Starts a service host and signs in as the seeded admin, blocking on the sign-in because a
 * constructor cannot await. Tests get the host, the signed-in client and the admin's user id from
 * it. A failed sign-in fails the fixture with the reply text. Dispose releases the client before
 * the host.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>One service for a test class, signed in as the seeded admin.</summary>
    public class AdminService : IDisposable
    {
        public AdminService() : this(null)
        {
        }

        /// <summary>
        /// The environment settings go to the host, so subclasses can start it with their own
        /// configuration.
        /// </summary>
        protected AdminService(IDictionary<string, string> environment)
        {
            Host = new ServiceHost(environment);
            var (client, _, json) = SignInTests.SignIn(Host, "admin", "123456").GetAwaiter().GetResult();
            Xunit.Assert.False(json.GetProperty("IsError").GetBoolean(), json.ToString());
            Admin = client;
            AdminId = json.GetProperty("Data").GetProperty("Session").GetProperty("UserId").GetString();
        }

        public ServiceHost Host { get; }

        public HttpClient Admin { get; }

        public string AdminId { get; }

        public void Dispose()
        {
            Admin.Dispose();
            Host.Dispose();
        }
    }
}
