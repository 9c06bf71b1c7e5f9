/*
 * Pairs the images of side A and side B in public, writable fields.
 */
namespace ChameleonCSharpWrapper;

public class ScannerImages
{
    public ImageFromScanner SideA;
    public ImageFromScanner SideB;

    public ScannerImages(ImageFromScanner sideA, ImageFromScanner sideB)
    {
        SideA = sideA;
        SideB = sideB;
    }
}
