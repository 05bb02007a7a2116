/*
 * The serial-number types SNGeneratoer registers built-in seeds for.
 */
namespace ZalvaRia.OV.Framework.Generatoers
{
    public enum BaseSNType
    {
        QrCodeScene,
        WorkflowTemplate,
        MessageTemplateCode
    }
}
