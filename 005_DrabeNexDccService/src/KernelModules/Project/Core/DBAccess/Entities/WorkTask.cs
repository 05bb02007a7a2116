/*
 * Holds one work task record: groups of string identifiers, a message type and version, a string
 * Data payload and view and deel state counters. Each counter is paired with a time and a
 * valid-until time. It also holds a point value and source, action and summary strings. Every
 * DateTime field is stored with Local kind.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    public class WorkTask: Framework.Connector.DBLite.EntityBase
    {
        public string SUId { get; set; }
        public string SDptId { get; set; }
        public string SComId { get; set; }
        public string TUId { get; set; }
        public string TUName { get; set; }
        public string TDptId { get; set; }
        public string TComId { get; set; }
        public int MsgType { get; set; }
        public int Ver { get; set; }
        public string Data { get; set; }
        public int SendState { get; set; }
        /// <summary>
        /// Local kind makes the stored value read back as local time, not UTC.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime SendTime { get; set; }
        public int ViewState { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? ViewTime { get; set; }
        public int DeelState { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DeelTime { get; set; }
        public int ViewDone { get; set; }
        public int DeelDone { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ViewValidTime { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime DeelValidTime { get; set; }
        public string BizSrc { get; set; }
        public string BizAct { get; set; }
        public string BizActDataId { get; set; }
        /// <summary>
        /// WorkTaskRule also has a Point field; this record has no link to a rule.
        /// </summary>
        public double Point { get; set; }
        public int OvertimeReport { get; set; }
        public string Summary { get; set; }
        public string DeelUrl { get; set; }

    }

}
