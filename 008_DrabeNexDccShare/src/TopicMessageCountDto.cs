/*
 * Holds a total count and an unread count as integers.
 */
namespace DrabeNex.DccShare;

public class TopicMessageCountDto
{
   public int Count { get; set; }

   public int UnreadCount { get; set; }
}
