/*
 * Converts between managed objects and their paired struct types in both directions. Input classes
 * take every value in their constructor and override ToStructEquivalent, so the base Pointer
 * property can wrap a freshly built struct in a TypeUtils.TPointer. Output classes start empty and
 * override FillWithStructEquivalent, which copies a returned struct into their properties, casting
 * numeric codes to enums and, in the status class, reading nonzero integers as true. Each subclass
 * overrides only one direction, so calling the other one throws NotSupportedException. The static
 * Empty helpers build unfilled pointer or array wrappers of the same struct type.
 */
using System;
using System.Text;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// Generic base that ties a managed class to one struct type; a subclass picks its direction by
    /// overriding either ToStructEquivalent (input) or FillWithStructEquivalent (output).
    /// </summary>
    public class BaseChameleonInputOutput<StructEquivalent>
    {
        /// <summary>
        /// Each read calls ToStructEquivalent again and wraps the result in a new TPointer, so two
        /// reads give two separate wrappers. On an output class such as CcgDecodeResult, which does
        /// not override ToStructEquivalent, reading this throws NotSupportedException.
        /// </summary>
        internal TypeUtils.TPointer<StructEquivalent> Pointer => StructEquivalentToPtr(ToStructEquivalent());

        /// <summary>
        /// Base version throws so that only classes that really build a struct can be turned into a
        /// pointer; input subclasses override it.
        /// </summary>
        internal virtual StructEquivalent ToStructEquivalent()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Wraps an already built struct; the in modifier passes the struct by read-only reference
        /// rather than copying it into the call.
        /// </summary>
        internal static TypeUtils.TPointer<StructEquivalent> StructEquivalentToPtr(in StructEquivalent structEquivalent) => new TypeUtils.TPointer<StructEquivalent>(structEquivalent);

        /// <summary>
        /// Base version throws; only output subclasses override it, so calling it on an input class
        /// such as ScanParameters fails with NotSupportedException.
        /// </summary>
        internal virtual void FillWithStructEquivalent(in StructEquivalent structEquivalent)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds a wrapper with no struct value supplied, for cases where there is no managed
        /// object to convert.
        /// </summary>
        internal static TypeUtils.TPointer<StructEquivalent> EmptyStructEquivalentPtr() => new TypeUtils.TPointer<StructEquivalent>();
        /// <summary>
        /// Builds an array wrapper for the given element count of the same struct type.
        /// </summary>
        internal static TypeUtils.TArrayPointer<StructEquivalent> EmptyStructEquivalentArray(int elements) => new TypeUtils.TArrayPointer<StructEquivalent>(elements);
    }

    /// <summary>
    /// Input-only settings: all values are fixed in the constructor, since the setters are private,
    /// and are sent on through ToStructEquivalent.
    /// </summary>
    public class CcgLogParameters : BaseChameleonInputOutput<sCcgLogParams>
    {
        public eCuLogVerbosity LoggerVerbosity { get; private set; }
        public int MaxLogSize { get; private set; }
        public int MaxImgSize { get; private set; }
        public int MaxLogLife { get; private set; }
        public int MaxLogFifoLength { get; private set; }
        public int MaxImgFifoSize { get; private set; }
        public int ShowWindows { get; private set; }
        public int MaxLogFileNumber { get; private set; }

        public CcgLogParameters(eCuLogVerbosity logVerbosity, int maxLogSize, int maxImgSize, int maxLogLife, int maxLogFifoLength, int maxImgFifoSize, int showWindows, int maxLogFileNumber)
        {
            LoggerVerbosity = logVerbosity;
            MaxLogSize = maxLogSize;
            MaxImgSize = maxImgSize;
            MaxLogLife = maxLogLife;
            MaxLogFifoLength = maxLogFifoLength;
            MaxImgFifoSize = maxImgFifoSize;
            ShowWindows = showWindows;
            MaxLogFileNumber = maxLogFileNumber;
        }

        /// <summary>
        /// Copies each property into the matching struct field with no range checks, so zero or
        /// negative sizes reach the struct unchanged.
        /// </summary>
        internal override sCcgLogParams ToStructEquivalent()
        {
            sCcgLogParams ret = new sCcgLogParams();
            
             // The verbosity enum is stored as its underlying integer value.
             ret.dVerbosity = (int)LoggerVerbosity;
             ret.dMaxLogSize = MaxLogSize;
             ret.dMaxImgSize = MaxImgSize;
             ret.dMaxLogLife = MaxLogLife;
             ret.dMaxLogFifoLength = MaxLogFifoLength;
             ret.dMaxImgFifoSize = MaxImgFifoSize;
             ret.dShowWindows = ShowWindows;
             ret.dMaxLogFileNumber = MaxLogFileNumber;

            return ret;
        }
    }

    /// <summary>
    /// Input wrapper carrying a single decode type value.
    /// </summary>
    public class CcgDecodeData : BaseChameleonInputOutput<sCcgDecodeData>
    {
        public eCcgDecodeType CcgDecodeType { get; private set; }

        public CcgDecodeData(eCcgDecodeType decodeType)
        {
            CcgDecodeType = decodeType;
        }

        internal override sCcgDecodeData ToStructEquivalent()
        {
            sCcgDecodeData ret = new sCcgDecodeData();
            
             // The enum is cast to its numeric value; a value with no named member is passed
             // through as that number.
             ret.DecodeType = (UInt32)CcgDecodeType;

            return ret;
        }
    }

    /// <summary>
    /// Input settings for one LED bar channel; the colour components are bytes, so each one is
    /// limited to 0 to 255 by its type.
    /// </summary>
    public class LedBarSetting : BaseChameleonInputOutput<LedBarSettingStruct>
    {
        public eLedBarChannel LedBarChannel { get; private set; }
        public eLedBarLight LedBarLight { get; private set; }
        public bool ResetPreviousState { get; private set; }
        public byte RGB_Led_RedValue { get; private set; }
        public byte RGB_Led_GreenValue { get; private set; }
        public byte RGB_Led_BlueValue { get; private set; }

        public LedBarSetting(eLedBarChannel ledBarChannel, eLedBarLight ledBarLight, bool resetPreviousState, byte rgb_Led_RedValue, byte rgb_Led_GreenValue, byte rgb_Led_BlueValue)
        {
            LedBarChannel = ledBarChannel;
            LedBarLight = ledBarLight;
            ResetPreviousState = resetPreviousState;
            RGB_Led_RedValue = rgb_Led_RedValue;
            RGB_Led_GreenValue = rgb_Led_GreenValue;
            RGB_Led_BlueValue = rgb_Led_BlueValue;
        }

        internal override LedBarSettingStruct ToStructEquivalent()
        {
            LedBarSettingStruct ret = new LedBarSettingStruct();
            
             ret.dwLedChannel = (uint)LedBarChannel;
             ret.ledLight = (uint)LedBarLight;
             // Convert.ToInt32 maps true to 1 and false to 0, which is how the struct stores this
             // flag.
             ret.bResetPreviousState = Convert.ToInt32(ResetPreviousState);
             ret.RGB_Led_RedValue = RGB_Led_RedValue;
             ret.RGB_Led_GreenValue = RGB_Led_GreenValue;
             ret.RGB_Led_BlueValue = RGB_Led_BlueValue;

            return ret;
        }
    }

    /// <summary>
    /// Input scan settings, fixed at construction and flattened into ScanParametersStruct with each
    /// value narrowed or widened to its field's width.
    /// </summary>
    public class ScanParameters : BaseChameleonInputOutput<ScanParametersStruct>
    {
        public ScanSide WantedScanSize { get; private set; }
        public ImageResolution Resolution { get; private set; }
        public ImageColorDepthType ColorDepthType { get; private set; }
        public ImageFileFormat Format { get; private set; }
        public uint JpegQuality { get; private set; }
        public bool CropDeskewing { get; private set; }
        public bool HardwareDeskewing { get; private set; }
        public FormStanding FormStandingAfterScan { get; private set; }
        public DoubleSheetDetectOpt DoubleSheetDetection { get; private set; }
        public PaperHeldBackDetectionOpt HeldBackDetectionOpt { get; private set; }
        public int Brightness { get; private set; }
        public bool KeepLastImageInMemory { get; private set; }
        public byte RetryMovementBeforeStartScan { get; private set; }
        public bool PaperSkewDetection { get; private set; }
        public bool DisableCalibrationCorrection { get; private set; }

        public ScanParameters(ScanSide wantedScanSize,
                              ImageResolution resolution,
                              ImageColorDepthType colorDepthType,
                              ImageFileFormat format,
                              uint jpegQuality,
                              bool cropDeskewing,
                              bool hardwareDeskewing,
                              FormStanding formStandingAfterScan,
                              DoubleSheetDetectOpt doubleSheetDetection,
                              PaperHeldBackDetectionOpt heldBackDetectionOpt,
                              int brightness,
                              bool keepLastImageInMemory,
                              byte retryMovementBeforeStartScan,
                              bool paperSkewDetection,
                              bool disableCalibrationCorrection)
        {
            WantedScanSize = wantedScanSize;
            Resolution = resolution;
            ColorDepthType = colorDepthType;
            Format = format;
            JpegQuality = jpegQuality;
            CropDeskewing = cropDeskewing;
            HardwareDeskewing = hardwareDeskewing;
            FormStandingAfterScan = formStandingAfterScan;
            DoubleSheetDetection = doubleSheetDetection;
            HeldBackDetectionOpt = heldBackDetectionOpt;
            Brightness = brightness;
            KeepLastImageInMemory = keepLastImageInMemory;
            RetryMovementBeforeStartScan = retryMovementBeforeStartScan;
            PaperSkewDetection = paperSkewDetection;
            DisableCalibrationCorrection = disableCalibrationCorrection;
        }

        /// <summary>
        /// Booleans go through Convert, which gives 1 or 0. The first flags use Int32 and the last
        /// two use Byte, matching the differing field types of the struct.
        /// </summary>
        internal override ScanParametersStruct ToStructEquivalent()
        {
            ScanParametersStruct ret = new ScanParametersStruct();
            
             // WantedScanSize fills the wantedScanSide field. Cast to Byte, only the enum's low
             // byte is kept in the default unchecked context, so a value of 256 would be stored as
             // 0.
             ret.wantedScanSide = (Byte)WantedScanSize;
             ret.dwResolution = (UInt32)Resolution;
             ret.imageColorDepth = (UInt16)ColorDepthType;
             ret.imageOutFormat = (Byte)Format;
             ret.dwJpgQuality = JpegQuality;
             ret.bCropDeskewing = Convert.ToInt32(CropDeskewing);
             ret.bHardwareDeskewing = Convert.ToInt32(HardwareDeskewing);
             ret.formStandingAfterScan = (Byte)FormStandingAfterScan;
             ret.doubleSheetDetection = (UInt32)DoubleSheetDetection;
             ret.paperHeldBackDetection = (UInt32)HeldBackDetectionOpt;
             // Brightness is copied without clamping, so any int, including a negative one,
             // reaches the struct.
             ret.nBrightness = Brightness;
             ret.bKeepLastImageInMemory = Convert.ToInt32(KeepLastImageInMemory);
             ret.nRetryMovementBeforeStartScan = RetryMovementBeforeStartScan;
             // Byte-sized flags: for example, true becomes 1 here, the same number the Int32 flags
             // above get, only stored in a single byte.
             ret.bPaperSkewDetection = Convert.ToByte(PaperSkewDetection);
             ret.bDisableCalibrationCorrection = Convert.ToByte(DisableCalibrationCorrection);

            return ret;
        }
    }

    /// <summary>
    /// Output-only result of a decode: it is filled from sCcgDecodeResult and has no
    /// ToStructEquivalent, so its Pointer property throws.
    /// </summary>
    public class CcgDecodeResult : BaseChameleonInputOutput<sCcgDecodeResult>
    {
        // INPUT 
        public eCcgDecodeType CcgDecodeType { get; private set; }

        // OUTPUT
        public CuResult ReturnCode { get; private set; }
        public uint Rows { get; private set; }
        public uint Cols { get; private set; }
        public string Data { get; private set; }
        /// <summary>
        /// Derived from the converted string rather than stored. Data "ABC" gives 3, and a null
        /// Data gives 0 instead of throwing.
        /// </summary>
        public uint DataLength => Data is not null ? (uint)Data.Length : 0;

        internal override void FillWithStructEquivalent(in sCcgDecodeResult structEquivalent)
        {
            // Raw numbers are cast to enums without validation, so an unknown code stays readable
            // as its number.
            CcgDecodeType = (eCcgDecodeType)structEquivalent.decodeType;
            ReturnCode = (CuResult)structEquivalent.result;
            Rows = structEquivalent.rows;
            Cols = structEquivalent.cols;
            // Builds the managed string from the result's data pointer and its stated length;
            // DataLength is then recomputed from this string.
            Data = TypeUtils.PointerToString(structEquivalent.ptrData, structEquivalent.data_length);
        }

        /// <summary>
        /// Prints only the decode type and the data; ReturnCode, Rows and Cols are left out.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"Decode type = {CcgDecodeType}");
            if (Data is not null)
            {
                // The label and the data go on separate lines, so multi-line data keeps its own
                // line breaks.
                builder.AppendLine("Data = ");
                builder.AppendLine(Data);
            }
            else
            {
                // A null Data is printed as the literal text "null" on the label line.
                builder.AppendLine("Data = null");
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// Output-only field geometry: seven integers copied unchanged from the struct, with no unit
    /// conversion.
    /// </summary>
    public class DecoderFieldPosition : BaseChameleonInputOutput<sDecoderFieldPosition>
    {
        // OUTPUT
        public int ScanLeft { get; private set; }
        public int ScanTop { get; private set; }
        public int ScanWidth { get; private set; }
        public int ScanHeight { get; private set; }
        public int ScanDpi { get; private set; }
        public int VoidTop { get; private set; }
        public int VoidHeight { get; private set; }

        /// <summary>
        /// Plain field-by-field copy; a field the struct leaves at zero shows up here as zero.
        /// </summary>
        internal override void FillWithStructEquivalent(in sDecoderFieldPosition structEquivalent)
        {
            ScanLeft = structEquivalent.scanLeft;
            ScanTop = structEquivalent.scanTop;
            ScanWidth = structEquivalent.scanWidth;
            ScanHeight = structEquivalent.scanHeight;
            ScanDpi = structEquivalent.scanDpi;
            VoidTop = structEquivalent.voidTop;
            VoidHeight = structEquivalent.voidHeight;
        }
    }

    /// <summary>
    /// Output-only hardware status whose three flags are kept as raw unsigned values rather than
    /// turned into booleans.
    /// </summary>
    public class CHDeviceHwStatus : BaseChameleonInputOutput<sCHDeviceHwStatus>
    {
        public uint HardwareErrorFlag { get; private set; }
        public uint PaperJammedFlag { get; private set; }
        public uint CoverOpenFlag { get; private set; }

        /// <summary>
        /// The values are copied as they come, so a flag of 2 stays 2 here, unlike ScannerStatus,
        /// which reduces such integers to true or false.
        /// </summary>
        internal override void FillWithStructEquivalent(in sCHDeviceHwStatus structEquivalent)
        {
            HardwareErrorFlag = structEquivalent.hardware_error_flag;
            PaperJammedFlag = structEquivalent.paper_jammed_flag;
            CoverOpenFlag = structEquivalent.cover_open_flag;
        }

        /// <summary>
        /// One line per flag in declaration order, each showing its raw number.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"HardwareErrorFlag = {HardwareErrorFlag}");
            builder.AppendLine($"PaperJammedFlag = {PaperJammedFlag}");
            builder.AppendLine($"CoverOpenFlag = {CoverOpenFlag}");

            return builder.ToString();
        }
    }

    /// <summary>
    /// Output-only scanner snapshot: each sensor reading becomes a SensorStatus enum value and each
    /// integer flag becomes a bool.
    /// </summary>
    public class ScannerStatus : BaseChameleonInputOutput<ScannerStatusStruct>
    {
        public SensorStatus SensorInputRightRight { get; private set; }
        public SensorStatus SensorInputCenterRight { get; private set; }
        public SensorStatus SensorInputCenterLeft { get; private set; }
        public SensorStatus SensorInputLeftLeft { get; private set; }
        public SensorStatus SensorInternalInputLeft { get; private set; }
        public SensorStatus SensorInternalInputRight { get; private set; }
        public SensorStatus SensorOutputRightRight { get; private set; }
        public SensorStatus SensorOutputCenterRight { get; private set; }
        public SensorStatus SensorOutputCenterLeft { get; private set; }
        public SensorStatus SensorOutputLeftLeft { get; private set; }
        public bool DoubleSheet { get; private set; }
        public bool ScanCanceled { get; private set; }
        public bool ScanInProgress { get; private set; }
        public bool LoadingPaper { get; private set; }
        public bool ScannerCoverOpen { get; private set; }
        public bool PaperJam { get; private set; }
        public bool JAMPaperHeldBack { get; private set; }
        public bool MotorOn { get; private set; }
        public bool TicketOnEnterCenter { get; private set; }
        public bool TicketOnEnterA4 { get; private set; }
        public bool TicketLoaded { get; private set; }
        public bool TicketOnExit { get; private set; }
        // PRINT
        public SensorStatus SensorVoidPrintHead { get; private set; }
        public bool PrintHeadReady { get; private set; }
        public bool ExternalCoverOpen { get; private set; }
        // SKEW
        public bool SkewDetected { get; private set; }
        public bool PaperRemoved { get; private set; }

        /// <summary>
        /// Writes every property, one per line in declaration order, with a space between name and
        /// value; enums print their member name, or their number if undefined.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"SensorInputRightRight {SensorInputRightRight}");
            builder.AppendLine($"SensorInputCenterRight {SensorInputCenterRight}");
            builder.AppendLine($"SensorInputCenterLeft {SensorInputCenterLeft}");
            builder.AppendLine($"SensorInputLeftLeft {SensorInputLeftLeft}");
            builder.AppendLine($"SensorInternalInputLeft {SensorInternalInputLeft}");
            builder.AppendLine($"SensorInternalInputRight {SensorInternalInputRight}");
            builder.AppendLine($"SensorOutputRightRight {SensorOutputRightRight}");
            builder.AppendLine($"SensorOutputCenterRight {SensorOutputCenterRight}");
            builder.AppendLine($"SensorOutputCenterLeft {SensorOutputCenterLeft}");
            builder.AppendLine($"SensorOutputLeftLeft {SensorOutputLeftLeft}");
            builder.AppendLine($"DoubleSheet {DoubleSheet}");
            builder.AppendLine($"ScanCanceled {ScanCanceled}");
            builder.AppendLine($"ScanInProgress {ScanInProgress}");
            builder.AppendLine($"LoadingPaper {LoadingPaper}");
            builder.AppendLine($"ScannerCoverOpen {ScannerCoverOpen}");
            builder.AppendLine($"PaperJam {PaperJam}");
            builder.AppendLine($"JAMPaperHeldBack {JAMPaperHeldBack}");
            builder.AppendLine($"MotorOn {MotorOn}");
            builder.AppendLine($"TicketOnEnterCenter {TicketOnEnterCenter}");
            builder.AppendLine($"TicketOnEnterA4 {TicketOnEnterA4}");
            builder.AppendLine($"TicketLoaded {TicketLoaded}");
            builder.AppendLine($"TicketOnExit {TicketOnExit}");
            builder.AppendLine($"SensorVoidPrintHead {SensorVoidPrintHead}");
            builder.AppendLine($"PrintHeadReady {PrintHeadReady}");
            builder.AppendLine($"ExternalCoverOpen {ExternalCoverOpen}");
            builder.AppendLine($"SkewDetected {SkewDetected}");
            builder.AppendLine($"PaperRemoved {PaperRemoved}");

            return builder.ToString();
        }

        internal override void FillWithStructEquivalent(in ScannerStatusStruct structEquivalent)
        {
            // Sensor codes are cast straight to SensorStatus; a code with no matching member keeps
            // its numeric value.
            SensorInputRightRight = (SensorStatus)structEquivalent.SensorInputRightRight;
            SensorInputCenterRight = (SensorStatus)structEquivalent.SensorInputCenterRight;
            SensorInputCenterLeft = (SensorStatus)structEquivalent.SensorInputCenterLeft;
            SensorInputLeftLeft = (SensorStatus)structEquivalent.SensorInputLeftLeft;
            SensorInternalInputLeft = (SensorStatus)structEquivalent.SensorInternalInputLeft;
            SensorInternalInputRight = (SensorStatus)structEquivalent.SensorInternalInputRight;
            SensorOutputRightRight = (SensorStatus)structEquivalent.SensorOutputRightRight;
            SensorOutputCenterRight = (SensorStatus)structEquivalent.SensorOutputCenterRight;
            SensorOutputCenterLeft = (SensorStatus)structEquivalent.SensorOutputCenterLeft;
            SensorOutputLeftLeft = (SensorStatus)structEquivalent.SensorOutputLeftLeft;
            // Any nonzero value counts as set: for example, 1 and 255 both give true, and only 0
            // gives false.
            DoubleSheet = structEquivalent.bDoubleSheet != 0;
            ScanCanceled = structEquivalent.bScanCanceled != 0;
            ScanInProgress = structEquivalent.bScanInProgress != 0;
            LoadingPaper = structEquivalent.bLoadingPaper != 0;
            ScannerCoverOpen = structEquivalent.bScannerCoverOpen != 0;
            PaperJam = structEquivalent.bPaperJam != 0;
            JAMPaperHeldBack = structEquivalent.bJAMPaperHeldBack != 0;
            MotorOn = structEquivalent.bMotorOn != 0;
            TicketOnEnterCenter = structEquivalent.bTicketOnEnterCenter != 0;
            TicketOnEnterA4 = structEquivalent.bTicketOnEnterA4 != 0;
            TicketLoaded = structEquivalent.bTicketLoaded != 0;
            TicketOnExit = structEquivalent.bTicketOnExit != 0;
            // The print-head sensor is stored between the ticket flags and the print flags, but it
            // is converted the same way as the other sensors.
            SensorVoidPrintHead = (SensorStatus)structEquivalent.SensorVoidPrintHead;
            PrintHeadReady = structEquivalent.bPrintHeadReady != 0;
            ExternalCoverOpen = structEquivalent.bExternalCoverOpen != 0;
            SkewDetected = structEquivalent.bSkewDetected != 0;
            PaperRemoved = structEquivalent.bPaperRemoved != 0;
        }
    }
}
