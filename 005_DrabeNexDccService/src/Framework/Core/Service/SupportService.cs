/*
 * Exposes notice, QR-code and per-user frequent-menu operations as thin wrappers over data-access
 * classes. Every method builds a fresh access object on DBFactory.KernelFactory.Value.Context, so
 * no state carries over between calls and they can come in any order. Updates read, modify and
 * write: the stored entity is loaded by ID, selected fields are copied from the incoming object,
 * RenderEBUI gets both, and the stored entity is saved. Results are wrapped in AnyDTO, with an
 * error result when the record to change is missing.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.Service
{
    public class SupportService : BaseService
    {
        public SupportService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        public Sys_Notice SingleNotice(string id)
        {
            var acc = new NoticeAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.Single(id);
        }

        /// <summary>
        /// The filters and keyword reach NoticeAccess.PageNotices in a different order than this
        /// signature, with pi moved last, so both argument lists must stay aligned when either one
        /// changes.
        /// </summary>
        public List<Sys_Notice> PageNoticeList(PageInfo pi, int? docType, int? emergency, int? ispublished, int? isarchive, string keyword)
        {
            var acc = new NoticeAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.PageNotices(docType, emergency, ispublished, isarchive, keyword, pi);
        }

        /// <summary>
        /// Inserts the notice exactly as received and reports success; no duplicate check is made
        /// here.
        /// </summary>
        public AnyDTO InsertNotice(Sys_Notice notice)
        {
            var acc = new NoticeAccess(this.DBFactory.KernelFactory.Value.Context);
            acc.Insert(notice);
            return AnyDTO.Success("新增成功");
        }

        /// <summary>
        /// The ids string is handed unchanged to NoticeAccess.Delete, and success is returned once
        /// Delete returns.
        /// </summary>
        public AnyDTO DeleteNotice(string ids)
        {
            var acc = new NoticeAccess(this.DBFactory.KernelFactory.Value.Context);
            acc.Delete(ids);
            return AnyDTO.Success("删除成功");
        }

        public AnyDTO<Sys_Notice> UpdateNotice(Sys_Notice notice)
        {
            var acc = new NoticeAccess(this.DBFactory.KernelFactory.Value.Context);
            // The stored record, not the argument, is what gets saved, so fields not copied below,
            // such as IsPublished and IsArchive, keep their stored values.
            var model = acc.Single(notice.ID);
            if (model != null)
            {
                model.Title = notice.Title;
                model.Description = notice.Description;
                model.DocNumber = notice.DocNumber;
                model.DocType = notice.DocType;
                // ReadedUserIds is replaced with whatever the incoming notice carries, so a caller
                // that omits it overwrites the stored list.
                model.ReadedUserIds = notice.ReadedUserIds;
                model.SecurityLevel = notice.SecurityLevel;
                model.Cover = notice.Cover;
                model.Urgent = notice.Urgent;
                model.Tags = notice.Tags;
                RenderEBUI(model, notice);
                acc.Update(model);
                return AnyDTO<Sys_Notice>.Success("更新成功", model);
            }
            return AnyDTO<Sys_Notice>.Error("记录不存在，或者已被删除", "");
        }

        /// <summary>
        /// status is stored as given with no range check; model is used only by RenderEBUI, so it
        /// can be any EntityBase rather than a notice.
        /// </summary>
        public AnyDTO ChangeNoticePublished(string id, int status, EntityBase model)
        {
            var acc = new NoticeAccess(this.DBFactory.KernelFactory.Value.Context);
            var entity = acc.Single(id);
            if (entity != null)
            {
                entity.IsPublished = status;
                this.RenderEBUI(entity, model);
                acc.Update(entity);
                return AnyDTO.Success("状态更新成功");
            }
            return AnyDTO.Error("记录不存在，或者已被删除");
        }

        /// <summary>
        /// Same load, set, RenderEBUI and update sequence as ChangeNoticePublished, but on
        /// IsArchive; nothing here ties the two flags together.
        /// </summary>
        public AnyDTO ChangeNoticeArchive(string id, int status, EntityBase model)
        {
            var acc = new NoticeAccess(this.DBFactory.KernelFactory.Value.Context);
            var entity = acc.Single(id);
            if (entity != null)
            {
                entity.IsArchive = status;
                this.RenderEBUI(entity, model);
                acc.Update(entity);
                return AnyDTO.Success("状态更新成功");
            }
            return AnyDTO.Error("记录不存在，或者已被删除");
        }


        public QRCode GetQRCodeBySceneId(string sceneId)
        {
            var acc = new QRCodeAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.SingleBySceneId(sceneId);
        }

        /// <summary>
        /// Returns true once Insert returns; nothing here checks whether the scene id is already
        /// stored.
        /// </summary>
        public bool AddQRCode(QRCode qRCode)
        {
            var acc = new QRCodeAccess(this.DBFactory.KernelFactory.Value.Context);
            acc.Insert(qRCode);
            return true;
        }

        /// <summary>
        /// Keeps one entry per UserId and FMId pair: when the pair already exists, an error is
        /// returned and nothing is written.
        /// </summary>
        public AnyDTO AddUserFrequentMenu(Sys_UserFrequentMenu model)
        {
            var acc = new SysUserFrequentMenuAccess(this.DBFactory.KernelFactory.Value.Context);
            var exist = acc.SingleByUserIdAndFMId(model.UserId, model.FMId);
            if (exist == null)
            {
                acc.Insert(model);
                return AnyDTO.Success("新增成功", model);
            }
            return AnyDTO.Error("已存在的");
        }

        /// <summary>
        /// Parameters come as fmId then userId, the reverse of SingleByUserIdAndFMId, so they are
        /// swapped on the call below. Each call adds one to Frequent, for example 4 becomes 5; when
        /// no entry exists nothing is written and success is still returned.
        /// </summary>
        public AnyDTO UpdateUserFrequentFrequent(string fmId, string userId)
        {
            var acc = new SysUserFrequentMenuAccess(this.DBFactory.KernelFactory.Value.Context);
            var exist = acc.SingleByUserIdAndFMId(userId, fmId);
            if (exist != null)
            {
                exist.Frequent += 1;
                acc.Update(exist);
            }
            return AnyDTO.Success("更新成功");
        }

        public AnyDTO DeleteUserFrequentMenu(string ids)
        {
            var acc = new SysUserFrequentMenuAccess(this.DBFactory.KernelFactory.Value.Context);
            acc.Delete(ids);
            return AnyDTO.Success("删除成功");
        }

        public List<Sys_UserFrequentMenu> ListUserFrequentMenuByUserId(string userId)
        {
            var acc = new SysUserFrequentMenuAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.ListByUserId(userId);
        }

        public Sys_UserFrequentMenu SingleUserFrequentMenuByUserIdAndFMId(string userId, string fmid)
        {
            var acc = new SysUserFrequentMenuAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.SingleByUserIdAndFMId(userId, fmid);
        }
    }
}
