/*
 * Declares the entry points of the native library, grouped by library set-up, device, scan, paper
 * handling, settings, the scan loop and the decoder. It also holds two managed memory helpers that
 * TypeUtils uses. Callers pass device IDs by value and hand over unmanaged blocks as IntPtr for
 * anything the native side reads or fills. The caller therefore allocates and frees that memory
 * and reads results back itself, and casts each returned uint to CuResult, as LoopHandler does.
 */
using System;
using System.Runtime.InteropServices;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// P/Invoke declarations of the native CuChameleon library. Every function returns its CuResult
    /// code as a uint.
    /// </summary>
    internal static class ChameleonNative
    {
        /// <summary>
        /// The runtime resolves this name with its own library probing, adding the platform's
        /// extension such as .dll on Windows; every declaration below shares it.
        /// </summary>
        private const string Library = "CuChameleon";

        // Library
        [DllImport(Library)] internal static extern UInt32 InitLibrary(UInt32 features, UInt32 logVerbosity, string logFilePath, UInt32 workingParams);
        [DllImport(Library)] internal static extern UInt32 DeInitLibrary();
        /// <summary>
        /// Version text goes into a caller-owned buffer of bufferSize bytes; the IntPtr is passed
        /// by value, so the runtime copies nothing back and the caller reads the text from its own
        /// block.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 GetLibraryRelease(IntPtr buffer, UInt32 bufferSize);

        // Device
        [DllImport(Library)] internal static extern UInt32 Scanner_GetDevicesAvailable(IntPtr devices, IntPtr devicesCount, byte port, UInt32 searchTimeSpan, UInt32 reserved, IntPtr reservedPtr);
        /// <summary>
        /// Device IDs are plain UInt32 values, the same kind LoopHandler stores in DeviceID and
        /// passes to the loop calls.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 Scanner_Connect(UInt32 deviceId);
        [DllImport(Library)] internal static extern UInt32 Scanner_Disconnect(UInt32 deviceId);
        [DllImport(Library)] internal static extern UInt32 Scanner_IsOnline(UInt32 deviceId);
        /// <summary>
        /// The managed path string is marshalled by the default DllImport rules, as ANSI text since
        /// no CharSet is given, and the runtime frees its copy after the call.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 UpdateFirmware(UInt32 deviceId, string firmwarePath, UInt32 checkValidity);
        [DllImport(Library)] internal static extern UInt32 GetFirmwareRelease(UInt32 deviceId, IntPtr buffer, UInt32 bufferSize);
        [DllImport(Library)] internal static extern UInt32 GetHardwareRelease(UInt32 deviceId, IntPtr buffer, UInt32 bufferSize);
        [DllImport(Library)] internal static extern UInt32 GetModelRelease(UInt32 deviceId, IntPtr buffer, UInt32 bufferSize);
        [DllImport(Library)] internal static extern UInt32 HardwareReset(UInt32 deviceId);
        [DllImport(Library)] internal static extern UInt32 HardwareResetRT(UInt32 deviceId);
        [DllImport(Library)] internal static extern UInt32 Scanner_GetCapabilities(UInt32 deviceId, IntPtr capabilities);
        [DllImport(Library)] internal static extern UInt32 Scanner_GetStatus(UInt32 deviceId, IntPtr status);
        [DllImport(Library)] internal static extern UInt32 Scanner_GetStatusEx(UInt32 deviceId, IntPtr status, IntPtr statusExtended);

        // Scan
        [DllImport(Library)] internal static extern UInt32 Scanner_CheckParameters(UInt32 deviceId, IntPtr scanParameters);
        /// <summary>
        /// Besides the parameter block it takes two output locations for data lengths, which the
        /// caller must allocate and keep alive during the call.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 Scanner_StartScan(UInt32 deviceId, IntPtr scanParameters, IntPtr frontDataLength, IntPtr rearDataLength);
        [DllImport(Library)] internal static extern UInt32 Scanner_GetLastImageDataSize(UInt32 deviceId, IntPtr frontDataLength, IntPtr rearDataLength);
        [DllImport(Library)] internal static extern UInt32 Scanner_GetLastImageData(UInt32 deviceId, IntPtr frontImage, IntPtr rearImage);
        [DllImport(Library)] internal static extern UInt32 Scanner_ClearImagesData(UInt32 deviceId);
        [DllImport(Library)] internal static extern UInt32 Scanner_GetScanCounter(UInt32 deviceId, IntPtr counter);
        /// <summary>
        /// The threshold travels as a byte, so only 0 to 255 can be passed; the getter below takes
        /// an output pointer instead.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 Scanner_SetBWThreshold(UInt32 deviceId, byte threshold);
        [DllImport(Library)] internal static extern UInt32 Scanner_GetBWThreshold(UInt32 deviceId, IntPtr threshold);

        // Paper, branding, CMC7
        [DllImport(Library)] internal static extern UInt32 Scanner_MoveForm(UInt32 deviceId, byte movement);
        [DllImport(Library)] internal static extern UInt32 Scanner_Disengage(UInt32 deviceId, byte movement, UInt32 timeOut);
        /// <summary>
        /// Has the same parameter list as ScannerLoop_VoidAfterScan, for which LoopHandler passes 0
        /// as the reserved argument.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 Scanner_VoidTicket(UInt32 deviceId, IntPtr voidData, UInt32 voidDataSize, UInt32 yMovementDot, byte movementAfterVoid, UInt32 printDensity, UInt32 reserved);
        [DllImport(Library)] internal static extern UInt32 Scanner_GetVoidPrintedPaperLen(UInt32 deviceId, IntPtr length);
        /// <summary>
        /// The data length comes back through its own output pointer, separate from the buffer size
        /// the caller gives.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 Scanner_GetMICRData_CMC7(UInt32 deviceId, IntPtr buffer, UInt32 bufferSize, IntPtr dataLength);

        // Settings
        [DllImport(Library)] internal static extern UInt32 Scanner_GetUltrasonicParameters(UInt32 deviceId, IntPtr parameters);
        [DllImport(Library)] internal static extern UInt32 Scanner_SetUltrasonicParameters(UInt32 deviceId, IntPtr parameters);
        [DllImport(Library)] internal static extern UInt32 Scanner_SetLedBar(UInt32 deviceId, IntPtr setting);
        [DllImport(Library)] internal static extern UInt32 Scanner_SetCropParameters(UInt32 deviceId, IntPtr parameters);
        [DllImport(Library)] internal static extern UInt32 Scanner_GetCropParameters(UInt32 deviceId, IntPtr parameters);
        [DllImport(Library)] internal static extern UInt32 Scanner_SetRejectMargins(UInt32 deviceId, byte rejectMarginL, byte rejectMarginR);
        [DllImport(Library)] internal static extern UInt32 Scanner_SetNVParameter(UInt32 deviceId, ushort parameterId, UInt32 value);
        [DllImport(Library)] internal static extern UInt32 Scanner_Calibrate(UInt32 deviceId);

        // Loop
        [DllImport(Library)] internal static extern UInt32 ScannerLoop_Param_get(IntPtr loopParams);
        [DllImport(Library)] internal static extern UInt32 ScannerLoop_Param_set(IntPtr loopParams);
        /// <summary>
        /// The three delegates are marshalled as native function pointers that stay valid only
        /// while the delegate objects live, so the caller must hold them for the whole loop, as
        /// LoopHandler does in its callback properties.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 ScannerLoop_Start(UInt32 deviceId, IntPtr scanParameters, PaperCallback paperCallback, ScanCallback scanCallback, StatusCallback statusCallback);
        /// <summary>
        /// moveMode is the numeric value of eCHMoveMode, cast to UInt32 by
        /// LoopHandler.MoveAfterScan.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 ScannerLoop_MoveAfterScan(UInt32 deviceId, UInt32 moveMode);
        [DllImport(Library)] internal static extern UInt32 ScannerLoop_Stop(UInt32 deviceId);
        [DllImport(Library)] internal static extern UInt32 ScannerLoop_VoidAfterScan(UInt32 deviceId, IntPtr voidData, UInt32 voidDataSize, UInt32 yMovementDot, byte movementAfterVoid, UInt32 printDensity, UInt32 reserved);

        // Decoder
        [DllImport(Library)] internal static extern UInt32 Decoder_SetAssetsPath(IntPtr assetsPath);
        [DllImport(Library)] internal static extern UInt32 Decoder_GeneralParam_get(IntPtr paramName, IntPtr value);
        /// <summary>
        /// Setters take the value as Int32 by value, while the getter above takes an output
        /// pointer.
        /// </summary>
        [DllImport(Library)] internal static extern UInt32 Decoder_GeneralParam_set(IntPtr paramName, Int32 value);
        [DllImport(Library)] internal static extern UInt32 Decoder_GeneralParam_load(IntPtr filePath);
        [DllImport(Library)] internal static extern UInt32 Decoder_ExtractFieldPosition(IntPtr decodingResult, IntPtr fieldId, IntPtr fieldPosition);
        [DllImport(Library)] internal static extern UInt32 Decoder_AddCardFromFile(UInt32 deviceId, IntPtr filePath);
        [DllImport(Library)] internal static extern UInt32 Decoder_AddCardFromBuffer(UInt32 deviceId, IntPtr buffer);
        [DllImport(Library)] internal static extern UInt32 Decoder_LoadCardsFromPath(UInt32 deviceId, IntPtr folderPath);
        [DllImport(Library)] internal static extern UInt32 Decoder_ResetCards(UInt32 deviceId);
        [DllImport(Library)] internal static extern UInt32 Decoder_DeviceParam_get(UInt32 deviceId, IntPtr paramName, IntPtr value);
        [DllImport(Library)] internal static extern UInt32 Decoder_DeviceParam_set(UInt32 deviceId, IntPtr paramName, Int32 value);
        [DllImport(Library)] internal static extern UInt32 Decoder_DeviceParam_load(UInt32 deviceId, IntPtr filePath);
        [DllImport(Library)] internal static extern UInt32 Decoder_GetLastDecode(UInt32 deviceId, IntPtr decodeData, IntPtr resultSize);
        [DllImport(Library)] internal static extern UInt32 Decoder_GetLastDecodeResult(UInt32 deviceId, IntPtr decodeResult);

        /// <summary>
        /// Fills length bytes at destination with zeros.
        /// </summary>
        internal static void RtlZeroMemory(IntPtr destination, int length)
        {
            // A fresh managed array is all zeros, so copying it clears the target; length 0 copies
            // nothing, and a negative length throws before any write.
            Marshal.Copy(new byte[length], 0, destination, length);
        }

        /// <summary>
        /// Copies length bytes from source to destination.
        /// </summary>
        internal static void CopyMemory(IntPtr destination, IntPtr source, UInt32 length)
        {
            // Bytes go through a managed buffer, so even when source and destination overlap the
            // destination ends up with the source's original bytes; copying 4 bytes makes two
            // 4-byte copies.
            var buffer = new byte[length];
            Marshal.Copy(source, buffer, 0, (int)length);
            Marshal.Copy(buffer, 0, destination, (int)length);
        }
    }
}
