/*
 * Holds one host's link between the server repository and a local folder, plus the list of changed
 * files found there. GetPhysicalPath builds the folder from the work directory and the host
 * prefix. AddOrUpdateEndpoint keeps at most one change entry per path for the manager to save.
 */
using System.Text.Json;

using DrabeNex.DccCore;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Components.WorkDirectoryMonitor
{
    /// <summary>
    /// 遗留的本地文件和服务器文件直接的映射
    /// </summary>
    public class WorkDirectoryMapping()
    {
        public DateTime Time { get; set; }
        /// <summary>
        /// 虚拟机中的魔盒FTP中的路径
        /// 一般来说，是【DCWorkDir】\【extlib】\【平台类型,如:PDS系统就是dc、ASC就是asc、FAM系统就是fam】\WorkDirectory 在两个系统中都是固定
        /// 另外，根据实际应用场景和需求，魔盒需要把虚拟机中文件仓库中某部分的文件映射宿主机物理路径
        /// </summary>
        public string GetPhysicalPath(bool flag = false)
        {
            // With flag false, the result stops at the host's folder. With flag true, Directory is
            // appended; the monitor uses that form to decide what to watch.
            string path1 = SELBETROEnviroment.GetWorkDir();
            string WorkDirectoryHostPrefix = SELBETROEnviroment.GetWorkDirectoryHostPrefix(this.MimedexOS.Host);
            string path4;
            if (flag) path4 = Directory; else path4 ="";
            return PathHelper.CombinePathName([path1, WorkDirectoryHostPrefix, path4]);
        }

        /// <summary>
        /// Paths match ignoring case, so C:/A.txt and c:/a.txt share one entry. State 3 removes the
        /// entry. State 1 is stored as 1, and any other value is stored as 2, overwriting the old
        /// state. A file created and then changed therefore ends as 2 with the later time.
        /// </summary>
        public void AddOrUpdateEndpoint(string path, int changeState, DateTime changeTime)
        {
            if (string.IsNullOrWhiteSpace(path)) return;

            var endpoint = Endpoints.FirstOrDefault(e =>
                string.Equals(e.Path, path, StringComparison.OrdinalIgnoreCase));

            if (changeState == 3)
            {
                if (endpoint != null)
                    Endpoints.Remove(endpoint);
                return;
            }

            var state = changeState == 1 ? 1 : 2;

            if (endpoint != null)
            {
                endpoint.ChangeState = state;
                endpoint.ChangeTime = changeTime;
            }
            else
            {
                Endpoints.Add(new ChangeEndpoint
                {
                    Path = path,
                    ChangeState = state,
                    ChangeTime = changeTime
                });
            }
        }
        /// <summary>
        /// 当前文件仓库文件过滤器，一般来说，文件仓库中只会保存制定类型的文件
        /// </summary>
        public string Filter { get; set; }=string.Empty;
        /// <summary>
        /// 文件仓库物理路径，相对于【DCWorkDir】来说
        /// </summary>
        public string Directory { get; set; }=string.Empty;
        /// <summary>
        /// 文件仓库比较差异记录，如果是差异一致，则不用记录
        /// </summary>
        public List<ChangeEndpoint> Endpoints { get; set; } = [];
        /// <summary>
        /// 当前映射文件的RufangOS信息，文件映射是在哪个虚拟机中取得。
        /// </summary>
        public OSInfo MimedexOS { get; set; } = new OSInfo();
    }


    public class ChangeEndpoint
    {
        public DateTime ChangeTime { get; set; }
        public string Path { get; set; } = "";
        /// <summary>
        /// 1新建，2修改，3删除
        /// </summary>
        public int ChangeState { get; set; } = 1;
    }
}
