/*
 * Stores and reads notification data through one data-access object per call, each built over the
 * kernel database context. The service itself holds no state between calls. Messages, message
 * logs, templates and business triggers are mostly simple passthroughs, with added existence
 * checks, a unique-code check and a delete guard. Templates are looked up by trigger code, so a
 * trigger cannot be deleted by code while any template is bound to it. Topic messages link three
 * stores: the message, a per-user log row holding read, mark and tag flags, and the topic's
 * HasUnRead flag, which adding a message sets to 1 and reading may set to 2. Listing methods walk
 * topics or pages and fill each row with a description or per-user flags, at the cost of extra
 * queries per row.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.Service
{
    /// <summary>
    /// Declares no fields of its own: the Redis and database factories go to the base constructor,
    /// and every method reaches the kernel context through the inherited DBFactory.
    /// </summary>
    public class MessageService : BaseService
    {
        public MessageService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        #region Message

        /// <summary>
        /// Inserts the model as given and returns a success result with no payload; nothing here
        /// catches errors, so an insert failure reaches the caller as an exception.
        /// </summary>
        public AnyDTO AddMessage(Message model)
        {
            var access = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(model, false);
            return AnyDTO.Success("新增成功");
        }

        /// <summary>
        /// Paging, user matching and the optional kernel and type filters are all handled inside
        /// MessageAccess.GetPage; null filters are passed through unchanged.
        /// </summary>
        public List<Message> GetPage(PageInfo pi, string userId, int? sourceKernel, int? type)
        {
            var access = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetPage(pi, userId, sourceKernel, type);
        }
        
        /// <summary>
        /// Same filters as GetPage but with no paging, so the whole matching set comes back in one
        /// list.
        /// </summary>
        public List<Message> GetList(string userId, int? sourceKernel, int? type)
        {
            var access = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetList(userId, sourceKernel, type);
        }
        
        /// <summary>
        /// topNumber defaults to 15 when the caller omits it and is forwarded unchanged to
        /// GetListTop.
        /// </summary>
        public List<Message> GetListTop(string userId, int? sourceKernel, int? type, int topNumber = 15)
        {
            var access = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetListTop(userId, sourceKernel, type, topNumber);
        }

        /// <summary>
        /// The count call also receives topNumber, defaulting to 15, alongside the user and filter
        /// values, so callers must pass the same value they used for GetListTop if they want the
        /// two to agree.
        /// </summary>
        public int GetMessageCount(string userId, int? sourceKernel, int? type, int topNumber = 15)
        {
            var access = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            return access.Count(userId, sourceKernel, type, topNumber);
        }
        
        public Message SingleByID(string id)
        {
            // A null, empty or whitespace id returns null without a database call, so callers must
            // null-check the result either way.
            if (string.IsNullOrWhiteSpace(id)) return null;
            var access = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }

        
        /// <summary>
        /// Dispatches on the kernel code to the matching label table. Only the RFID and File
        /// kernels are handled; any other kernel yields an empty string. For example, kernel File
        /// with type FilePublish returns the publish label, while the same numeric type under
        /// kernel RFID is looked up in the RFID table instead.
        /// </summary>
        public static string GetMessageType(int kernel, int type)
        {
            // Starts empty so that unmatched codes give an empty label rather than null.
            string typeName = "";
            switch (kernel)
            {
                case (int) MessageKernelTypeCommon.RFID:
                    typeName = MessageService.GetRfidMessageType(type);
                    break;
                    case (int) MessageKernelTypeCommon.File:
                        typeName = MessageService.GetFileMessageType(type);
                    break;
            }
            return typeName;
        }

        /// <summary>
        /// Maps a File message type code to its display label. Codes outside the nine cases below
        /// leave the initial empty string in place.
        /// </summary>
        public static string GetFileMessageType(int type)
        {
            string typeName = "";
            switch (type)
            {
                case (int) FileMessageTypeCommon.FileImport:
                    typeName = "文件导入";
                    break;
                case (int) FileMessageTypeCommon.FileDelete:
                    typeName = "文件删除";
                    break;
                    case (int) FileMessageTypeCommon.FileToReview:
                        typeName = "文件提交审核";
                    break;
                    case (int) FileMessageTypeCommon.FileToApproval:
                        typeName = "文件提交批准";
                    break;
                    case (int) FileMessageTypeCommon.FileBackToEdit:
                        typeName = "文件退回编辑";
                    break;
                    case (int) FileMessageTypeCommon.FileCancelApproval:
                        typeName = "文件撤销审批";
                    break;
                    case (int) FileMessageTypeCommon.FileBackVerion:
                        typeName = "文件版本回退";
                    break;
                    case (int) FileMessageTypeCommon.FileWaitPublish:
                        typeName = "文件等待发布";
                    break;
                    case (int) FileMessageTypeCommon.FilePublish:
                        typeName = "文件发布";
                    break;
            }

            return typeName;
        }
        /// <summary>
        /// Only the antenna and video alarm codes have labels; every other code returns an empty
        /// string.
        /// </summary>
        public static string GetRfidMessageType(int type)
        {
            string typeName = "";
            switch (type)
            {
                case (int) RFIDMessageTypeCommon.AntennaWarningMessage:
                    typeName = "天线报警";
                    break;
                case (int) RFIDMessageTypeCommon.VideoWarningMessage:
                    typeName = "视频报警";
                    break;
            }

            return typeName;
        }
        
        /// <summary>
        /// 获得消息的等级名称
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static string GetMessageLevel(int level)
        {
            // Four levels (Low, Medium, High, Emergent) map to labels; any other value returns an
            // empty string rather than null.
            string levelName = "";
            switch (level)
            {
                case (int) MessageLevelTypeCommon.Low:
                    levelName = "低";
                    break;
                case (int) MessageLevelTypeCommon.Medium:
                    levelName = "中";
                    break;
                case (int) MessageLevelTypeCommon.High:
                    levelName = "高";
                    break;
                case (int) MessageLevelTypeCommon.Emergent:
                    levelName = "紧急";
                    break;
            }
            return levelName;
        }
        #endregion

        #region MessageLog

        /// <summary>
        /// Returns the same instance that was inserted, not a reloaded copy, so the caller sees
        /// whatever state the object has after Insert.
        /// </summary>
        public AnyDTO<Message_Log> AddMessageLog(Message_Log model)
        {
            var access = new MessageLogAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(model, false);
            return AnyDTO<Message_Log>.Success("新增成功", model);
        }

        /// <summary>
        /// The parameters come in the order messageId, then userId, which is the reverse of the
        /// method name; callers must pass them in this order.
        /// </summary>
        public Message_Log SingleByUserIdAndMessageId(string messageId, string userId)
        {
            var access = new MessageLogAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleByUserIdAndMessageId(messageId, userId);
        }

        /// <summary>
        /// Counting is done entirely by the access layer for the given user.
        /// </summary>
        public int CountMessageLogByUserId(string userId)
        {
            var access = new MessageLogAccess(DBFactory.KernelFactory.Value.Context);
            return access.CountMessageLogByUserId(userId);
        }

        #endregion

        #region 消息模板

        /// <summary>
        /// Inserts the template and echoes the same instance back in the success result.
        /// </summary>
        public AnyDTO<MessageTemplate> AddMessageTemplate(MessageTemplate model)
        {
            var access = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(model, false);
            return AnyDTO<MessageTemplate>.Success("新增成功", model);
        }

        /// <summary>
        /// Loads the stored template by ID and copies only the editable content and channel fields
        /// onto it. Fields not listed here, including Triggers, keep their stored values. An
        /// unknown ID returns an error result and nothing is written.
        /// </summary>
        public AnyDTO<MessageTemplate> UpdateMessageTemplate(MessageTemplate model)
        {
            var access = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            var msgTemplate = access.Single(model.ID);
            if (msgTemplate != null)
            {
                msgTemplate.Name = model.Name;
                msgTemplate.Content = model.Content;
                msgTemplate.SMSType = model.SMSType;
                msgTemplate.Signature = model.Signature;
                msgTemplate.SMSTemplateCode = model.SMSTemplateCode;
                msgTemplate.ChannelType = model.ChannelType;
                // Applied to the stored record before Update, so whatever RenderEBUI sets from the
                // incoming model is saved together with the copied fields.
                RenderEBUI(msgTemplate, model);
                access.Update(msgTemplate, false);
                return AnyDTO<MessageTemplate>.Success("更新成功", msgTemplate);
            }
            return AnyDTO<MessageTemplate>.Error("记录不存在，或者已被删除");
        }

        /// <summary>
        /// Writes only Triggers, so binding changes can be saved without overwriting content fields
        /// edited through UpdateMessageTemplate.
        /// </summary>
        public AnyDTO<MessageTemplate> UpdateMessageTemplateTrigger(MessageTemplate model)
        {
            var access = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            var msgTemplate = access.Single(model.ID);
            if (msgTemplate != null)
            {
                msgTemplate.Triggers = model.Triggers;
                RenderEBUI(msgTemplate, model);
                access.Update(msgTemplate, false);
                return AnyDTO<MessageTemplate>.Success("更新成功", msgTemplate);
            }
            return AnyDTO<MessageTemplate>.Error("记录不存在，或者已被删除");
        }


        /// <summary>
        /// Deletes by id and always reports success; the shown code makes no existence check first.
        /// </summary>
        public AnyDTO DeleteMessageTemplateModel(string id)
        {
            var access = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            access.Delete(id, false);
            return AnyDTO.Success("删除成功");
        }

        /// <summary>
        /// Finds a template by its code through the access layer, with no null or empty guard
        /// before the query.
        /// </summary>
        public MessageTemplate SingleMessageTemplateByCode(string code)
        {
            var access = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleByCode(code);
        }

        /// <summary>
        /// Loads a template by ID; this is the same lookup the update methods use before editing.
        /// </summary>
        public MessageTemplate SingleMessageTemplate(string id)
        {
            var access = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }
        
        /// <summary>
        /// Paging and keyword matching are left to PageMessageTemplates; the keyword is passed
        /// through as given.
        /// </summary>
        public List<MessageTemplate> PageMessageTemplateModel(PageInfo pi, string kw)
        {
            var access = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            return access.PageMessageTemplates(pi,kw);
        }

        /// <summary>
        /// This is the same lookup DeleteBusinessTriggersByCode uses to refuse deletion while
        /// templates are bound to a trigger code.
        /// </summary>
        public List<MessageTemplate> GetMessageTemplateByBusinessTriggerCode(string code)
        {
            var access = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            return access.ListByBusinessTriggerCode(code);
        }

        /// <summary>
        /// Returns every template with no paging, so its size grows with the template store.
        /// </summary>
        public List<MessageTemplate> GetMessageTemplateModel()
        {
            var access = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetAll();
        }

        #endregion

        #region 业务触发器

        /// <summary>
        /// 获得单个编码
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BusinessTrigger SingleBusinessTrigger(string id)
        {
            // Unlike SingleBusinessTriggerByCode, a null or empty id is passed straight to the
            // access layer.
            var access = new BusinessTriggerAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }

        /// <summary>
        /// 获得单个编码
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public BusinessTrigger SingleBusinessTriggerByCode(string code)
        {
            // A null or empty code short-circuits to null. Whitespace-only codes are not caught
            // here and still reach the database.
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            var access = new BusinessTriggerAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleBusinessTriggerByCode(code);
        }

        /// <summary>
        /// 获得业务触发器分页列表
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="keywords"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<BusinessTrigger> PageBusinessTriggers(PageInfo pi, string keywords, short? status)
        {
            // A null status is passed through, leaving the access layer to decide how to treat a
            // missing status filter.
            var access = new BusinessTriggerAccess(DBFactory.KernelFactory.Value.Context);
            return access.PageEntities(pi, keywords, status);
        }

        /// <summary>
        /// 删除多个业务触发器
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public AnyDTO DeleteMultipleBusinessTriggers(string[] ids)
        {
            // Removes all given ids in one call and reports success; only
            // DeleteBusinessTriggersByCode looks at template bindings.
            var access = new BusinessTriggerAccess(DBFactory.KernelFactory.Value.Context);
            access.MultipleDelete(ids, false);
            return AnyDTO.Success("删除成功");
        }

        /// <summary>
        /// 新增业务触发器
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<BusinessTrigger> AddBusinessTrigger(BusinessTrigger model)
        {
            var access = new BusinessTriggerAccess(DBFactory.KernelFactory.Value.Context);
            // Codes must be unique: the insert happens only when no trigger already has this code.
            // For example, adding code X twice returns the duplicate-code error the second time
            // and leaves the first record untouched.
            var single = access.SingleBusinessTriggerByCode(model.Code);
            if (single == null)
            {
                access.Insert(model, false);
                return AnyDTO<BusinessTrigger>.Success("新增成功", model);
            }
            else
            {
                return AnyDTO<BusinessTrigger>.Error("已存在的编码");
            }
        }
        /// <summary>
        /// 更改业务触发器
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<BusinessTrigger> UpdateBusinessTrigger(BusinessTrigger model)
        {
            // Copies name, code and remark onto the stored trigger. Templates are looked up by
            // trigger code, so changing Code here changes which templates each code finds.
            var access = new BusinessTriggerAccess(DBFactory.KernelFactory.Value.Context);
            var businessTrigger = access.Single(model.ID);
            if (businessTrigger != null)
            {
                var sameCode = access.SingleBusinessTriggerByCode(model.Code);
                if (sameCode != null && sameCode.ID != businessTrigger.ID)
                {
                    return AnyDTO<BusinessTrigger>.Error("已存在的编码");
                }
                businessTrigger.Name = model.Name;
                businessTrigger.Code = model.Code;
                businessTrigger.Remark = model.Remark;
                RenderEBUI(businessTrigger, model);
                access.Update(businessTrigger, false);
                return AnyDTO<BusinessTrigger>.Success("更新成功", businessTrigger);
            }
            return AnyDTO<BusinessTrigger>.Error("记录不存在，或者已被删除");
        }

        /// <summary>
        /// 改变业务触发器状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<BusinessTrigger> ChangeStatus(string id, short status, EntityBase model)
        {
            // Stores the status value as given, with no range check, then returns through the base
            // helpers OutSuccess and OutError instead of building AnyDTO directly.
            var access = new BusinessTriggerAccess(DBFactory.KernelFactory.Value.Context);
            var businessTrigger = access.Single(id);
            if (businessTrigger != null)
            {
                businessTrigger.Status = status;
                RenderEBUI(businessTrigger, model);
                access.Update(businessTrigger, false);
                return OutSuccess("更新成功", businessTrigger);
            }

            return OutError<BusinessTrigger>("记录不存在，或者已被删除");
        }
        public List<BusinessTrigger> GetAllBusinessTriggers()
        {
            var access = new BusinessTriggerAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetAll();
        }

        /// <summary>
        /// Deletion is refused in two cases: an unknown code, or at least one template bound to the
        /// code. Only when both checks pass is the loaded record deleted. For example, a code with
        /// two bound templates returns the binding error and nothing is removed.
        /// </summary>
        public AnyDTO DeleteBusinessTriggersByCode(string code)
        {
            var access = new BusinessTriggerAccess(DBFactory.KernelFactory.Value.Context);
            var single = access.SingleBusinessTriggerByCode(code);
            if (single == null)
            {
                return AnyDTO.Error("数据不存在");
            }

            var invokeAccess = new MessageTemplateAccess(DBFactory.KernelFactory.Value.Context);
            var templates = invokeAccess.ListByBusinessTriggerCode(code);
            // Null and empty template lists are both treated as no bindings.
            if (templates != null && templates.Count > 0)
            {
                return AnyDTO.Error("该触发器有模板绑定不能修改");
            }
            // Deletes the entity loaded above rather than deleting by code.
            access.Delete(single, false);
            return AnyDTO.Success("删除成功");
        }
        #endregion

        #region 主题消息

        /// <summary>
        /// Writes three stores in order: the message, a log row tying it to the topic and user,
        /// then the topic's HasUnRead flag. The log is built after the insert and copies model.ID,
        /// so the insert must come first.
        /// </summary>
        public AnyDTO<TopicMessage> AddTopicMessage(TopicMessage model)
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(model, false);
            var logAccess = new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var log = new TopicMessage_Log
            {
                TopicId = model.TopicId,
                MessageId = model.ID,
                UserId = model.UserId
            };
            // The base helper RenderEBII is applied to the log, with the message as its source,
            // before the log is inserted.
            RenderEBII(log, model);
            logAccess.Insert(log, false);

            //更改会话未读状态
            var topicAccess = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            var topic = topicAccess.Single(model.TopicId);
            // Writes the topic only when the flag is not already 1, which avoids needless updates.
            // A missing topic is skipped silently, and the message and log stay saved.
            if (topic != null && topic.HasUnRead != 1) {
                topic.HasUnRead = 1;
                topicAccess.Update(topic, false);
            }
            
            return AnyDTO<TopicMessage>.Success("新增成功"
#pragma warning disable CS8625
                , null);
#pragma warning restore CS8625
        }
        
        /// <summary>
        /// Batch variant: the first pass inserts each message, and the second pass sets the unread
        /// flag on each topic those messages point to.
        /// </summary>
        public AnyDTO<List<TopicMessage>> AddTopicMessage(List<TopicMessage> models)
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var logAccess = new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);

            models.ForEach(model =>
            {
                access.Insert(model, false);

                var log = new TopicMessage_Log
                {
                    TopicId = model.TopicId,
                    MessageId = model.ID,
                    UserId = model.UserId
                };
                RenderEBII(log, model);
                logAccess.Insert(log, false);
            });

            //更改会话未读状态
            var topicInfoAccess = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            // Topics are looked up once per message. A topic with several messages in the batch is
            // therefore read several times, but updated at most once, because after the first
            // update its flag is already 1.
            models.ForEach(model =>
            {
                var topic = topicInfoAccess.Single(model.TopicId);
                if (topic != null && topic.HasUnRead != 1)
                {
                    topic.HasUnRead = 1;
                    topicInfoAccess.Update(topic, false);
                }
            });
            return AnyDTO<List<TopicMessage>>.Success("新增成功"
#pragma warning disable CS8625
                , null);
#pragma warning restore CS8625
        }

        /// <summary>
        /// If this user already has a log row for the message, updates its read status and returns
        /// at once. Otherwise it creates the row and then checks whether the whole topic is now
        /// read.
        /// </summary>
        public AnyDTO<TopicMessage> ChangeTopicMessageReadStatus(string id, string userId, short status,
            EntityBase model)
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var logAccess = new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var msg = access.Single(id);
            if (msg != null)
            {
                var log = logAccess.SingleByMessageId(id, userId);
                if (log != null)
                {
                    log.Is_Read = status;
                    RenderEBUI(log, model);
                    logAccess.Update(log, false);
                    // This early return carries null data and skips the topic check below, so
                    // changing status on an existing log never changes the topic's HasUnRead.
                    return AnyDTO<TopicMessage>.Success("更新成功", null);
                }

                log = new TopicMessage_Log()
                {
                    TopicId = msg.TopicId,
                    MessageId = id,
                    UserId = userId,
                    Is_Read = status
                };
                RenderEBUI(log, model);
                logAccess.Insert(log, false);
                //检查有没有未读消息，如果没有取消会话细节的未读状态
                var allMsg = access.CountTopic(msg.TopicId);
                var readMsg = logAccess.CountTopic(msg.TopicId, isRead: 2);
                
                // Uses <= rather than ==, so a read-log count above the message count, such as
                // several users each reading one message, still counts as fully read.
                if (allMsg <= readMsg) 
                {
                    var topicAccess = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
                    var topic = topicAccess.Single(msg.TopicId);
                    if (topic != null)
                    {
                        topic.HasUnRead = 2;
                        topicAccess.Update(topic, false);
                    }
                }
                return OutSuccess("更新成功", msg);
            }
            return OutError<TopicMessage>("记录不存在，或者已被删除");
        }

        /// <summary>
        /// Same upsert flow as the read-status method, but it writes Is_Marked. The topic check
        /// that follows still counts logs with read status 2, not marks.
        /// </summary>
        public AnyDTO<TopicMessage> ChangeTopicMessageMarkStatus(string id, string userId, int status, EntityBase model)
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var logAccess = new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var msg = access.Single(id);
            if (msg != null)
            {
                var log = logAccess.SingleByMessageId(id, userId);
                if (log != null)
                {
                    log.Is_Marked = status;
                    RenderEBUI(log, model);
                    logAccess.Update(log, false);
                    return AnyDTO<TopicMessage>.Success("更新成功"
#pragma warning disable CS8625
                        , null);
#pragma warning restore CS8625
                }

                log = new TopicMessage_Log()
                {
                    TopicId = msg.TopicId,
                    MessageId = id,
                    UserId = userId,
                    Is_Marked = status
                };
                RenderEBUI(log, model);
                logAccess.Insert(log, false);
                var allMsg = access.CountTopic(msg.TopicId);
                // Counts read logs across all users in the topic, just as the read-status method
                // does.
                var readMsg = logAccess.CountTopic(msg.TopicId, isRead: 2);
                
                if (allMsg <= readMsg) 
                {
                    var topicAccess = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
                    var topic = topicAccess.Single(msg.TopicId);
                    if (topic != null)
                    {
                        topic.HasUnRead = 2;
                        topicAccess.Update(topic, false);
                    }
                }
                return OutSuccess("更新成功", msg);
            }
            return OutError<TopicMessage>("记录不存在，或者已被删除");
        }

        /// <summary>
        /// Upserts the log row like the read and mark methods but never touches the topic's
        /// HasUnRead flag.
        /// </summary>
        public AnyDTO<TopicMessage> ChangeTopicMessageTag(string id, string userId, string tag, EntityBase model)
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var logAccess = new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var msg = access.Single(id);
            if (msg == null)
            {
                return OutError<TopicMessage>("记录不存在，或者已被删除");
            }

            var log = logAccess.SingleByMessageId(id, userId);
            if (log != null)
            {
                // The new tag string replaces any previous value instead of being added to it.
                log.Tags = tag;
                RenderEBUI(log, model);
                logAccess.Update(log, false);
                return AnyDTO<TopicMessage>.Success("更新成功"
#pragma warning disable CS8625
                    , null);
#pragma warning restore CS8625
            }

            log = new TopicMessage_Log()
            {
                TopicId = msg.TopicId,
                MessageId = id,
                UserId = userId,
                Tags = tag
            };
            RenderEBUI(log, model);
            logAccess.Insert(log, false);
            return OutSuccess("更新成功", msg);
        }

        /// <summary>
        /// Counts topic messages for the user as the access layer's Count defines it.
        /// </summary>
        public int TopicMessageCount(string userId)
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            return access.Count(userId);
        }

        public int TopicReadMessageCount(string userId)
        {
            var access = new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            // Counts this user's logs with read status 2, passing an empty string as the second
            // filter argument.
            return access.CountUser(userId, "", isRead: 2);
        }

        public TopicMessage SingleTopicMessage(string id)
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }

        /// <summary>
        /// Pages the messages, then loads this user's logs for each row and folds them into two
        /// flags. Is_Read is 2 if any log has read status 2, otherwise 1; Is_Marked is 1 if any log
        /// is marked, otherwise 0. For example, two logs with one read and none marked give Is_Read
        /// 2 and Is_Marked 0. Each row costs one extra log query.
        /// </summary>
        public List<object> PageTopicMessageList(PageInfo pager, string userId, string topicId, string[] typeCode = null,int? msgType=null) 
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var logAccess = new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);

            var list = access.PageEntities(pager, userId, topicId, typeCode,msgType);
            var bos = new List<object>();
            foreach (var item in list)
            {
                var msgLogList = logAccess.List(item.ID, userId);
                // Any one read log is enough to report the message as read.
                var hasRead = msgLogList.Any(t => t.Is_Read == 2) ? 2 : 1;
                var hasMark = msgLogList.Any(t => t.Is_Marked == 1) ? 1 : 0; 
                
                    
                    // Anonymous objects copy the message fields and replace the stored flags with
                    // the folded values, which is why the method returns List<object> rather than
                    // the entity type.
                    bos.Add(new
                        {
                            ID = item.ID,
                            TopicId = item.TopicId,
                            UserId = item.UserId,
                            FromUserId = item.FromUserId,
                            TemplateCode = item.TemplateCode,
                            Title = item.Title,
                            Icon = item.Icon,
                            Text = item.Text,
                            Corn = item.Corn,
                            Url = item.Url,
                            AddTime = item.AddTime,
                            AddName = item.AddName,
                            AddId = item.AddId,
                            UpdateTime = item.UpdateTime,
                            UpdateName = item.UpdateName,
                            UpdateId = item.UpdateId,
                            MD5 = item.MD5,
                            Is_Read = hasRead,
                        Is_Marked = hasMark 
                        });
                
            }

            return bos;
        }

        /// <summary>
        /// Pages the log rows themselves, filtered by user, topic and read flag, then loads each
        /// log's message. Unlike PageTopicMessageList, the flags come straight from that single
        /// log.
        /// </summary>
        public List<object> PageTopicMessageLogWithReadFlag(PageInfo pager, string userId, string topicId,int isRead)
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var logAccess = new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var logs = logAccess.PageEntities(pager, userId, topicId,isRead);
            var bos = new List<object>();
            foreach (var log in logs)
            {
                // Each log row adds one message lookup by MessageId.
                var item = access.Single(log.MessageId);
                bos.Add(new
                {
                    ID = item.ID,
                    TopicId = item.TopicId,
                    UserId = item.UserId,
                    FromUserId = item.FromUserId,
                    TemplateCode = item.TemplateCode,
                    Title = item.Title,
                    Icon = item.Icon,
                    Text = item.Text,
                    Corn = item.Corn,
                    Url = item.Url,
                    AddTime = item.AddTime,
                    AddName = item.AddName,
                    AddId = item.AddId,
                    UpdateTime = item.UpdateTime,
                    UpdateName = item.UpdateName,
                    UpdateId = item.UpdateId,
                    MD5 = item.MD5,
                    Is_Read = log.Is_Read,
                    Is_Marked = log.Is_Marked
                });
            }

            return bos;
        }

        /// <summary>
        /// Same as the read-flag variant, except the named isMarked argument filters on the mark
        /// flag instead of the read flag.
        /// </summary>
        public List<object> PageTopicMessageLogWithMarkFlag(PageInfo pager, string userId, string topicId,int isMarked)
        {
            var access = new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var logAccess = new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var logs = logAccess.PageEntities(pager, userId, topicId, isMarked: isMarked);
            var bos = new List<object>();
            foreach (var log in logs)
            {
                var item = access.Single(log.MessageId);
                bos.Add(new
                {
                    ID = item.ID,
                    TopicId = item.TopicId,
                    UserId = item.UserId,
                    FromUserId = item.FromUserId,
                    TemplateCode = item.TemplateCode,
                    Title = item.Title,
                    Icon = item.Icon,
                    Text = item.Text,
                    Corn = item.Corn,
                    Url = item.Url,
                    AddTime = item.AddTime,
                    AddName = item.AddName,
                    AddId = item.AddId,
                    UpdateTime = item.UpdateTime,
                    UpdateName = item.UpdateName,
                    UpdateId = item.UpdateId,
                    MD5 = item.MD5,
                    Is_Read = log.Is_Read,
                    Is_Marked = log.Is_Marked
                });
            }

            return bos;
        }

        #endregion

        #region 会话

        /// <summary>
        /// Inserts the topic and returns success with no payload.
        /// </summary>
        public AnyDTO<TopicInfo> AddTopicInfo(TopicInfo model)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(model, false);
            return AnyDTO<TopicInfo>.Success("新增成功"
#pragma warning disable CS8625
                , null);
#pragma warning restore CS8625
        }

        public AnyDTO<TopicInfo> UpdateTopicInfo(TopicInfo model)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            // Saves the model exactly as given, without loading and merging, so every field the
            // caller sends overwrites the stored value.
            access.Update(model, false);
            return AnyDTO<TopicInfo>.Success("新增成功"
#pragma warning disable CS8625
                , null);
#pragma warning restore CS8625
        }

        /// <summary>
        /// Loads a topic by ID; callers get null when none matches.
        /// </summary>
        public TopicInfo SingleTopicInfo(string id)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }

        public void DelTopicInfo(TopicInfo model)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            access.Delete(model, false);
        }

        /// <summary>
        /// Returns null when no topic matches the scene.
        /// </summary>
        public TopicInfo? SingleTopicInfoByScene(string scene)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleTopicInfoByScene(scene);
        }
        
        /// <summary>
        /// Looks up a topic by topic type and user id; the return is nullable, so callers must
        /// handle no match.
        /// </summary>
        public TopicInfo? SingleTopicInfoByUserId(int topicType, string userId)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleTopicInfoByUserId(topicType, userId);
        }
        
        /// <summary>
        /// Matches on type, title and owner together, and returns null when no topic has all three.
        /// </summary>
        public TopicInfo? SingleTopicInfoByOwnerId(int topicType, string title, string ownerId)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleTopicInfoByOwnerId(topicType, title, ownerId);
        }
        
        /// <summary>
        /// After paging, replaces each topic's Description with a status phrase. If the user has
        /// more messages in the topic than read logs, it shows the new-message prompt; otherwise it
        /// shows the no-new-message text. For example, 5 messages and 3 read logs give the prompt,
        /// while 5 and 5 do not. The description changes only in memory and is never saved.
        /// </summary>
        public List<TopicInfo> PageTopicInfos(PageInfo pi, string userId, string? keywords
            , int? scenceCode = null, int? atUserId = null, int? tag = null, int? ismarked =null, int? unread = null)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            var msgAccess=new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var msgLogAccess=new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var list= access.PageEntities(pi, userId, keywords
                , scenceCode , atUserId , tag , ismarked , unread);
            foreach (var item in list)
            {
                var allMsg = msgAccess.Count(item.ID, userId);
                var readMsg = msgLogAccess.Count(item.ID, userId, 2);
                item.Description = allMsg > readMsg ? "请及时读取新消息" : "没有新消息";
            }
            return list;
        }

        /// <summary>
        /// Returns every topic, not only this user's. Where the user has a log in a topic,
        /// Description becomes that log's message title, or an empty string if the message no
        /// longer exists. Otherwise it keeps its stored value.
        /// </summary>
        public List<TopicInfo> GetTopicInfos(string userId)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            var msgAccess=new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var msgLogAccess=new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var list= access.GetAll();
            var adjList=new  List<TopicInfo>();
            foreach (var item in list)
            {
                var log = msgLogAccess.SingleByTopicId(item.ID, userId);
                if(log!=null)
                    item.Description = msgAccess.Single(log.MessageId)?.Title??"";
                adjList.Add(item);
            }
            return adjList;
        }

        #region v2.3.6
        /// <summary>
        /// Keeps only topics that have at least one message. If the user has logs there, the topic
        /// is included only when a log with status 0 exists, and it is described by that message's
        /// title. If the user has no logs at all, the topic is included and described by the title
        /// from SingleLast.
        /// </summary>
        public List<TopicInfo> GetUnreadTopicInfos(string userId)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            var msgAccess=new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var msgLogAccess=new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var list= access.GetAll();
            var adjList=new  List<TopicInfo>();
            foreach (var item in list)
            {
                
                if (msgAccess.CountTopic(item.ID)>0) //有发送报警内容
                {
                    if (msgLogAccess.Count(item.ID, userId) > 0) //有解释报警内容
                    {
                        // A user with logs but none at status 0 drops the topic from the result.
                        var log = msgLogAccess.SingleByTopicId(item.ID, userId, isRead:0); //找未读内容
                        if(log!=null){
                             item.Description = msgAccess.Single(log.MessageId)?.Title??"";
                             adjList.Add(item);
                        }
                        
                    }
                    else //不存在解释内容，报警内容存在
                    {
                        item.Description = msgAccess.SingleLast(item.ID)?.Title??"";
                        adjList.Add(item);
                    }
                }
            }
            return adjList;
        }
        /// <summary>
        /// Includes only topics where the user has a log with isMarked 1, described by that log's
        /// message title, or an empty string if the message no longer exists.
        /// </summary>
        public List<TopicInfo> GetMarkedTopicInfos(string userId)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            var msgAccess=new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var msgLogAccess=new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var list= access.GetAll();
            var adjList=new  List<TopicInfo>();
            foreach (var item in list)
            {
                var log = msgLogAccess.SingleByTopicId(item.ID, userId, isMarked:1); //找被标记的内容
                if(log!=null){
                    item.Description = msgAccess.Single(log.MessageId)?.Title??"";
                    adjList.Add(item);
                }
            }
            return adjList;
        }
        /// <summary>
        /// Includes only topics where the user has a log found with isTagged 1, described by that
        /// log's message title, or an empty string if the message no longer exists.
        /// </summary>
        public List<TopicInfo> GetTagedTopicInfos(string userId)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            var msgAccess=new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var msgLogAccess=new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var list= access.GetAll();
            var adjList=new  List<TopicInfo>();
            foreach (var item in list)
            {
                var log = msgLogAccess.SingleByTopicId(item.ID, userId, tag:1); //找被标记有TAG的内容
                if(log!=null){
                    item.Description = msgAccess.Single(log.MessageId)?.Title??"";
                    adjList.Add(item);
                }
            }
            return adjList;
        }
        #endregion
        /// <summary>
        /// Includes a topic only when Single finds a message for that topic id and user with the
        /// fromuserid argument of 1. The topic is described by that message's title, or an empty
        /// string if the title is null.
        /// </summary>
        public List<TopicInfo> GetTalkTopicInfos(string userId)
        {
            var access = new TopicInfoAccess(DBFactory.KernelFactory.Value.Context);
            var msgAccess=new TopicMessageAccess(DBFactory.KernelFactory.Value.Context);
            var msgLogAccess=new TopicMessageLogAccess(DBFactory.KernelFactory.Value.Context);
            var list= access.GetAll();
            var adjList=new  List<TopicInfo>();
            foreach (var item in list)
            {
                var message = msgAccess.Single(item.ID,userId,msgType:1);
                if ( message != null )
                {
                    item.Description = message.Title ?? "";
                    adjList.Add( item );
                }
            }
            return adjList;
        }
        #endregion
    }
}
