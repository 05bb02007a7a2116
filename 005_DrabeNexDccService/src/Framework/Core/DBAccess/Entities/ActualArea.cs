/*
 * Holds one area record as plain virtual auto-properties with no constructor logic, so a new
 * instance has null strings and zero Status and ForbidSync.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

	public class ActualArea : EntityBase
	{
        public ActualArea() { }

		public virtual string AreaCode
		{
			get;
			set;
		}

		public virtual string AreaName
		{
			get;
			set;
		}

		public virtual string ParentID
		{
			get;
			set;
		}

		public virtual int Status
		{
			get;
			set;
		}

        /// <summary>
        /// 禁止数据云同步
        /// </summary>
        public int ForbidSync { get; set; }
    }
