/*
 * Contract for a component configured from a Sys_Info record.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Contracts
{
    public interface IComponent
    {
        void Configurate(Sys_Info sysInfo);
    }
}
