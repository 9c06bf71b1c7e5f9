/*
 * Scan mode as a ulong: NOSCAN is zero and SCAN is one.
 */
namespace ChameleonCSharpWrapper;

public enum CHScanMode : ulong
{
    NOSCAN = 0,
    SCAN
}
