/*
 * Delivers kernel messages by storing them through the message service.
 */
using DrabeNex.DccService.Framework.Contracts.Message;
using DrabeNex.DccService.Framework.Core.Service;

namespace DrabeNex.DccService.Framework.Kernel
{
    /// <summary>
    /// Stores kernel messages through a MessageService; Configurate must run before SendMessage,
    /// since _messageService starts unset.
    /// </summary>
    public class MessageGarden : IMessageGarden
    {
        private MessageService _messageService;

        public void Configurate(MessageService messageService)
        {
            _messageService = messageService;
        }

        public void SendMessage(OVMessage message)
        {
            // Only Content is carried over to the stored Message, which is stamped with the local
            // time of sending.
            _messageService.AddMessage(new Core.DBAccess.Entities.Message { Content = message.Content, AddTime = DateTime.Now });
        }
    }
}
