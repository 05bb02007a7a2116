using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;
using DrabeNex.DccService.Framework.AI.TemplateBuilder;
using System;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目的归档文件
    /// </summary>
    public class WorkProject_File : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 工作项目标识
        /// </summary>
        public string ProjectID { get; set; }

        /// <summary>
        /// 档案目录标识
        /// </summary>
        public virtual string CatID { get; set; }

        /// <summary>
        /// 档案序列码
        /// </summary>
        public virtual string SerialCode { get; set; }

        /// <summary>
        /// 档案标题
        /// </summary>
        public virtual string Title { get; set; }

        /// <summary>
        /// 档案内容大小
        /// </summary>
        public virtual long Length { get; set; }

        /// <summary>
        /// 文件MIME类型
        /// </summary>
        public virtual string MimeType { get; set; }

        /// <summary>
        /// 档案MD5
        /// </summary>
        public virtual string CheckMD5 { get; set; }

        /// <summary>
        /// 档案扩展名
        /// </summary>
        public virtual string Ext { get; set; }

        /// <summary>
        /// 档案存储路径
        /// </summary>
        public virtual string SavePath { get; set; }


        /// <summary>
        /// 授权类型 0=独立授权；1=继承权限
        /// </summary>
        public virtual int AuthType { get; set; }

        /// <summary>
        /// 档案作者
        /// </summary>
        public virtual string Author { get; set; }

        /// <summary>
        /// 档案密钥
        /// </summary>
        public virtual string EncryptKey { get; set; }

        /// <summary>
        /// 文件版本
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// 文件大版本
        /// </summary>
        public int BigVersion { get; set; }

        /// <summary>
        /// 指纹信息
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime LastSignTime { get; set; }

        /// <summary>
        /// 发布状态
        /// </summary>
        public bool IsPublish { get; set; }

        /// <summary>
        /// 发布时间
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime LastPublishTime { get; set; }

        /// <summary>
        /// 查看权限集合
        /// </summary>
        public string ViewPermissions { get; set; } = "";

        /// <summary>
        /// 编辑权限集合
        /// </summary>
        public string EditPermissions { get; set; } = "";

        /// <summary>
        /// 关键词
        /// </summary>
        public virtual string Keywords { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 归档状态
        /// </summary>
        public int PlaceonStatus { get; set; }
        /// <summary>
        /// 初始化状态
        /// </summary>
        public int InitStatus { get; set; }
        /// <summary>
        /// 删除状态
        /// </summary>
        public int IsDelete { get; set; }
        public override bool Valid(out string message)
        {
            message = "";

            if (string.IsNullOrWhiteSpace(Title))
            {
                message = "标题不能为空";
                return false;
            }
            return true;
        }

    }

    /// <summary>
    /// 工作项目的归档文件的变更日志记录
    /// </summary>
    public class WorkProject_FileLog : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 工作项目归档文件标识
        /// </summary>
        public string FileID { get; set; } = string.Empty;

        public string ModuleName { get; set; } = string.Empty;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// 旧值
        /// </summary>
        public string OldValue { get; set; } = string.Empty;

        /// <summary>
        /// 新值
        /// </summary>
        public string NewValue { get; set; } = string.Empty;
    }

    /// <summary>
    /// 工作项目的归档文件的版本信息记录
    /// </summary>
    public class WorkProject_FileVersionLog : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 工作项目归档文件标识
        /// </summary>
        public string FileID { get; set; } = string.Empty;

        /// <summary>
        /// 大版本
        /// </summary>
        public int BigVersion { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// 档案内容大小
        /// </summary>
        public virtual long Length { get; set; }

        /// <summary>
        /// 文件MIME类型
        /// </summary>
        public virtual string MimeType { get; set; }

        /// <summary>
        /// 档案MD5
        /// </summary>
        public virtual string CheckMD5 { get; set; }
    }

    /// <summary>
    /// 工作项目归档文件备份日志
    /// </summary>
    public class WorkProject_FileBackLog:Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 工作项目归档文件标识
        /// </summary>
        public string FileID { get; set; } = string.Empty;

        /// <summary>
        /// 备份类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 原文件路径
        /// </summary>
        public string OriginFilePath { get; set; } = string.Empty;

        /// <summary>
        /// 原文件名称
        /// </summary>
        public string OriginFileName { get; set; } = string.Empty;

        /// <summary>
        /// 原文件拓展名
        /// </summary>
        public string OriginFileExt { get; set; } = string.Empty;

        /// <summary>
        /// 目标文件路径
        /// </summary>
        public string TargetFilePath { get; set; } = string.Empty;

        /// <summary>
        /// 目标文件名称
        /// </summary>
        public string TargetFileName { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; } = string.Empty;
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
    }


}
