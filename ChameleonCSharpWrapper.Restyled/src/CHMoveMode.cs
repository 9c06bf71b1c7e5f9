/*
 * Move modes stored as ulong values, counting up from NOMOVE at zero.
 */
namespace ChameleonCSharpWrapper;

public enum CHMoveMode : ulong
{
    NOMOVE = 0,
    EJECT,
    RETRACT,
    WAIT,
    NUM
}
