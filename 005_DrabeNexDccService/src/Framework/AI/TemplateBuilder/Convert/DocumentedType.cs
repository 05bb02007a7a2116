/*
 * Groups a reflected type with its methods, properties, fields and events, each paired with a
 * MemberDoc entry, so later code can read members and their documentation together. The instance
 * only holds what it is given: it does no reflection itself and does not check that the members
 * belong to the type.
 */
using System.Reflection;

namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    public sealed class DocumentedType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentedType"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="methods">The methods.</param>
        /// <param name="properties">The properties.</param>
        /// <param name="field">The fields.</param>
        /// <param name="event">The events.</param>
        public DocumentedType(
            (Type, MemberDoc) type,
            IList<(MethodBase, MemberDoc)> methods,
            IList<(PropertyInfo, MemberDoc)> properties,
            IList<(FieldInfo, MemberDoc)> field,
            IList<(EventInfo, MemberDoc)> @event)
        {
            // The lists are stored by reference, without copying or null checks, so later changes
            // a caller makes to them show through these properties.
            this.Type = type;
            // Using MethodBase lets constructors sit alongside ordinary methods in this list.
            this.Methods = methods;
            this.Properties = properties;
            this.Field = field;
            this.Event = @event;
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public (Type, MemberDoc) Type { get; }

        /// <summary>
        /// Gets the methods.
        /// </summary>
        /// <value>
        /// The methods.
        /// </value>
        public IList<(MethodBase, MemberDoc)> Methods { get; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public IList<(PropertyInfo, MemberDoc)> Properties { get; }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <value>
        /// The fields.
        /// </value>
        public IList<(FieldInfo, MemberDoc)> Field { get; }

        /// <summary>
        /// Gets the events.
        /// </summary>
        /// <value>
        /// The events.
        /// </value>
        public IList<(EventInfo, MemberDoc)> Event { get; }
    }
}
