/*
 * Orders room progress from undiscovered to discovered to explored, numbered 0 to 2.
 */
namespace CoreTaf
{
    public enum RoomState 
    {
        Undiscovered = 0,
        Discovered = 1, 
        Explored = 2
    }
}
