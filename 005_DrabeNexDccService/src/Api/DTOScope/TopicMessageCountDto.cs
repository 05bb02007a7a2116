/*
 * Holds a total message count and how many of those are unread.
 */
namespace DrabeNex.DccService.Api.DTOScope
{
    public class TopicMessageCountDto 
    {
        public int Count { get; set; }
        public int UnreadCount { get; set; }
    }
}
