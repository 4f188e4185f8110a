/*
 * Change state markers, each a distinct single bit from 0x1 to 0x8.
 */
namespace Valrotia
{
    public enum ChangeFlags
    {
        ECHO = 0x0001,
        WAITING = 0x0002,
        FOREIGN = 0x0004,
        SYNCING = 0x0008,
    }
}
