/*
 * Carries the editable fields of an agent job between callers and the service.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;
namespace DrabeNex.DccService.Framework.Core.Dtos
{
    public class WorkAgentJobInfoDto
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public JobActionType JobActionType { get; set; }

        public string Group { get; set; }

        public string Url { get; set; }

        public string Parameters { get; set; }

        public string Token { get; set; }

        public string Cron { get; set; }

        public int Status { get; set; }

        public WorkAgentJobInfoDto()
        {
            // Each new instance gets a fresh GUID written as 32 hex digits without hyphens, so a
            // token exists even when the caller sets none.
            Token = Guid.NewGuid().ToString("N");
        }
    }
}
