/*
 * Member kinds valued by the one-character prefixes of .NET XML documentation IDs, such as 'M' for
 * methods.
 */
using System;

namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    public enum MemberDocKind
    {
        Namespace = 'N',
        Type = 'T',
        Field = 'F',
        Property = 'P',
        Method = 'M',
        Event = 'E',
        ErrorString = '!',
    }
}
