/*
 * Character kinds with implicit values from DWARF = 0 to KING = 4.
 */
namespace UI
{
    public enum ECharacter
    {
        DWARF,
        PRINCESS,
        PRINCESS_BIG,
        KNIGHT,
        KING
    };
}
