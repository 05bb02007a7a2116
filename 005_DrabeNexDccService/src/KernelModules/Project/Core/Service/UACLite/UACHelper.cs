/*
 * Collects a catalog or template node and its descendants from a flat list linked by ParentID, and
 * checks comma-separated user-ID lists to decide read and edit rights on files. The file checks
 * give the folder node's Manager full rights. Otherwise they use the file's own lists, falling
 * back to the folder node's lists only when both file lists are blank. An edit entry also grants
 * read.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.Service.UACLite
{
    public static class UACHelper
    {
        /// <summary>
        /// Returns the node with the given id (left out when include is false), then its
        /// descendants depth-first; an unknown id gives an empty list. Example: A with children B
        /// and C, where B has child D, gives A, B, D, C.
        /// </summary>
        public static List<WorkProject_FileCatalog> FindNodeChildren(this List<WorkProject_FileCatalog> nodes, string id, bool include = true)
        {
            var newNodes = new List<WorkProject_FileCatalog>();

            var item = nodes.FirstOrDefault(n => n.ID == id);
            if (item == null)
            {
                return newNodes;
            }

            if (include)
            {
                newNodes.Add(item);
            }

            foreach (var node in nodes.Where(n => n.ParentID == id).ToList())
            {
                // The recursive call keeps the default include, so every descendant is added even
                // when the root node is left out.
                newNodes.AddRange(FindNodeChildren(nodes, node.ID));
            }

            return newNodes;
        }

        /// <summary>
        /// Walks template items the same way as the catalog overload.
        /// </summary>
        public static List<WorkProject_FileCatalogTemplateItem> FindNodeChildren(this List<WorkProject_FileCatalogTemplateItem> nodes, string id, bool include = true)
        {
            var newNodes = new List<WorkProject_FileCatalogTemplateItem>();

            var item = nodes.FirstOrDefault(n => n.ID == id);
            if (item == null)
            {
                return newNodes;
            }

            if (include)
            {
                newNodes.Add(item);
            }

            foreach (var node in nodes.Where(n => n.ParentID == id).ToList())
            {
                newNodes.AddRange(FindNodeChildren(nodes, node.ID));
            }

            return newNodes;
        }

        /// <summary>
        /// Trims each comma-separated entry and compares it exactly with the user ID, so "u1, u2"
        /// contains "u2"; a null list grants nothing.
        /// </summary>
        public static bool HasUser(string permissions, string userId)
        {
            if (permissions == null)
            {
                return false;
            }

            return permissions.Split(',').Any(p => p.Trim() == userId);
        }

        public static bool FileCanAccess(string userId, CatalogNode itemCatalogNode)
        {
            // Checks only the node's edit list; the Manager gets no special rights here.
            return HasUser(itemCatalogNode.EditPermissions, userId);
        }

        public static string FileCanReadUsers(CatalogNode itemCatalogNode)
        {
            return itemCatalogNode.ViewPermissions;
        }

        public static bool FileCanRead(string userId, WorkProject_File item, CatalogNode itemCatalogNode)
        {
            // 工作项目的责任人拥有全部权限
            if (userId == itemCatalogNode.Manager)
            { 
                return true;
            }

            // 文件权限为空的情况下，按照文件所属目录权限控制读取权限
            if (string.IsNullOrWhiteSpace(item.ViewPermissions) && string.IsNullOrWhiteSpace(item.EditPermissions))
            { 
                return HasUser(itemCatalogNode.EditPermissions, userId) || HasUser(itemCatalogNode.ViewPermissions, userId);
            }

            return HasUser(item.EditPermissions, userId) || HasUser(item.ViewPermissions, userId);
        }

        public static bool FileCanAccess(string userId, WorkProject_File item, CatalogNode itemCatalogNode)
        {
            // 工作项目的责任人拥有全部权限
            if (userId == itemCatalogNode.Manager)
            {
                return true;
            }

            // 文件权限为空的情况下，按照文件所属目录权限控制修改权限
            if (string.IsNullOrWhiteSpace(item.ViewPermissions) && string.IsNullOrWhiteSpace(item.EditPermissions))
            {
                return HasUser(itemCatalogNode.EditPermissions, userId);
            }

            return HasUser(item.EditPermissions, userId);
        }

        /// <summary>
        /// When the file has no lists of its own, returns only the folder's view list; otherwise
        /// returns edit entries followed by view entries not already present, so "a,b" and "b,c"
        /// give "a,b,c", compared untrimmed.
        /// </summary>
        public static string FileCanReadUsers(WorkProject_File item, CatalogNode itemCatalogNode)
        {
            // 文件权限为空的情况下，按照文件所属目录权限控制读取权限
            if (string.IsNullOrWhiteSpace(item.ViewPermissions) && string.IsNullOrWhiteSpace(item.EditPermissions))
            {
                return itemCatalogNode.ViewPermissions;
            }

            var list = item.EditPermissions?.Split(',').ToList() ?? new List<string>();
            foreach (var i in item.ViewPermissions?.Split(',').ToList() ?? new List<string>())
            {
                if (!list.Contains(i))
                { 
                    list.Add(i);
                }
            }
            return string.Join(",", list);
        }
    }
}
