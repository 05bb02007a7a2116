/*
 * Row shape for exporting project files: six string columns. Each column has an XML element name
 * and an ExportField attribute, which gives a number from 1 to 6 and a Chinese column header:
 * catalogue, name, version, status, creator and last update time. All values are strings, so dates
 * and statuses must be formatted before they are filled in.
 */
using DrabeNex.DccService.Framework.Contracts;
using System.Xml.Serialization;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    [Serializable]
    public class WorkProjectFileExportModel
    {
        [XmlElement("CatName")]
        [ExportField(true, 1, "隶属目录")]
        public string CatName { get; set; }

        [XmlElement("Title")]
        [ExportField(true, 2, "名称")]
        public string Title { get; set; }

        [XmlElement("Version")]
        [ExportField(true, 3, "版本")]
        public string Version { get; set; }

        [XmlElement("Status")]
        [ExportField(true, 4, "状态")]
        public string Status { get; set; }

        [XmlElement("AddName")]
        [ExportField(true, 5, "创建者")]
        public string AddName { get; set; }

        [XmlElement("UpdateTime")]
        [ExportField(true, 6, "最后更新时间")]
        public string UpdateTime { get; set; }
    }
}
