/*
 * Holds fixed lookup tables between readable labels and the scanner wrapper's enum values, plus a
 * format-to-extension table and one conversion from standing to movement. The fields are static
 * readonly, so the references cannot be replaced, but the dictionaries themselves stay mutable and
 * are shared across the process. Indexer lookups throw on an unknown key, and key matching is
 * exact, including case and spaces.
 */
using System.Collections.Generic;
using ChameleonCSharpWrapper;

namespace Prj_ChameleonCSharpDemo
{
    public static class TypeConverter
    {

        /// <summary>
        /// ImageConverter.GetBitmapFromBytes uses the values of this table as the set of formats it
        /// can display, so adding a format here also makes it accepted there.
        /// </summary>
        public static readonly Dictionary<string, ImageFileFormat> StringToImageFileFormat = new Dictionary<string, ImageFileFormat>
        {
            { "RAW", ImageFileFormat.IFF_RAW },
            { "TIFF", ImageFileFormat.IFF_TIFF },
            { "TIFF_COMP_RLE", ImageFileFormat.IFF_TIFF_COMP_RLE },
            { "TIFF_COMP_LZW", ImageFileFormat.IFF_TIFF_COMP_LZW },
            { "TIFF_COMP_CCITT4", ImageFileFormat.IFF_TIFF_COMP_CCITT4 },
            { "TIFF_COMP_CCITT3", ImageFileFormat.IFF_TIFF_COMP_CCITT3 },
            { "BMP", ImageFileFormat.IFF_BMP },
            { "PNG", ImageFileFormat.IFF_PNG },
            { "JPEG", ImageFileFormat.IFF_JPEG },
            { "JPEG_NATIVE", ImageFileFormat.IFF_JPEG_NATIVE }
        };

        /// <summary>
        /// Several formats share an extension, so this map cannot be inverted back to a format.
        /// ImageLogger.SaveImageToFile treats a format missing from this table as unsupported and
        /// writes nothing.
        /// </summary>
        public static readonly Dictionary<ImageFileFormat, string> ImageFileFormatToFileFormat = new Dictionary<ImageFileFormat, string>
        {
            { ImageFileFormat.IFF_RAW, ".raw" },
            { ImageFileFormat.IFF_TIFF, ".tiff" },
            { ImageFileFormat.IFF_TIFF_COMP_RLE, ".tiff" },
            { ImageFileFormat.IFF_TIFF_COMP_LZW, ".tiff" },
            { ImageFileFormat.IFF_TIFF_COMP_CCITT4, ".tiff" },
            { ImageFileFormat.IFF_TIFF_COMP_CCITT3, ".tiff" },
            { ImageFileFormat.IFF_BMP, ".bmp" },
            { ImageFileFormat.IFF_PNG, ".png" },
            { ImageFileFormat.IFF_JPEG, ".jpeg" },
            { ImageFileFormat.IFF_JPEG_NATIVE, ".jpeg" }
        };

        /// <summary>
        /// FS_HOLD_TIGHT has no movement: formStandingToMovement returns null for it.
        /// </summary>
        public static readonly Dictionary<string, FormStanding> StringToFormStanding = new Dictionary<string, FormStanding>
        {
            { "Move Back", FormStanding.FS_MOVE_BACK },
            { "Move Forward", FormStanding.FS_MOVE_FRONT },
            { "Hold Ticket", FormStanding.FS_HOLD_TIGHT }
        };

        public static FormMovement? formStandingToMovement(FormStanding formStanding)
        {
            // Front maps to left and back maps to right. Every other standing, FS_HOLD_TIGHT
            // included, yields null, so callers must handle a missing movement.
            switch (formStanding)
            {
                case FormStanding.FS_MOVE_FRONT:
                    return FormMovement.FM_MOVE_LEFT;
                case FormStanding.FS_MOVE_BACK:
                    return FormMovement.FM_MOVE_RIGHT;
                default:
                    return null;
            }
        }

        public static readonly Dictionary<string, ScanSide> StringToScanSide = new Dictionary<string, ScanSide>
        {
            { "Only Back", ScanSide.SIDE_ONLY_BACK},
            { "Only Front", ScanSide.SIDE_ONLY_FRONT},
            { "Back And Front", ScanSide.SIDE_BACK_FRONT}
        };

        public static readonly Dictionary<string, ImageResolution> StringToImageResolution = new Dictionary<string, ImageResolution>
        {
            { "100 DPI", ImageResolution.IR_100 },
            { "150 DPI", ImageResolution.IR_150 },
            { "200 DPI", ImageResolution.IR_200 },
            { "250 DPI", ImageResolution.IR_250 },
            { "300 DPI", ImageResolution.IR_300 },
            { "600 DPI", ImageResolution.IR_600 }
        };

        /// <summary>
        /// Only the first two entries can be drawn by ImageConverter.ToBitmapFromRAW. For RAW
        /// images, GetBitmapFromBytes rejects Black And White with a warning dialog.
        /// </summary>
        public static readonly Dictionary<string, RAWBitDepth> StringToRAWBitDepth = new Dictionary<string, RAWBitDepth>
        {
            { "Greyscale 8 bit", RAWBitDepth.GREYSCALE_8BIT },
            { "Color 24 bit", RAWBitDepth.RGB_24BIT },
            { "Black And White", RAWBitDepth.BLACK_AND_WHITE}
        };

        public static readonly Dictionary<string, ImageChannel> StringToImageChannel = new Dictionary<string, ImageChannel>
        {
            { "Red", ImageChannel.NIP_C_R },
            { "Green", ImageChannel.NIP_C_G },
            { "Blue", ImageChannel.NIP_C_B },
            { "Grey", ImageChannel.NIP_C_GREY },
            { "Ultraviolet", ImageChannel.NIP_C_UV },
            { "Color and Ultraviolet", ImageChannel.NIP_C_COLOR_AND_UV },
        };

        /// <summary>
        /// The labels embed the level number, and levels 2 to 4 mention scanner A4, so the full
        /// label text, including the parentheses, is the key.
        /// </summary>
        public static readonly Dictionary<string, DoubleSheetDetectOpt> StringToDoubleSheetDetectOpt = new Dictionary<string, DoubleSheetDetectOpt>
        {
            { "Off", DoubleSheetDetectOpt.DS_OFF },
            { "1 (very high)", DoubleSheetDetectOpt.DS_1_VERY_HIGH },
            { "2 (high, scanner A4)", DoubleSheetDetectOpt.DS_2_HIGH },
            { "3 (low, scanner A4)", DoubleSheetDetectOpt.DS_3_LOW },
            { "4 (very low, scanner A4)", DoubleSheetDetectOpt.DS_4_VERY_LOW }
        };

        public static readonly Dictionary<string, PaperHeldBackDetectionOpt> StringToPaperHeldBackDetectionOpt = new Dictionary<string, PaperHeldBackDetectionOpt>
        {
            { "Off", PaperHeldBackDetectionOpt.PHB_OFF },
            { "On", PaperHeldBackDetectionOpt.PHB_ON }
        };

        /// <summary>
        /// Each label starts with its level number, 0 through 7, and the label marked Default is
        /// Error at level 2.
        /// </summary>
        public static readonly Dictionary<string, eCuLogVerbosity> StringToLogVerbosity = new Dictionary<string, eCuLogVerbosity>
        {
            { "0 - Disabled", eCuLogVerbosity.CU_LOG_DISABLED },
            { "1 - Fatal", eCuLogVerbosity.CU_LOG_FATAL },
            { "2 - Error (Default)", eCuLogVerbosity.CU_LOG_ERROR },
            { "3 - Warning", eCuLogVerbosity.CU_LOG_WARNING },
            { "4 - Info", eCuLogVerbosity.CU_LOG_INFO },
            { "5 - Function", eCuLogVerbosity.CU_LOG_FUNCTION },
            { "6 - Debug", eCuLogVerbosity.CU_LOG_DEBUG },
            { "7 - Deep debug", eCuLogVerbosity.CU_LOG_DEEP_DEBUG }
        };
    }
}
