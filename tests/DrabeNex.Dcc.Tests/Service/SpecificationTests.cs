/*
 * Opens a LiteDB file in a temporary folder and stores two users through SysUserAccess over
 * LiteContextAdapter. It then checks a lookup by login name and rules combined from Specification
 * with Or and Not.
 */
using System;
using DrabeNex.Dcc.Tests.Core;
using DrabeNex.DccService.Framework.Connector.DBLite.LiteDB;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using Xunit;

namespace DrabeNex.Dcc.Tests.Service
{
    public class SpecificationTests
    {
        [Fact]
        public void CombinedRulesSelectTheRightRowsOnLiteDb()
        {
            using var dir = new TestDirectory();
            using var db = new LiteDB.LiteDatabase(dir.File("kernel.db"));
            var users = new SysUserAccess(new LiteContextAdapter(db));
            users.Insert(new Sys_User { LoginName = "alice", Email = "alice@example.com", Status = 1, LoginType = 0 });
            users.Insert(new Sys_User { LoginName = "bob", Email = "bob@example.com", Status = 2, LoginType = 0 });

            // With 1 as the second argument, the Status 1 user is found by its email, and the
            // Status 2 user is not found by its login name.
            Assert.Equal("alice", users.SingleByLoginName("alice@example.com", 1)?.LoginName);
            Assert.Null(users.SingleByLoginName("bob", 1));
            // The first rule matches no row, so the Or only matches through its email rule.
            var either = Specification<Sys_User>.Create(u => u.LoginName == "nobody").Or(Specification<Sys_User>.Create(u => u.Email == "bob@example.com"));
            Assert.Equal("bob", users.Single(either)?.LoginName);
            // Not of Status == 1 leaves only the Status 2 user.
            Assert.Equal("bob", users.Single(Specification<Sys_User>.Create(u => u.Status == 1).Not())?.LoginName);
        }
    }
}
