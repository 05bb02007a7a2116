/*
 * A page row: the entity itself, plus a dynamic ViewBag for the extra values a view shows beside it
 * (a parent's name, the user behind an id).
 */
using System.Dynamic;

namespace DrabeNex.DccService.Models
{
    public class VM<T>
    {
        public VM(T entity)
        {
            Entity = entity;
        }

        public T Entity { get; set; }

        public dynamic ViewBag { get; } = new ExpandoObject();
    }
}
