/*
 * A list row of the *IndexModel classes: the entity it wraps.
 */
namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class VData<T>
    {
        public T Data { get; set; } = default!;
    }
}
