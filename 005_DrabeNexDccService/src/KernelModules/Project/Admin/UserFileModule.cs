/*
 * Exposes the signed-in user's own file catalog and files through four actions: get the catalog,
 * list the files page by page, delete a file and download a file. Each action reads the user
 * identifier from the current session and stops with an error result when it is missing. Otherwise
 * it hands the identifier and the request values to UserFileService and returns that service's
 * result unchanged.
 */
using MongoDB.Driver;
using DrabeNex.DccService.Framework.AI.TemplateBuilder;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Kernel.CSharpCore;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.KernelModules.Project.Core.Service;

namespace DrabeNex.DccService.KernelModules.Project.Admin
{
    [MADescription()]
    public class UserFileModule : BaseKernelModule
    {

        /// <summary>
        /// Passes two fixed strings to the base module constructor; this class adds no state of its
        /// own.
        /// </summary>
        public UserFileModule() : base("简技文控", "rfdcc")
        {

        }



        /// <summary>
        /// 获取我的文件目录
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult GetUserCatalogs()
        {
            // A null Session gives a null userId, so the blank check below covers both a missing
            // session and an empty identifier.
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("当前用户标识获取失败",500);

            }
            return UserFileService.InitUserCatagory(userId);
        }



        /// <summary>
        /// 获取我的文件
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult GetUserFiles(int? pageIndex,int? pageSize, string name) 
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("当前用户标识获取失败", 500);

            }
            // A null name becomes an empty string before the call. The paging values go through
            // still nullable, so any defaults for them come from UserFileService.
            return UserFileService.GetUserFile(pageIndex,pageSize, userId,name ?? string.Empty);
        }


        /// <summary>
        /// 删除我的文件
        /// </summary>
        public AjaxResult DeleteUserFiles(string name,string fileName)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("当前用户标识获取失败", 500);

            }
            // Only name gets a null fallback; fileName is passed exactly as received.
            return UserFileService.DeleteUserFiles(userId, name??"",fileName);
        }



        /// <summary>
        /// 下载我的文件
        /// </summary>
        public AjaxResult DownloadUserFiles(string name, string fileName,bool down)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("当前用户标识获取失败", 500);

            }
            // The down flag goes through untouched; how it changes the download result is up to
            // DownloadUserFiles.
            return UserFileService.DownloadUserFiles(userId, name ?? "", fileName, down);
        }
    }
}
