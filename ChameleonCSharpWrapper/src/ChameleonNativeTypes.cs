/*
 * Declares the managed side of a native scanner library's interface: callback delegates the native
 * device loop calls, enums whose numbers travel in struct fields, and structs whose memory layout
 * matches the native structs byte for byte. Every struct is sequential with Pack = 1, so fields
 * sit back to back with no padding, and reordering or retyping a field shifts every later offset.
 * Every enum is declared ulong, but the struct fields that carry these values are byte, ushort,
 * UInt32 or int, so a value is cast down to the field's width when a struct is filled. Each
 * ByValArray field holds a fixed number of bytes inline, and an array assigned to it must have
 * that length for marshalling to succeed.
 */
using System;
using System.Runtime.InteropServices;


namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// A delegate passed to native code must stay referenced from managed code for as long as
    /// native code may call it; otherwise the garbage collector can collect it and the later call
    /// fails.
    /// </summary>
    public delegate int StatusCallback(uint deviceId, IntPtr device_status);

    /// <summary>
    /// Loop paper callback: paper_status points to the paper status (UInt32); the answer, an
    /// eCHScanMode, is written through scan_mode.
    /// </summary>
    public delegate int PaperCallback(uint deviceId, IntPtr paper_status, IntPtr scan_mode);

    /// <summary>
    /// Loop scan callback: the hardware status is only valid during the call; the answer, an
    /// eCHMoveMode, is written through move_after_scan.
    /// </summary>
    public delegate int ScanCallback(uint deviceId, IntPtr hardware_status, uint result_code, IntPtr move_after_scan);

    /// <summary>
    /// Values follow declaration order from 0, so NONE is 0 and RETAILER_SCAN_S2 is 9; inserting a
    /// member shifts every later value.
    /// </summary>
    public enum eDeviceModel : ulong
    {
        NONE,
        A4_SCANNER,
        A6_SCANNER,
        A6_PRO_SCANNER,
        A4_216_VOID_SCANNER,
        A4_SM_PAPERHANDLER,
        A4_SCAN_A4SE,
        SCAN105,
        KUBEIII_SCANNER,
        RETAILER_SCAN_S2
    }

    public enum eScannerType : ulong
    {
        A4 = 4,
        A6 = 6,
        MM80 = 80
    }

    /// <summary>
    /// NOPAPER is 0 and PAPERPRESENT is 1; all three values fit in a byte, the width of the Sensor
    /// fields of ScannerStatusStruct.
    /// </summary>
    public enum SensorStatus : ulong
    {
        NOPAPER,
        PAPERPRESENT,
        NOTAVAILABLE = 0xff
    }


    /// <summary>
    /// With Pack = 1 this is 186 bytes: ten sensor bytes at offsets 0 to 9, twelve Int32 flags from
    /// 10 to 57, SensorVoidPrintHead at 58, four Int32 flags starting at the odd offset 59, then
    /// 111 reserved bytes from 75.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct ScannerStatusStruct
    {
        public byte      SensorInputRightRight;
        public byte      SensorInputCenterRight;
        public byte      SensorInputCenterLeft;
        public byte      SensorInputLeftLeft;
        public byte      SensorInternalInputLeft;
        public byte      SensorInternalInputRight;
        public byte      SensorOutputRightRight;
        public byte      SensorOutputCenterRight;
        public byte      SensorOutputCenterLeft;
        public byte      SensorOutputLeftLeft;
        public Int32      bDoubleSheet;
        public Int32      bScanCanceled;
        public Int32      bScanInProgress;
        public Int32      bLoadingPaper;
        public Int32      bScannerCoverOpen;
        public Int32      bPaperJam;
        public Int32      bJAMPaperHeldBack;
        public Int32      bMotorOn;
        public Int32      bTicketOnEnterCenter;
        public Int32      bTicketOnEnterA4;
        public Int32      bTicketLoaded;
        public Int32      bTicketOnExit;
        public byte      SensorVoidPrintHead;
        public Int32      bPrintHeadReady;
        public Int32      bExternalCoverOpen;
        public Int32      bSkewDetected;
        public Int32      bPaperRemoved;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 111)]
        public byte[] buffReserved;
    }

    /// <summary>
    /// Three single-byte settings followed by 128 reserved bytes, 131 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UltrasonicParametersStruct
    {
        public byte bPeakFilter;
        public byte bADCThreshold;
        public byte bSpaceThreshold;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] reserved;
    }


    /// <summary>
    /// ON takes the implicit value 1; no member has the value 2 or 3.
    /// </summary>
    public enum eLedBarLight : ulong
    {
        OFF = 0,
        ON,
        SLOWBLINKING,
        FASTBLINKING = 4
    }

    /// <summary>
    /// Each value is a separate bit, so channels combine with OR, for example CHANNEL_1 | CHANNEL_3
    /// gives 5, and each channel stays recoverable.
    /// </summary>
    public enum eLedBarChannel : ulong
    {
        CHANNEL_1 = 1,
        CHANNEL_2 = 2,
        CHANNEL_3 = 4,
        CHANNEL_4 = 8
    }

    /// <summary>
    /// Each value is a separate bit; enabling the scanner and the decoder together gives 1 | 4 = 5.
    /// </summary>
    public enum eChameleonFeatures : ulong
    {
        eChameleonFeatures_EnableScanner = 1,
        eChameleonFeatures_EnablePrinter = 2,
        eChameleonFeatures_EnableDecoder = 4
    }

    /// <summary>
    /// CU_LOG_DEFAULT shares 2 with CU_LOG_ERROR and CU_LOG_MAXIMUM shares 7 with
    /// CU_LOG_DEEP_DEBUG, so ToString on those numbers may return either name.
    /// </summary>
    public enum eCuLogVerbosity : ulong
    {
        CU_LOG_DISABLED = 0,
        CU_LOG_FATAL = 1,
        CU_LOG_ERROR = 2,
        CU_LOG_DEFAULT = 2,
        CU_LOG_WARNING = 3,
        CU_LOG_INFO = 4,
        CU_LOG_FUNCTION = 5,
        CU_LOG_DEBUG = 6,
        CU_LOG_DEEP_DEBUG = 7,
        CU_LOG_MAXIMUM = 7,
    }

    /// <summary>
    /// eCcgDecodeType_NUM equals the count of the values before it, 0 to 2.
    /// </summary>
    public enum eCcgDecodeType : ulong
    {
        eCcgDecodeType_NULL      = 0,
        eCcgDecodeType_LeftWheel = 1,
        eCcgDecodeType_Marker    = 2,
        eCcgDecodeType_NUM       = 3,
    }

    public enum eCropPrecision : ulong
    {
        NORMAL   = 0,
        LOW      = 1,
        HIGHT    = 2,
        VERYHIGHT= 3,
    }

    /// <summary>
    /// Bits 2, 3 and 7 have no member; enabling logging to the file system gives 1 | 16 = 17.
    /// </summary>
    public enum eCuWorkingParameter : ulong
    {
        eLog_None             = 0,
        eLog_Enable           = (1 << 0),
        eLog_Enable_Images    = (1 << 1),
        eLog_Output_FileSystem= (1 << 4),
        eLog_Output_StdOut    = (1 << 5),
        eLog_Output_OS        = (1 << 6),
        eLog_Features_Backup  = (1 << 8),
    }

    /// <summary>
    /// These are separate codes rather than bits: USB_AND_ETHWIFI is 2, not USB | ETHWIFI, which
    /// would be 1.
    /// </summary>
    public enum eCommunicationPort : ulong
    {
        USB = 0,
        ETHWIFI = 1,
        USB_AND_ETHWIFI = 2,
        ALL_PORTS = 255
    }

    /// <summary>
    /// Eight int settings then 1024 reserved bytes, 1056 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sCcgLogParams
    {
        public int dVerbosity;
        public int dMaxLogSize;
        public int dMaxImgSize;
        public int dMaxLogLife;
        public int dMaxLogFifoLength;
        public int dMaxImgFifoSize;
        public int dShowWindows;
        public int dMaxLogFileNumber;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] reserved;
    }

    /// <summary>
    /// ptrData starts at offset 16 and is 4 or 8 bytes wide depending on process bitness, so this
    /// struct is 1048 bytes in a 32-bit process and 1052 in a 64-bit one. Reading the data means
    /// copying data_length bytes from ptrData, for example with Marshal.Copy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sCcgDecodeResult
    {
        public uint decodeType;
        public uint result;
        public uint rows;
        public uint cols;
        public IntPtr ptrData;
        public uint data_length;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] _unused;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sCcgDecodeData
    {
        public uint DecodeType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] reserved;
    }

    /// <summary>
    /// Seven int fields, 28 bytes, followed by 1024 unused bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sDecoderFieldPosition
    {
        public int scanLeft;
        public int scanTop;
        public int scanWidth;
        public int scanHeight;
        public int scanDpi;
        public int voidTop;
        public int voidHeight;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] unused;
    }

    public enum eCHScanMode : ulong
    {
        NO_SCAN = 0,
        SCAN
    }

    /// <summary>
    /// PaperCallback's paper_status points to a UInt32, so it is read as 32 bits before being
    /// compared with these values.
    /// </summary>
    public enum eCHPaperStatus : ulong
    {
        NOT_PRESENT = 0,
        PRESENT
    }

    /// <summary>
    /// NUM equals the count of the moves before it, 0 to 3.
    /// </summary>
    public enum eCHMoveMode : ulong
    {
        NO_MOVE = 0,
        EJECT,
        RETRACT,
        WAIT,
        NUM,
    }

    /// <summary>
    /// Three millisecond settings, 12 bytes, then 2048 unused bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _sCHLoopParams
    {
        public UInt32 polling_status_time_ms;
        public UInt32 paper_min_time_free_ms;
        public UInt32 paper_min_time_cover_ms;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] unused;
    }

    /// <summary>
    /// Since the hardware status given to ScanCallback is valid only during the call, it is copied
    /// into this struct inside the callback, for example with Marshal.PtrToStructure, before
    /// anything keeps it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sCHDeviceHwStatus
    {
        public UInt32 hardware_error_flag;
        public UInt32 paper_jammed_flag;
        public UInt32 cover_open_flag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] unused;
    }

    /// <summary>
    /// Result code of every native call. ErrorInvalidDecLicense repeats the value of
    /// DecoderLicenseInvalid.
    /// </summary>
    public enum CuResult : ulong
    {
        Success = 0,
        NotInitialized = 1,
        AlreadyInitialized = 2,
        DecoderNotSupported = 3,
        PrinterNotSupported = 4,
        DecoderLicenseInvalid = 5,
        ErrorInvalidDecLicense = DecoderLicenseInvalid,
        FirmwareLicenseInvalid = 6,
        ErrorNullLicense = 7,
        ErrorNullDecLicense = 8,
        LogPath = 9,
        LogError = 10,
        FileRead = 11,
        FileWrite = 12,
        FileFormat = 13,
        ParameterFromRegistry = 14,
        ParameterFromEnv = 15,
        ParameterFromFile = 16,
        ParameterInvalid = 17,
        ParameterBufferSize = 18,
        NullPointer = 19,
        DeviceNotConnected = 20,
        DeviceNotSupported = 21,
        DeviceInvalidID = 22,
        StatusPaperJam = 23,
        StatusPaperHeldBack = 24,
        StatusCoverOpen = 25,
        StatusDoubleSheet = 26,
        StatusSkewDetected = 27,
        MICRNotFound = 28,
        MICRDetectInProgress = 29,
        VoidError = 30,
        ScannerError = 31,
        ScannerBusy = 32,
        ScanNoDocumentScanned = 33,
        PaperNotPresent = 34,
        ScannerInconsistentData = 35,
        ScanWhilePrinting = 36,
        DeviceUpgradeError = 37,
        CheckFwBadVersionProtocol = 38,
        CommSyncronization = 39,
        CommError = 40,
        CommRequestNotValid = 41,
        DataNotAvailable = 42,
        ImageFormat = 43,
        ImageLoad = 44,
        DecodeNotSupported = 45,
        DecodeDataFormat = 46,
        DecodeNotFound = 47,
        DecodeSyncronization = 48,
        DeviceLoopActive = 49,
        DeviceLoopNotActive = 50,
        DeviceLoopScanNotActive = 51,
        /// <summary>
        /// Unknown sits far above the highest ordinary code, 51.
        /// </summary>
        Unknown = 0xffff,
    }

    /// <summary>
    /// Sides to scan: the front needs CisUp, the back CisDown.
    /// </summary>
    public enum ScanSide : ulong
    {
        /// <summary>
        /// SIDE_BACK_FRONT is SIDE_ONLY_FRONT | SIDE_ONLY_BACK, 1 | 2 = 3, so it needs both CisUp
        /// and CisDown; ScanParametersStruct carries the value in the byte wantedScanSide.
        /// </summary>
        SIDE_ONLY_FRONT = 1,
        SIDE_ONLY_BACK = 2,
        SIDE_BACK_FRONT = 3,
    }

    /// <summary>
    /// Scan resolution, valued in DPI.
    /// </summary>
    public enum ImageResolution : ulong
    {
        IR_100 = 100,
        IR_150 = 150,
        IR_200 = 200,
        IR_250 = 250,
        IR_300 = 300,
        IR_600 = 600,
    }

    public enum ImageFileFormat : ulong
    {
        IFF_RAW = 0,
        IFF_TIFF = 1,
        IFF_TIFF_COMP_RLE = 2,
        IFF_TIFF_COMP_LZW = 3,
        IFF_TIFF_COMP_CCITT4 = 4,
        IFF_TIFF_COMP_CCITT3 = 5,
        IFF_BMP = 6,
        IFF_PNG = 7,
        IFF_JPEG = 8,
        IFF_JPEG_NATIVE = 9,
    }

    /// <summary>
    /// Colour depth sent to the scanner: an ImageChannel in the high byte OR the bits per pixel in
    /// the low byte. PngRGBA is 24-bit colour.
    /// </summary>
    public enum ImageColorDepthType : ulong
    {
        /// <summary>
        /// Traced: 0x0118 has high byte 0x01 and low byte 0x18, which is 24 bits per pixel.
        /// </summary>
        PngRGBA = 0x0118,
    }

    /// <summary>
    /// Where the sheet goes after a scan: on and out, back to the top (where it waits and can be
    /// branded), or held inside.
    /// </summary>
    public enum FormStanding : ulong
    {
        /// <summary>
        /// The value is cast to the byte formStandingAfterScan in ScanParametersStruct.
        /// </summary>
        FS_MOVE_FRONT = 0,
        FS_MOVE_BACK = 1,
        FS_HOLD_TIGHT = 2,
    }

    /// <summary>
    /// Move of a present sheet: left sends it on and out, right brings it back to the top.
    /// </summary>
    public enum FormMovement : ulong
    {
        FM_MOVE_LEFT = 0,
        FM_MOVE_RIGHT = 1,
        Hold = 2,
    }

    /// <summary>
    /// Bits per pixel of a RAW image.
    /// </summary>
    public enum RAWBitDepth : ulong
    {
        /// <summary>
        /// These numbers are the low byte of an ImageColorDepthType; NIP_C_GREY | GREYSCALE_8BIT
        /// gives 0x0008.
        /// </summary>
        BLACK_AND_WHITE = 1,
        GREYSCALE_8BIT = 8,
        RGB_24BIT = 24,
    }

    /// <summary>
    /// Scanned channel; the values sit above the low byte so they can be ORed with the bits per
    /// pixel into an ImageColorDepthType.
    /// </summary>
    public enum ImageChannel : ulong
    {
        /// <summary>
        /// For example NIP_C_COLOR_AND_UV | RGB_24BIT gives 0x0618, which fits the ushort
        /// imageColorDepth.
        /// </summary>
        NIP_C_GREY = 0x0000,
        NIP_C_R = 0x0200,
        NIP_C_G = 0x0300,
        NIP_C_B = 0x0400,
        NIP_C_UV = 0x0500,
        NIP_C_COLOR_AND_UV = 0x0600,
    }

    /// <summary>
    /// Undefined leaves the device's setting as it is.
    /// </summary>
    public enum DoubleSheetDetectOpt : ulong
    {
        /// <summary>
        /// Cast to the UInt32 doubleSheetDetection in ScanParametersStruct.
        /// </summary>
        DS_OFF = 0,
        DS_1_VERY_HIGH = 1,
        DS_2_HIGH = 2,
        DS_3_LOW = 3,
        DS_4_VERY_LOW = 4,
        Undefined = 0xff,
    }

    /// <summary>
    /// BackUnchanged leaves the device's setting as it is.
    /// </summary>
    public enum PaperHeldBackDetectionOpt : ulong
    {
        PHB_OFF = 0,
        PHB_ON = 1,
        BackUnchanged = 0xff,
    }

    /// <summary>
    /// ByValTStr with CharSet.Ansi stores each string as 64 inline bytes, so a longer value is cut
    /// to 63 characters plus a terminator. The struct is 164 bytes: szSerialNumber at 12,
    /// scannerType at 76, szIPAddress at 88, dwIPPort at 152, and the four endpoint bytes at 160 to
    /// 163.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct ScannerDeviceStruct
    {
        public UInt32 dwDeviceID;
        public UInt32 dwVid;
        public UInt32 dwPid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szSerialNumber;
        public UInt32 scannerType;
        public UInt32 deviceModel;
        public UInt32 commPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szIPAddress;
        public UInt32 dwIPPort;
        public Int32 dFileDescriptor;
        public byte bUsbEnpointRx;
        public byte bUsbEnpointTx;
        public byte bUsbEnpointRx_RT;
        public byte bUsbEnpointTx_RT;
    }

    /// <summary>
    /// Eleven single-byte capability flags follow PaperMaxSize, so ScannerModel starts at offset 15
    /// and the struct is 21 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ScannerCapabilitiesStruct
    {
        public UInt32 PaperMaxSize;
        public byte bDoubleSheetSensor;
        public byte bPaperHeldBackCap;
        public byte bCoverOpenSensor;
        public byte bCisUp;
        public byte bCisDown;
        public byte bDoubleMotor;
        public byte bMICRDataCMC7Reader;
        public byte bLedBarPresent;
        public byte bRGBLedBar;
        public byte bHardwareDeskewingSupported;
        public byte bSkewDetectSupported;
        public UInt32 ScannerModel;
        public ushort voidPrinterWidthDots;
    }

    /// <summary>
    /// The caller allocates bytImageBuffer with dwImageBufferSize bytes; the native side fills it
    /// and the image fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ImageFromScannerStruct
    {
        /// <summary>
        /// A buffer from Marshal.AllocHGlobal must be released with Marshal.FreeHGlobal once the
        /// image has been copied out of it.
        /// </summary>
        public IntPtr bytImageBuffer;
        public UInt32 dwImageBufferSize;
        public UInt32 dwImageWidth;
        public UInt32 dwImageHeight;
        public ushort imageDepth;
        public byte imageFormat;
        public byte nScanSide;
        public UInt32 imageResolution;
    }

    /// <summary>
    /// cropPrecision holds an eCropPrecision cast to a byte; the struct is 2 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CropParametersStruct
    {
        public byte bCropThreshold;
        public byte cropPrecision;
    }

    /// <summary>
    /// Seven single-byte flags, 7 bytes, with no reserved tail.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ScannerStatusExtendedStruct
    {
        public byte bScanInProgress;
        public byte bEjectInProgress;
        public byte bRetractInProgress;
        public byte bCalibrationInProgress;
        public byte bErrorShortTicket;
        public byte bErrorLongTicket;
        public byte bErrorPitTickle;
    }

    /// <summary>
    /// dwLedChannel can hold an OR of eLedBarChannel bits and ledLight an eLedBarLight; each colour
    /// value is a byte, 0 to 255, and the struct is 15 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LedBarSettingStruct
    {
        public UInt32 dwLedChannel;
        public UInt32 ledLight;
        public Int32 bResetPreviousState;
        public byte RGB_Led_RedValue;
        public byte RGB_Led_GreenValue;
        public byte RGB_Led_BlueValue;
    }

    /// <summary>
    /// With Pack = 1 the offsets are: wantedScanSide 0, dwResolution 1, imageColorDepth 5,
    /// imageOutFormat 7, dwJpgQuality 8, formStandingAfterScan 20, doubleSheetDetection 21,
    /// paperHeldBackDetection 25, nBrightness 29, and the last three bytes from 37, 40 bytes in
    /// all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ScanParametersStruct
    {
        public byte wantedScanSide;
        public UInt32 dwResolution;
        public ushort imageColorDepth;
        public byte imageOutFormat;
        public UInt32 dwJpgQuality;
        public Int32 bCropDeskewing;
        public Int32 bHardwareDeskewing;
        public byte formStandingAfterScan;
        public UInt32 doubleSheetDetection;
        public UInt32 paperHeldBackDetection;
        public Int32 nBrightness;
        public Int32 bKeepLastImageInMemory;
        public byte nRetryMovementBeforeStartScan;
        public byte bPaperSkewDetection;
        public byte bDisableCalibrationCorrection;
    }
}

namespace ChameleonCSharpWrapper.NativeLibraryWrapper
{
    /// <summary>
    /// A status flag that a device may not have.
    /// </summary>
    public enum OptionalStatus : ulong
    {
        /// <summary>
        /// Same numbers as SensorStatus: NO is 0, YES is 1, NOTAVAILABLE is 0xff.
        /// </summary>
        NO,
        YES,
        NOTAVAILABLE = 0xff
    }
}
