/*
 * Models for the app user page. The list model keeps separate result lists for role-user links and
 * for users, alongside the app and role choices, the keyword and the paging. The info model
 * carries an App_UpdateLog record and the app list.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class AppUserIndexModel : ListBaseModel
    {
        public List<VM<App_Role_User>> RoleUserResults { get; set; } = new List<VM<App_Role_User>>();

        public List<VM<App_User>> UserResults { get; set; } = new List<VM<App_User>>();

        public string Keyword { get; set; }
        
        public List<App> AppList { get; set; }

        public List<App_Role> Roles { get; set; } = new List<App_Role>();
        public AppUserIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            this.Keyword = kw;
            pageIndex = (pageIndex == null || pageIndex < 1) ? 1 : pageIndex;
            // Same clamp as the other list pages: for example (null, 80) becomes page 1 with size
            // 20, while (4, 10) is kept.
            pageSize = (pageSize == null || pageSize < 2 || pageSize.Value > 50) ? 20 : pageSize;
            Pager.PageIndex = pageIndex.Value;
            Pager.PageSize = pageSize.Value;
            AppList = new List<App>();
        }
    }

    public class AppUserInfoModel : ListBaseModel
    {
        /// <summary>
        /// Typed as App_UpdateLog and created empty in the constructor below.
        /// </summary>
        public App_UpdateLog Result { get; set; }
        public List<App> AppList { get; set; }

        public AppUserInfoModel()
        {
            Result = new App_UpdateLog();
            AppList = new List<App>();
        }
    }
}
