using System;
using System.Runtime.InteropServices;


namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// The status pointer is only valid during the callback; copy it out (for example with
    /// Marshal.PtrToStructure) before returning. Keep a reference to the delegate for as long as
    /// native code may call it, or the garbage collector can free it.
    /// </summary>
    public delegate int StatusCallback(uint deviceId, IntPtr device_status);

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

    public enum SensorStatus : ulong
    {
        NOPAPER,
        PAPERPRESENT,
        NOTAVAILABLE = 0xff
    }


    /// <summary>
    /// Pack = 1 lays fields out with no padding, so each Int32 after the ten sensor bytes starts at
    /// an odd offset; the layout must match the native struct byte for byte or every later field
    /// reads shifted.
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
        /// <summary>
        /// The b-prefixed Int32 fields are used as flags, read as zero or nonzero rather than as a
        /// marshalled bool.
        /// </summary>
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
        /// <summary>
        /// A single byte wedged between Int32 flags; moving or widening it shifts every field after
        /// it.
        /// </summary>
        public byte      SensorVoidPrintHead;
        public Int32      bPrintHeadReady;
        public Int32      bExternalCoverOpen;
        public Int32      bSkewDetected;
        public Int32      bPaperRemoved;
        /// <summary>
        /// ByValArray needs an array of exactly SizeConst elements when marshalling to native code;
        /// a null or shorter array fails, so allocate new byte[111] before passing the struct in.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 111)]
        public byte[] buffReserved;
    }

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
    /// FASTBLINKING is 4, not 3; values are not contiguous, so do not step through them
    /// arithmetically.
    /// </summary>
    public enum eLedBarLight : ulong
    {
        OFF = 0,
        ON,
        SLOWBLINKING,
        FASTBLINKING = 4
    }

    /// <summary>
    /// Channel values are single bits (1, 2, 4, 8), so several channels can be combined with
    /// bitwise OR, e.g. CHANNEL_1 | CHANNEL_3 = 5.
    /// </summary>
    public enum eLedBarChannel : ulong
    {
        CHANNEL_1 = 1,
        CHANNEL_2 = 2,
        CHANNEL_3 = 4,
        CHANNEL_4 = 8
    }

    /// <summary>
    /// Features are bit flags; enabling scanner and decoder is 1 | 4 = 5.
    /// </summary>
    public enum eChameleonFeatures : ulong
    {
        eChameleonFeatures_EnableScanner = 1,
        eChameleonFeatures_EnablePrinter = 2,
        eChameleonFeatures_EnableDecoder = 4
    }

    /// <summary>
    /// Several names share a value (DEFAULT = ERROR = 2, MAXIMUM = DEEP_DEBUG = 7), so converting a
    /// value back to a name can return either alias.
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
    /// Bit flags with gaps at bits 2, 3 and 7; combine with OR, e.g. eLog_Enable |
    /// eLog_Output_FileSystem = 0x11.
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

    public enum eCommunicationPort : ulong
    {
        USB = 0,
        ETHWIFI = 1,
        USB_AND_ETHWIFI = 2,
        ALL_PORTS = 255
    }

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

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sCcgDecodeResult
    {
        public uint decodeType;
        public uint result;
        public uint rows;
        public uint cols;
        /// <summary>
        /// Points into native memory; read data_length bytes from it with Marshal.Copy before the
        /// buffer is released.
        /// </summary>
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

    public enum eCHPaperStatus : ulong
    {
        NOT_PRESENT = 0,
        PRESENT
    }

    public enum eCHMoveMode : ulong
    {
        NO_MOVE = 0,
        EJECT,
        RETRACT,
        WAIT,
        NUM,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _sCHLoopParams
    {
        public UInt32 polling_status_time_ms;
        public UInt32 paper_min_time_free_ms;
        public UInt32 paper_min_time_cover_ms;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] unused;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct sCHDeviceHwStatus
    {
        public UInt32 hardware_error_flag;
        public UInt32 paper_jammed_flag;
        public UInt32 cover_open_flag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] unused;
    }
}
