/*
 * Codes of system messages: the kernel a message comes from, its type within that kernel, and its
 * level. Message.SourceKernel, Type and Level store them as numbers.
 */
namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities
{
    public enum MessageKernelTypeCommon
    {
        File = 0,
        RFID = 1
    }

    public enum FileMessageTypeCommon
    {
        FileImport = 0,
        FileDelete,
        FileToReview,
        FileToApproval,
        FileBackToEdit,
        FileCancelApproval,
        FileBackVerion,
        FileWaitPublish,
        FilePublish
    }

    public enum RFIDMessageTypeCommon
    {
        AntennaWarningMessage = 0,
        VideoWarningMessage
    }

    public enum MessageLevelTypeCommon
    {
        Low = 0,
        Medium,
        High,
        Emergent
    }
}
