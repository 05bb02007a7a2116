/*
 * Short language identifiers as string constants. Because they are const, their values are
 * compiled into every calling assembly.
 */
using System;


namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    public static class LanguageID
    {
        public const string CSharp = "cs";
        public const string CPlusPlus = "cpp";
        public const string C = "c";
        public const string Json = "json";
        public const string Xml = "xml";
    }
}
