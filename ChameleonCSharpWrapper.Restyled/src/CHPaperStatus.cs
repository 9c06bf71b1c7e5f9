/*
 * Paper presence as a ulong: NOTPRESENT is zero and PRESENT is one.
 */
namespace ChameleonCSharpWrapper;

public enum CHPaperStatus : ulong
{
    NOTPRESENT = 0,
    PRESENT,
}
