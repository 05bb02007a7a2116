/*
 * Marks a kernel module class with a short description of what it offers, written as [MADescription]
 * or [MADescription("...")]. The API documentation generator shows a non-empty description as the
 * module's heading; an empty one leaves the class name there.
 */
namespace DrabeNex.DccService.Framework.AI.TemplateBuilder
{
    /// <summary>
    /// 内核模块说明
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class MADescriptionAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="desc">模块说明，可为空</param>
        public MADescriptionAttribute(string desc = "")
        {
            this.Description = desc ?? string.Empty;
        }

        /// <summary>
        /// 模块说明
        /// </summary>
        public string Description { get; }
    }
}
