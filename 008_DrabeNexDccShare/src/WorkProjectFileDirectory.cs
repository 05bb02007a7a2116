/*
 * Tree node for a project folder: its id and route, a folder-level local state, child folders, and
 * files each paired with its own local state.
 */
using System;
using System.Collections.Generic;

namespace DrabeNex.DccShare;

public class WorkProjectFileDirectory
{
   public string ID { get; set; } = "";

   public string ParentID { get; set; } = String.Empty;

   public string ParentRoute { get; set; } = String.Empty;

   public string? Name { get; set; }

   /// <summary>
   /// Folder-level state, kept separate from the per-file states held in Files.
   /// </summary>
   public LocalState LocalState { get; set; }

   ///<summary>
   /// 0.目录无版本
   /// 1.目录有版本（目录文件有多版本）
   /// 2.目录无多版本（文件非常用，不更新多版本）
   ///</summary>
   public int IsVersion { get; set; } = 1;

   /// <summary>
   /// Child nodes, an empty list by default so callers can add without checking for null.
   /// </summary>
   public List<WorkProjectFileDirectory> Directorys { get; set; } = new List<WorkProjectFileDirectory>();

   /// <summary>
   /// 存放最新版本
   /// 目录下存放的文件不存在多版本
   /// </summary>
   public Dictionary<WorkProjectFileServerInfo, LocalState> Files { get; set; } = new Dictionary<WorkProjectFileServerInfo, LocalState>();
}
