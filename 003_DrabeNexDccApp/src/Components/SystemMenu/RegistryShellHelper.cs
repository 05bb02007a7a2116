/*
 * Adds and removes Explorer right-click entries under HKEY_CLASSES_ROOT\<extension or
 * Directory>\shell. Each entry is a subkey named after its menu text, and its default value is
 * that text. An entry with children gets SubCommands and shell subkeys, and its children are
 * written into the nested shell key by a recursive call. An entry without children gets a command
 * subkey holding the exec path and parameter. DeleteContextMenu removes one entry with all its
 * subkeys.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccApp.Components.SystemMenu
{
    public class RegistryShellHelper
    {

        // 创建右键二级菜单
        public static void AddContextMenu(List<SystemRightMenu> menus, bool isDirectory=false, RegistryKey shellSet = null)
        {
            foreach (var menu in menus)
            {
                // Only the top-level call resolves the root key: ".dwg" gives HKCR\.dwg\shell\,
                // and isDirectory gives HKCR\Directory\shell\. Recursive calls pass the parent's
                // shell key instead, so the extension matters only at the top level.
                if(shellSet is null)
                {
                    string addPath = isDirectory ? "Directory" : menu.FileExten;
                    shellSet = GetSubKey(Registry.ClassesRoot, $"{addPath}\\shell\\", true);
                }

                // If an entry with this text already exists, the method returns and leaves that
                // entry and the rest of this list untouched.
                bool hasShell = shellSet.GetSubKeyNames().Contains(menu.MenuText);
                if (hasShell)
                {
                    shellSet.Close();
                    return;
                }
                // The menu text is used as the key name, so a backslash in it would create nested
                // keys.
                var cmd = GetSubKey(shellSet, menu.MenuText, true);
                // 动态添加注册表项
                if (cmd.GetValue("", "").ToString()?.Equals(menu.MenuText) != true)
                {
                    cmd.SetValue("", menu.MenuText);  // 正确传递 key 和 value
                }
                if (!string.IsNullOrEmpty(menu.Icon))
                {
                    var icon = GetSubKey(shellSet, menu.Icon, true);
                    if (icon.GetValue("", "").ToString()?.Equals(menu.Icon) != true)
                    {
                        icon.SetValue("", menu.Icon);  // 正确传递 key 和 value
                    }
                }
                if (!string.IsNullOrEmpty(menu.AppliesTo))
                {
                    var appliesTo = GetSubKey(shellSet, menu.AppliesTo, true);
                    if (appliesTo.GetValue("", "").ToString()?.Equals(menu.AppliesTo) != true)
                    {
                        appliesTo.SetValue("", menu.AppliesTo);  // 正确传递 key 和 value
                    }
                }
                //处理子菜单项
                if (menu.ChildMenus.Count > 0)
                {
                    var subCommands = GetSubKey(cmd, "SubCommands", true);
                    if (subCommands.GetValue("", "").ToString()?.Equals("") != null)
                    {
                        subCommands.SetValue("", "");  // 正确传递 key 和 value
                    }
                    var shell = GetSubKey(cmd, "shell", true);
                    if (shell.GetValue("", "").ToString()?.Equals("") != null)
                    {
                        shell.SetValue("", "");  // 正确传递 key 和 value
                    }
                    //递归处理
                    AddContextMenu(menu.ChildMenus, isDirectory, shell);
                    subCommands.Close();
                }
                else if (!string.IsNullOrEmpty(menu.ExecPath))
                {
                    var commands = GetSubKey(cmd, "command", true);
                    string newStr = $"\"{menu.ExecPath} {menu.Parameter}\"";
                    if (commands.GetValue("", "").ToString()?.Equals(newStr) != null)
                    {
                        commands.SetValue("", newStr);  // 正确传递 key 和 value
                    }
                    commands.Close();
                }
                cmd.Close(); // 释放注册表句柄
                shellSet.Close();
            }
        }
        /// <summary>
        /// Deletes the entry and its whole subtree, including nested child menus. A missing entry
        /// is a no-op.
        /// </summary>
        public static void DeleteContextMenu(string fileExten, string menuText, bool isDirectory = false)
        {
            string addPath = isDirectory ? "Directory" : fileExten;
            var shell = GetSubKey(Registry.ClassesRoot, $"{addPath}\\shell\\", true);
            bool hasShell = shell.GetSubKeyNames().Contains(menuText);
            if (!hasShell)
            {
                shell.Close();
                return;
            }
            // 删除注册表项
            shell.DeleteSubKeyTree(menuText);
        }

        /// <summary>
        /// Opens the key writable and creates it only when autoCreate is set. Otherwise a missing
        /// key gives null. The caller owns the returned key and must close it.
        /// </summary>
        private static RegistryKey GetSubKey(RegistryKey curKeySet,string subKey,bool autoCreate=false)
        {
            var key = curKeySet.OpenSubKey(subKey, true);
            if (key == null && autoCreate)
            {
                key = curKeySet.CreateSubKey(subKey);
            }
            return key;
        }
    }

    /// <summary>
    /// One menu node. ExecPath and Parameter are used only when ChildMenus is empty, and FileExten
    /// only at the top level.
    /// </summary>
    public class SystemRightMenu
    {
        public string MenuText { get; set; }="";
        public string FileExten { get; set; } = "";
        public string Icon { get; set; } = "";
        public string ExecPath { get; set; } = "";
        public string AppliesTo { get; set; } = "";
        public string Parameter { get; set; } = "";
        public List<SystemRightMenu> ChildMenus { get; set; } = new();
    }
}
