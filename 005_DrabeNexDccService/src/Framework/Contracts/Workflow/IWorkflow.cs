/*
 * Workflow engine slot of a kernel; no engine is built into this service.
 */
namespace DrabeNex.DccService.Framework.Contracts.Workflow
{
    public interface IWorkflow
    {
    }
}
