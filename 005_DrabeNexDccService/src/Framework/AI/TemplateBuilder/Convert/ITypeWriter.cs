/*
 * Contract for writing one documented type, with its member docs, under a given kennel and module.
 */
namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    public interface ITypeWriter
    {
        void Write(string kennel, string module, System.Collections.Generic.List<MemberDoc> docs, DocumentedType type);
    }


}
