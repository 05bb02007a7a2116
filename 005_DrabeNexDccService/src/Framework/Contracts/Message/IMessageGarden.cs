/*
 * Delivers kernel messages through the message service it is configured with.
 */
using DrabeNex.DccService.Framework.Core.Service;

namespace DrabeNex.DccService.Framework.Contracts.Message
{
    public interface IMessageGarden
    {
        void Configurate(MessageService messageService);

        void SendMessage(OVMessage message);
    }
}
