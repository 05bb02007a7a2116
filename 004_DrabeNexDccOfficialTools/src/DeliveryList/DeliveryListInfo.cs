/*
 * Data types for saved delivery lists. DeliveryListInfo holds one list's project identity, codes,
 * purpose codes, content text, delivery time and attached files, and is what gets written to JSON.
 * DeliveryHistoryInfo wraps one such list.
 */
using DrabeNex.DccCore;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DrabeNex.DccOfficialTools.DeliveryList
{
    public class DeliveryListInfo
    {
        public string ID { get; set; } = "";
        public string Name { get; set; } = "";
        public string ProjectName { get; set; } = "";
        public string ProjectId { get; set; } = "";
        public string ProjectCode { get; set; } = "";
        public string DeliveryListCode { get; set; } = "";
        public string Preparation { get; set; } = "";
        public string Aapprove { get; set; } = "";
        public List<int> Purpose { get; set; } = new List<int>();
        public string Content { get; set; } = "";
        public DateTime? DeliveTime { get; set; }
        public DateTime CreateTime { get; set; }
        public List<WorkProjectFileServerInfo> Files { get; set; } = new List<WorkProjectFileServerInfo>();

        public DeliveryListInfo()
        {
            // Stamped with local time when constructed; any value later assigned through the
            // setter replaces it.
            CreateTime = DateTime.Now;
        }
    }

    public class DeliveryHistoryInfo
    {
        public DateTime CreateTime { get; set; }
        public DeliveryListInfo Info { get; set; }
        /// <summary>The record's name and number, for the history grid; not stored.</summary>
        [JsonIgnore] public string Name => Info?.Name ?? "";
        [JsonIgnore] public string DeliveryListCode => Info?.DeliveryListCode ?? "";

        /// <summary>
        /// CreateTime is not set here, so it keeps default(DateTime) unless assigned afterwards.
        /// </summary>
        public DeliveryHistoryInfo(DeliveryListInfo info)
        {
            Info = info;
        }
    }
}
