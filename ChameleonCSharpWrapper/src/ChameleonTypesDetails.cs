/*
 * Provides static helpers for result and image types. One maps each CuResult to a readable English
 * message. The other extracts the bits per pixel from an ImageColorDepthType value by keeping only
 * its low byte.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using static ChameleonCSharpWrapper.TypeUtils;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// Stateless: both methods depend only on their argument.
    /// </summary>
    public static class ChameleonTypesDetails
    {
        /// <summary>
        /// Returns a fixed message for each code. Any value that is not listed, including an
        /// integer cast to CuResult with no matching case, falls through to the default and yields
        /// the same text as CuResult.Unknown.
        /// </summary>
        public static string GetErrorDescrition(CuResult value)
        {
            string result;
            switch (value)
            {
                // Success also maps to a message, so callers can log the text of any returned code
                // without first checking for failure.
                case CuResult.Success:
                    result = "No error";
                    break;
                case CuResult.NotInitialized:
                    result = "Not initialized";
                    break;
                case CuResult.AlreadyInitialized:
                    result = "Already initialized. Please deinitilize before re-initialize";
                    break;
                case CuResult.DecoderNotSupported:
                    result = "Decoder is not supported";
                    break;
                case CuResult.PrinterNotSupported:
                    result = "Printer is not supported";
                    break;
                case CuResult.DecoderLicenseInvalid:
                    result = "Decoder software license not valid";
                    break;
                case CuResult.FirmwareLicenseInvalid:
                    result = "Firmware license not valid";
                    break;
                case CuResult.LogPath:
                    result = "Log path not accessible";
                    break;
                case CuResult.LogError:
                    result = "Log message not sent for internal error";
                    break;
                case CuResult.FileRead:
                    result = "Read File error";
                    break;
                case CuResult.FileWrite:
                    result = "Write file error";
                    break;
                case CuResult.FileFormat:
                    result = "Wrong File format";
                    break;
                // The messages for these three codes name a source of initialization parameters
                // rather than describing a fault.
                case CuResult.ParameterFromRegistry:
                    result = "Init params from registry";
                    break;
                case CuResult.ParameterFromEnv:
                    result = "Init params from environment variables";
                    break;
                case CuResult.ParameterFromFile:
                    result = "Init params from file";
                    break;
                case CuResult.ParameterInvalid:
                    result = "Parameter not valid";
                    break;
                // The message refers to output buffer capacity, which for the string getters is
                // the stringLength argument that sizes the StringPointer.
                case CuResult.ParameterBufferSize:
                    result = "Parameter output buffer size too small";
                    break;
                case CuResult.NullPointer:
                    result = "Null pointer";
                    break;
                // This message names ConnectScanner as the likely missing step, so the text needs
                // updating if that call is renamed.
                case CuResult.DeviceNotConnected:
                    result = "Device is closed. Did you forget ConnectScanner?";
                    break;
                case CuResult.DeviceNotSupported:
                    result = "Device model not supported";
                    break;
                case CuResult.DeviceInvalidID:
                    result = "Invalid device ID.";
                    break;
                case CuResult.StatusPaperJam:
                    result = "Paper jam";
                    break;
                case CuResult.StatusPaperHeldBack:
                    result = "The paper has been held back by the user";
                    break;
                case CuResult.StatusCoverOpen:
                    result = "Impossible to perform the requested operation. The scanner cover is open";
                    break;
                case CuResult.StatusDoubleSheet:
                    result = "It is not possible to perform or complete the current operation. Scanner found double sheet";
                    break;
                case CuResult.StatusSkewDetected:
                    result = "Impossible to perform the requested operation. The scanner detected a skew.";
                    break;
                case CuResult.MICRNotFound:
                    result = "Magnetic ink character recognition failed. Data not found or not detected";
                    break;
                case CuResult.MICRDetectInProgress:
                    result = "Magnetic ink character recognition in progress";
                    break;
                case CuResult.VoidError:
                    result = "Unexpected error during void operation";
                    break;
                case CuResult.ScannerError:
                    result = "Scanner answer is an error code, or the scanner is in an error state";
                    break;
                case CuResult.ScannerBusy:
                    result = "The scanner is busy. Probably a scan job is in progress";
                    break;
                case CuResult.ScanNoDocumentScanned:
                    result = "No document has been scanned for this side";
                    break;
                case CuResult.PaperNotPresent:
                    result = "Operation not performed: non paper loaded";
                    break;
                case CuResult.ScannerInconsistentData:
                    result = "Data returned by the last/current scan job are inconsistent";
                    break;
                case CuResult.ScanWhilePrinting:
                    result = "Scanner job interrupted by printer job";
                    break;
                case CuResult.DeviceUpgradeError:
                    result = "Error during firmware upgrade operation";
                    break;
                case CuResult.CommSyncronization:
                    result = "Communication synchronization error";
                    break;
                case CuResult.CommError:
                    result = "Communication error";
                    break;
                case CuResult.CommRequestNotValid:
                    result = "Invalid request";
                    break;
                case CuResult.DataNotAvailable:
                    result = "The data requested are no longer available";
                    break;
                case CuResult.ImageFormat:
                    result = "Image format not supported";
                    break;
                case CuResult.ImageLoad:
                    result = "Image load error";
                    break;
                case CuResult.DecodeNotSupported:
                    result = "Type of decoding not valid or not supported";
                    break;
                case CuResult.DecodeDataFormat:
                    result = "Input data format is not valid";
                    break;
                case CuResult.DecodeNotFound:
                    result = "Model not found or not recognized";
                    break;
                case CuResult.DecodeSyncronization:
                    result = "Decoder synchronization error";
                    break;
                case CuResult.DeviceLoopActive:
                    result = "Operation not available because device automation loop is active";
                    break;
                case CuResult.DeviceLoopNotActive:
                    result = "Operation not available because device automation loop is not active";
                    break;
                case CuResult.DeviceLoopScanNotActive:
                    result = "device automation loop active but device is not in scanning state";
                    break;
                // Unknown and default share the same text, so the string alone cannot tell an
                // explicit Unknown apart from an unmapped code; compare the CuResult itself when
                // that matters.
                case CuResult.Unknown:
                    result = "Unknown error";
                    break;
                default:
                    result = "Unknown error";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Keeps only the low 8 bits of the enum value and discards the rest. For example, a value
        /// of 0x0318 gives 0x18, which is 24, so any information stored in the higher bits never
        /// reaches the returned byte.
        /// </summary>
        public static byte ConvertImageColorDepthToBpp(ImageColorDepthType depthType)
        {
            return (byte)((ulong)depthType & 0xff);
        }
    }
}
