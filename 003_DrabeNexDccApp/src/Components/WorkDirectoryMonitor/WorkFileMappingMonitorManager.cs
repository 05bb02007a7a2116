/*
 * Keeps the process-wide list of folder mappings in one shared instance. It saves the list as JSON
 * to Data/mapping.dat under the application folder and owns one watcher per mapping. Configurate
 * must run first: it loads the file and creates watchers whose change events trigger a full save.
 * Start then turns on only the watcher for the current host, and Dispose releases them all.
 */
using System.Collections.Generic;
using System.IO;

using DrabeNex.DccCore;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Components.WorkDirectoryMonitor
{
    /// <summary>
    /// 文件仓库路径映射管理工具，文件仓库需要和本地目录对应
    /// </summary> 
    public class WorkFileMappingMonitorManager
    {
        #region 属性

        private string _DCWorkDir = string.Empty;
        /// <summary>
        /// 文件映射管理相关的索引文件目录
        /// </summary>
        string _mappingIndexFile = string.Empty; 
        /// <summary>
        /// 文件仓库物理路径和监控目录的映射，一个主机一个
        /// </summary>
        private List<WorkDirectoryMapping> _mappings = [];
        /// <summary>
        /// 映射关系信息，文件仓库物理路径和监控目录的映射，一个主机一个
        /// </summary>
        public List<WorkDirectoryMapping> Mappings
        {
            get { return this._mappings; }
        }

        /// <summary>
        /// 映射文件映射的目录监听
        /// </summary>
        private List<WorkDirectoryMonitorSlim> _monitors = [];
        #endregion

        /// <summary>
        /// 唯一化管理
        /// </summary>
        public static readonly WorkFileMappingMonitorManager Instance = new();

        #region 函数
        public WorkFileMappingMonitorManager()
        {
            _mappingIndexFile = Path.Combine(AppContext.BaseDirectory, "Data", "mapping.dat");
        }

        /// <summary>
        /// The mapping is saved before any watcher is created, so it is kept even when
        /// autoStartMonitor is false. The new watcher is not started here; that needs Start.
        /// </summary>
        public AjaxResult AddMapping(WorkDirectoryMapping mapping, bool autoStartMonitor = true)
        {
            _mappings.Add(mapping);

            SaveMapping(); // 持久化保存

            if (autoStartMonitor)
            {
                WorkDirectoryMonitorSlim monitor = new(mapping);
                monitor.OnMappingChanged += this.Slim_OnMappingChanged;
                _monitors.Add(monitor);
            }
             
            return AjaxResult.Success();
        }
        /// <summary>
        /// 映射读入到本地运行时中
        /// </summary>
        public void Configurate()
        {
            if (File.Exists(_mappingIndexFile))
            {
                string mappingIndexJson = FileHelper.ReadFile(_mappingIndexFile);
                if (!string.IsNullOrWhiteSpace(mappingIndexJson))
                {
                    // The loaded list replaces the current one, and a null parse gives an empty
                    // list. Each watcher is hooked to Slim_OnMappingChanged, so every recorded
                    // change rewrites the whole file.
                    _mappings = JsonHelper.ToObject<List<WorkDirectoryMapping>>(mappingIndexJson) ?? [];
                    foreach (var item in _mappings)
                    {
                        WorkDirectoryMonitorSlim monitor = new(item);
                        monitor.OnMappingChanged += this.Slim_OnMappingChanged;
                        _monitors.Add(monitor);
                    }
                }
            }
        }
        /// <summary>
        /// 释放文件仓库监控监听对象，监听服务必须要释放掉，以免内存暴增
        /// </summary>
        public void Dispose()
        {
            // Each watcher is stopped and released, which also frees its folder in the shared
            // watched set.
            foreach (var item in _monitors)
            {
                item.Dispose();
            }
            _monitors.Clear();
        }
        /// <summary>
        /// 取得当前务器上的映射记录
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public WorkDirectoryMapping GetMappingByHost(string host)
        {
            // Only entries whose Directory is empty count, so subfolder mappings are never
            // returned. With no match, the result is null.
            return this._mappings.FirstOrDefault(w => w.MimedexOS.Host == host && w.Directory == "");
        }
        /// <summary>
        /// 重置所有映射关系
        /// </summary>
        public void Reset()
        {
            // Only the list and the file are cleared; the watchers keep running.
            _mappings.Clear();
            SaveMapping();
        }
        public void SaveMapping()
        {
            // A write error is logged, not thrown, so callers cannot tell whether the save worked.
            try
            {
                String mappings = JsonHelper.ToJson<List<WorkDirectoryMapping>>(this._mappings);
                FileHelper.ReWriteFile(this._mappingIndexFile, mappings);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "保存映射失败");
            }
        }
        /// <summary>
        /// 简化虚拟实体路径名
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string SimpleName(string path)
        {
            return string.IsNullOrEmpty(_DCWorkDir) ? path : path.Replace(_DCWorkDir, "");
        }
        /// <summary>
        /// 监听当前主机共享目录
        /// </summary>
        public void Start()
        {
            // The host is compared ignoring case. If the current OS is null or no watcher matches,
            // nothing starts.
            this._monitors.FirstOrDefault(w => w.Mapping.MimedexOS.Host.Equals(SELBETROEnviroment.CurrentOS?.Host, StringComparison.OrdinalIgnoreCase))?.Start();
        }

        public void Stop()
        {
            foreach (var item in _monitors)
            {
                item.Stop();
            }
        }

        /// <summary>
        /// Runs on the watcher's event thread for every accepted change and saves all mappings, not
        /// just the one passed in.
        /// </summary>
        private void Slim_OnMappingChanged(WorkDirectoryMapping mapping)
        {
            this.SaveMapping();
        }
        #endregion
    }
}
