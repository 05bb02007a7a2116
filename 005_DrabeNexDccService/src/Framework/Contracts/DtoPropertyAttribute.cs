/*
 * Checks request objects against regular expressions attached to their properties.
 * ValidateAttribute holds a pattern and a description. The Validate extension walks the public
 * properties of a BaseDto's runtime type, checks each non-null value that carries the attribute,
 * and returns the first failure, or a success if none fails.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DrabeNex.DccService.Framework.Contracts
{
    /// <summary>
    /// 实体验证特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class ValidateAttribute : Attribute
    {
        //是否允许为空
        private bool _allowNull = true;
        //验证字符串的正则表达式
        private string _regEx = null;
        //描述
        private string _description = null;

        public ValidateAttribute()
        { }

        /// <summary>
        /// An empty regEx, which is the default, makes Validate pass for that member without any
        /// check.
        /// </summary>
        public ValidateAttribute(bool allowNull, string description = "", string regEx = "")
        {
            _allowNull = allowNull;
            _description = description;
            _regEx = regEx;
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool AllowNull
        {
            get { return _allowNull; }
            set { _allowNull = value; }
        }

        public string RegEx { get { return _regEx; } set { _regEx = value; } }

        public AjaxResult Validate(string value)
        {
            if (string.IsNullOrEmpty(_regEx)) { return AjaxResult.Success(); }
            Regex regex = new Regex(_regEx);
            // IsMatch is unanchored, so "\d+" accepts "ab1", and a whole-string rule needs ^ and
            // $. On failure, Description becomes the message and the code is 500.
            if (!regex.IsMatch(value))
            {
                return AjaxResult.Error(this.Description);
            }
            return AjaxResult.Success();
        }
    }

    public static class DtoPropertyAttribute
    {
        public static AjaxResult Validate<T>(this T dto) where T : BaseDto
        {
            AjaxResult msg = AjaxResult.Success();
            var type = dto.GetType();
            // With no flags, GetProperties returns public instance properties, inherited ones
            // included, in no guaranteed order, so which failure is reported first may vary.
            var func = type.GetProperties();
            foreach (var item in func)
            {
                if (item.IsDefined(typeof(ValidateAttribute), true))
                {
                    var value = (item.GetValue(dto));
                    // Null values pass unless the property's rule sets AllowNull to false.
                    if (value == null)
                    {
                        ValidateAttribute nullRule = item.GetCustomAttribute(typeof(ValidateAttribute)) as ValidateAttribute;
                        if (nullRule != null && !nullRule.AllowNull)
                        {
                            return AjaxResult.Error(nullRule.Description);
                        }
                    }
                    if (value != null)
                    {
                        ValidateAttribute attribute = item.GetCustomAttribute(typeof(ValidateAttribute)) as ValidateAttribute;
                        if (attribute != null)
                        {
                            // The value is checked as text, so an int 42 is matched as "42".
                            msg = attribute.Validate(value.ToString());
                            if (msg.IsError)
                            {
                                return msg;
                            }
                        }
                    }
                }
            }
            return msg;
        }
    }
}
