/*
 * Looks up message templates by exact code, pages them newest first with an optional name filter,
 * and finds templates whose Triggers list contains a given trigger code. The first two build
 * specifications for the inherited Single and GetPage helpers, while the trigger lookup sends a
 * raw JSON filter straight to the context.
 */
using System.Collections.Generic;
using System.Text.Json;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public sealed class MessageTemplateAccess : BaseAccess<MessageTemplate>
    {
        public MessageTemplateAccess(IDBContextAdapter dbContext) : base(dbContext) { }

        /// <summary>
        /// 按编码获取单个 MessageTemplate
        /// </summary>
        public MessageTemplate SingleByCode(string code)
        {
            // Exact equality on Code, so the match is case-sensitive as stored and a partial code
            // finds nothing.
            ISpecification<MessageTemplate> spec = Specification<MessageTemplate>.Create(p => p.Code == code);

            return Single(spec);
        }

        /// <summary>
        /// 分页获取模板列表；如 kw 有值则按 Name 模糊匹配过滤
        /// </summary>
        public List<MessageTemplate> PageMessageTemplates(PageInfo pi, string kw)
        {
            // An always-true start lets the optional keyword be chained with And; a null or empty
            // kw leaves it as the whole filter, so every template is paged.
            ISpecification<MessageTemplate> spec = Specification<MessageTemplate>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                spec = spec.And(Specification<MessageTemplate>.Create(p => p.Name.Contains(kw)));
            }
            // AddTime descending puts the newest templates on the first page.
            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending, "");
        }
        /// <summary>
        /// 按 businessTrigger 编码查找匹配的模板（Triggers 中包含该触发器）
        /// </summary>
        public List<MessageTemplate> ListByBusinessTriggerCode(string code)
        {
            // JsonEncodedText escapes quotes, backslashes and control characters, so the code
            // cannot end the string literal in the filter below and change its shape; a null code
            // becomes an empty string.
            string safeCode = JsonEncodedText.Encode(code ?? string.Empty).ToString();
            // $elemMatch needs one element of Triggers to have this TriggerCode; results are
            // sorted by AddTime descending from the "MessageTemplate" collection.
            return _context.Query<MessageTemplate>("{\"Triggers\":{\"$elemMatch\":{\"TriggerCode\":\"" + safeCode + "\"}}}", "{AddTime:-1}", "MessageTemplate");
        }

    }
}
