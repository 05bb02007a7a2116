/*
 * Reads and saves the single site-wide settings record. SaveApp upserts: when SingleInfo finds a
 * stored record, each listed field is copied onto it from the incoming object and it is updated;
 * otherwise the incoming object is inserted whole. Each method opens its own access object, so the
 * record is reloaded on every call.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.Service
{
    public class SysInfoService : BaseService
    {
        public SysInfoService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        public Sys_Info SingleInfo()
        {
            var acc = new SysInfoAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.SingleInfo();
        }

        /// <summary>
        /// Fields are copied one by one, so a new Sys_Info property is not saved on update until a
        /// line is added here, although the insert path already keeps it.
        /// </summary>
        public void SaveApp(Sys_Info site)
        {
            var acc = new SysInfoAccess(this.DBFactory.KernelFactory.Value.Context);
            var old = acc.SingleInfo();
            if (old != null)
            {
                old.CloseUrl = site.CloseUrl;
                old.Copyright = site.Copyright;
                old.Icp = site.Icp;
                old.Logo = site.Logo;
                old.Name = site.Name;
                old.OfficeTel = site.OfficeTel;
                old.Status = site.Status;
                old.Sologan = site.Sologan;
                old.Company = site.Company;
                old.LayerType = site.LayerType;
                old.Domain = site.Domain;
                old.LoginBgImgs = site.LoginBgImgs;
                old.AutoOpenPages = site.AutoOpenPages;
                old.LoginPage = site.LoginPage;
                old.HomePage = site.HomePage;
                old.AgentJobUrlPrefix = site.AgentJobUrlPrefix;
                old.ImageCDN = site.ImageCDN;
                old.BaiduMapAK = site.BaiduMapAK;
                old.TencentMapAK = site.TencentMapAK;
                old.IndustrySolution = site.IndustrySolution;
                old.VirtualCurrencyName = site.VirtualCurrencyName;
                old.DataAreaBusinessName = site.DataAreaBusinessName;
                old.RegeditAdminUserEnabled = site.RegeditAdminUserEnabled;
                old.RegeditAdminUserRoleId = site.RegeditAdminUserRoleId;
                old.AdminUsernameRule = site.AdminUsernameRule;
                old.AdminUsernameRuleTips = site.AdminUsernameRuleTips;
                old.AdminUserPwdTimeout = site.AdminUserPwdTimeout;
                old.AdminValidCodeModeSeqencing = site.AdminValidCodeModeSeqencing;
                old.DataAreaEnabled = site.DataAreaEnabled;
                old.WorkManagementEnabled = site.WorkManagementEnabled;
                old.WorkManagementToken = site.WorkManagementToken;
                // SMS, IO, Email and Wechat are assigned whole, unlike SysAuth, which is merged
                // field by field below.
                old.SMS = site.SMS;
                old.IO = site.IO;
                old.Email = site.Email;
                old.Wechat = site.Wechat;
                // Creating an empty SysAuth first means the stored record always has a SysAuth
                // object after an update, even when neither side had one.
                if (old.SysAuth == null)
                {
                    old.SysAuth = new SysAuthInfo();
                }
                // A null incoming SysAuth leaves the stored code, token, keys, invite code and
                // domain unchanged, so other settings can be saved without resending them.
                if (site.SysAuth != null)
                {
                    old.SysAuth.Code = site.SysAuth.Code;
                    old.SysAuth.Token = site.SysAuth.Token;
                    old.SysAuth.PrivateKey = site.SysAuth.PrivateKey;
                    old.SysAuth.PublicKey = site.SysAuth.PublicKey;
                    old.SysAuth.InviteCode = site.SysAuth.InviteCode;
                    old.SysAuth.Domain = site.SysAuth.Domain;
                }
                RenderEBUI(old, site);
                acc.Update(old);
                // Returning here means the incoming object is inserted only when SingleInfo found
                // no stored record.
                return;
            }
            acc.Insert(site);
        }
    }
}
