/*
 * Untyped base for form caches, so that different form types can share one dictionary.
 */
using System.Windows.Forms;

namespace DrabeNex.DccApp.Components.Cache
{
    public interface IFormCache : IDisposable
    {

    }
}
