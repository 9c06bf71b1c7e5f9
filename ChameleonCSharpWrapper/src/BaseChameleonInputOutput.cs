/*
 * Converts wrapper objects to and from the fixed-layout struct equivalents that cross into the
 * native scanner library. Input types (log parameters, decode request, LED bar setting, scan
 * parameters) override ToStructEquivalent, which casts enums to integer fields and turns booleans
 * into 1 or 0. The Pointer property then copies that struct into newly allocated unmanaged memory.
 * Output types (decode result, decoder field position, hardware status, scanner status) override
 * FillWithStructEquivalent, which copies a struct read back from native memory into read-only
 * properties. Each of these types overrides one direction only, and calling the other direction
 * throws NotImplementedException.
 */
using System;
using System.Text;
using static ChameleonCSharpWrapper.TypeUtils;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// Design pattern to convert data between managed C# and unmanaged data dll data
    /// </summary>
    /// <typeparam name="StructEquivalent">Equivalent data with same bit to bit in memory of original unmanaged structure</typeparam>
    public class BaseChameleonInputOutput<StructEquivalent>
    {
        /// <summary>
        /// Each read calls ToStructEquivalent and allocates a separate TPointer, so two reads give
        /// two native buffers. The buffer is freed only when that TPointer is finalized, so a
        /// caller must hold the returned object, and keep it alive with GC.KeepAlive, until the
        /// native call that reads DataPtr has returned.
        /// </summary>
        internal TPointer<StructEquivalent> Pointer
        {
            get {
                StructEquivalent managed = this.ToStructEquivalent();
                return StructEquivalentToPtr(managed);
            }
        }
        /// <summary>
        /// Input types override this to build the struct passed to native code. Output types leave
        /// it as is, so reading Pointer on them throws.
        /// </summary>
        internal virtual StructEquivalent ToStructEquivalent()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Allocates Marshal.SizeOf bytes of unmanaged memory and marshals the struct into it
        /// through the TPointer constructor.
        /// </summary>
        internal static TPointer<StructEquivalent> StructEquivalentToPtr (StructEquivalent structEquivalent)
        {
            return new TPointer<StructEquivalent>(structEquivalent);
        }
        /// <summary>
        /// Output types override this to copy fields out of a struct already read back from native
        /// memory. The in modifier passes the struct by read-only reference, so large structs are
        /// not copied on the call.
        /// </summary>
        internal virtual void FillWithStructEquivalent(in StructEquivalent structEquivalent)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a zero-filled unmanaged block of one struct's size for a native getter to write
        /// into. The result is then read back with AsManaged and handed to
        /// FillWithStructEquivalent, as GetLoopParameters does.
        /// </summary>
        internal static TPointer<StructEquivalent> EmptyStructEquivalentPtr()
        {
            return new TPointer<StructEquivalent>();
        }
        /// <summary>
        /// Allocates one contiguous zero-filled block of elements times the struct size. For
        /// example, 3 elements of a 12-byte struct take 36 bytes, and AsManaged later reads them
        /// back at offsets 0, 12 and 24.
        /// </summary>
        internal static TArrayPointer<StructEquivalent> EmptyStructEquivalentArray(int elements)
        {
            return new TArrayPointer<StructEquivalent>(elements);
        }
    }

    /// <summary>
    /// Holds logger settings that are sent to native code. It is input only: it is immutable after
    /// construction, and its values reach the library only through Pointer.
    /// </summary>
    public class CcgLogParameters : BaseChameleonInputOutput<sCcgLogParams>
    {
        public eCuLogVerbosity LoggerVerbosity
        {
            get; private set;
        }
        public Int32 MaxLogSize
        {
            get; private set;
        }
        public Int32 MaxImgSize
        {
            get; private set;
        }
        public Int32 MaxLogLife
        {
            get; private set;
        }
        public Int32 MaxLogFifoLength
        {
            get; private set;
        }
        public Int32 MaxImgFifoSize
        {
            get; private set;
        }
        public Int32 ShowWindows
        {
            get; private set;
        }
        public Int32 MaxLogFileNumber
        {
            get; private set;
        }
        /// <summary>
        /// Stores each argument as given, with no range or sign checks. Any limits on sizes, life
        /// or counts are left to the native side.
        /// </summary>
        public CcgLogParameters(eCuLogVerbosity logVerbosity, 
                                    Int32 maxLogSize, 
                                    Int32 maxImgSize,
                                    Int32 maxLogLife,
                                    Int32 maxLogFifoLength,
                                    Int32 maxImgFifoSize,
                                    Int32 showWindows,
                                    Int32 maxLogFileNumber)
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
        /// The verbosity enum is cast to its Int32 value, and every other property is copied
        /// unchanged into the field of the same meaning.
        /// </summary>
        internal override sCcgLogParams ToStructEquivalent()
        {
            return new sCcgLogParams()
            {
                dVerbosity = (Int32)LoggerVerbosity,
                dMaxLogSize = MaxLogSize,
                dMaxImgSize = MaxImgSize,
                dMaxLogLife = MaxLogLife,
                dMaxLogFifoLength = MaxLogFifoLength,
                dMaxImgFifoSize  = MaxImgFifoSize,
                dShowWindows = ShowWindows,
                dMaxLogFileNumber = MaxLogFileNumber
            };
        }
    }

    /// <summary>
    /// Decode request carrying only the decode type. It is input only.
    /// </summary>
    public class CcgDecodeData : BaseChameleonInputOutput<sCcgDecodeData>
    {
        public eCcgDecodeType CcgDecodeType
        {
            get; private set;
        }
        public CcgDecodeData(eCcgDecodeType decodeType)
        {
            CcgDecodeType = decodeType;
        }

        /// <summary>
        /// The enum is cast to its uint value, so an undefined enum value is passed through as its
        /// raw number.
        /// </summary>
        internal override sCcgDecodeData ToStructEquivalent()
        {
            return new sCcgDecodeData()
            {
                DecodeType = (uint)CcgDecodeType
            };
        }
    }

    /// <summary>
    /// LED bar command sent to native code. It is input only and immutable after construction.
    /// </summary>
    public class LedBarSetting : BaseChameleonInputOutput<LedBarSettingStruct>
    {
        public eLedBarChannel LedBarChannel
        {
            get; private set;
        }
        public eLedBarLight LedBarLight
        {
            get; private set;
        }
        public bool ResetPreviousState
        {
            get; private set;
        }
        public byte RGB_Led_RedValue
        {
            get; private set;
        }
        public byte RGB_Led_GreenValue
        {
            get; private set;
        }
        public byte RGB_Led_BlueValue
        {
            get; private set;
        }
        public LedBarSetting(eLedBarChannel ledBarChannel, 
                             eLedBarLight ledBarLight, 
                             bool resetPreviousState,
                             byte rgb_Led_RedValue,
                             byte rgb_Led_GreenValue,
                             byte rgb_Led_BlueValue)
        {
            LedBarChannel = ledBarChannel;
            LedBarLight = ledBarLight;
            ResetPreviousState = resetPreviousState;
            RGB_Led_RedValue = rgb_Led_RedValue;
            RGB_Led_GreenValue = rgb_Led_GreenValue;
            RGB_Led_BlueValue = rgb_Led_BlueValue;
        }

        /// <summary>
        /// Convert.ToInt32 turns ResetPreviousState into 1 for true or 0 for false. The three
        /// colour bytes, 0 to 255 each, are copied unchanged, and the channel and light enums are
        /// cast to uint.
        /// </summary>
        internal override LedBarSettingStruct ToStructEquivalent()
        {
            return new LedBarSettingStruct
            {
                dwLedChannel = (uint)LedBarChannel,
                ledLight = (uint)LedBarLight,
                bResetPreviousState = Convert.ToInt32 (ResetPreviousState),
                RGB_Led_RedValue = RGB_Led_RedValue,
                RGB_Led_GreenValue = RGB_Led_GreenValue,
                RGB_Led_BlueValue = RGB_Led_BlueValue
            };
        }
    }

    /* Call to ePic SDK function needs arguments to fill a specified data structure. This structure is the one 
    * and the ScanParameters abstract the Scan_Parameters structure to C# user.
    */

    /// <summary>
    /// Scanning parameters using to scan with <see cref="Scanner"/> object
    /// </summary>
    public class ScanParameters : BaseChameleonInputOutput<ScanParametersStruct>
    {
        ///<summary>
        /// Set to what sides you want to scan
        ///</summary>
        public ScanSide WantedScanSize
        {
            get; private set;
        }
        ///<summary>
        /// Set to what resolution you want to scan
        ///</summary>
        public ImageResolution Resolution
        {
            get; private set;
        }
        /// <summary>
        /// Set to what color depth you want to scan
        /// </summary>
        public ImageColorDepthType ColorDepthType
        {
            get; private set;
        }
        /// <summary>
        /// Set to what file format you want to scan
        /// </summary>
        public ImageFileFormat Format
        {
            get; private set;
        }
        ///<summary>
        /// Set to what file compression quality you want to scan        
        /// </summary>
        public uint JpegQuality
        {
            get; private set;
        }
        ///<summary>
        ///true to enable auto crop/deskew,false to disable ithis setting is also available into XML (AllowCropDeskewing)
        /// </summary>
        public bool CropDeskewing
        {
            get; private set;
        }
        public bool HardwareDeskewing
        {
            get; private set;
        }
        public FormStanding FormStandingAfterScan
        {
            get; private set;
        }
        ///<summary>
        /// Double sheet detection behaviour. This setting is also available into XML (AllowDoubleSheetDetection)
        ///</summary>
        public DoubleSheetDetectOpt DoubleSheetDetection
        {
            get; private set;
        }
        ///<summary>
        /// Paper held back behaviour
        ///</summary>
        public PaperHeldBackDetectionOpt HeldBackDetectionOpt
        {
            get; private set;
        }
        public int Brightness
        {
            get; private set;
        }
        ///<summary>
        /// true to keep last image in internal memory, false otherwise.
        ///</summary>
        public bool KeepLastImageInMemory
        {
            get; private set;
        }
        /// <summary>
        /// always 0 (obsolete)
        /// </summary>
        public byte RetryMovementBeforeStartScan
        {
            get; private set;
        }
        /// <summary>
        ///true to enable skew detection, false to disable this skew detection
        /// </summary>
        public bool PaperSkewDetection
        {
            get; private set;
        }
        /// <summary>
        /// true to disable calibration correction
        /// </summary>
        public bool DisableCalibrationCorrection
        {
            get; private set;
        }
        /// <summary>
        /// Default parameters use to scan with ePic Scanner
        /// </summary>
        /// <param name="wantedScanSize">PageSide enum that give you capacity to scan one or second side</param>
        /// <param name="resolution">A resolution use to scan</param>
        /// <param name="format">Format of image to scan</param>
        /// <param name="colorDepthType">Nb bits for pixel</param>
        /// <param name="jpegQuality">Determine the file compression if you scan in jpeg. The range is between 0 to 100</param>
        public ScanParameters(ScanSide wantedScanSize,
                              ImageResolution resolution,
                              ImageColorDepthType colorDepthType,
                              ImageFileFormat format,
                              UInt32 jpegQuality, 
                              bool cropDeskewing,
                              bool hardwareDeskewing,
                              FormStanding formStandingAfterScan,
                              DoubleSheetDetectOpt doubleSheetDetection,
                              PaperHeldBackDetectionOpt heldBackDetectionOpt,
                              Int32 brightness,
                              bool keepLastImageInMemory,
                              byte retryMovementBeforeStartScan,
                              bool paperSkewDetection,
                              bool disableCalibrationCorrection)
        {
            // Every argument is stored as given, without validation. For example, a JpegQuality
            // above the documented 0 to 100 range is still passed on unchanged.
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
        /// Enum casts narrow to each field's width: scan side, output format and form standing
        /// become byte, colour depth becomes ushort, and the others become uint. Because casts are
        /// unchecked by default, an enum value above 255 cast to byte keeps only its low 8 bits.
        /// Most booleans become Int32 1 or 0, but PaperSkewDetection and
        /// DisableCalibrationCorrection become byte 1 or 0, matching their narrower struct fields.
        /// </summary>
        internal override ScanParametersStruct ToStructEquivalent()
        {
            return new ScanParametersStruct()
            {
                wantedScanSide = (byte)WantedScanSize,
                dwResolution = (uint)Resolution,
                imageColorDepth = (ushort)ColorDepthType,
                imageOutFormat = (byte)Format,
                dwJpgQuality = JpegQuality,
                bCropDeskewing = Convert.ToInt32(CropDeskewing),
                bHardwareDeskewing = Convert.ToInt32(HardwareDeskewing),
                formStandingAfterScan = (byte)FormStandingAfterScan,
                doubleSheetDetection = (uint)DoubleSheetDetection,
                paperHeldBackDetection = (uint)HeldBackDetectionOpt,
                nBrightness = Brightness,
                bKeepLastImageInMemory = Convert.ToInt32(KeepLastImageInMemory),
                nRetryMovementBeforeStartScan = RetryMovementBeforeStartScan,
                bPaperSkewDetection = Convert.ToByte(PaperSkewDetection),
                bDisableCalibrationCorrection = Convert.ToByte(DisableCalibrationCorrection)
            };
        }
    }
    /// <summary>
    /// Decode output filled from a native result struct. The struct's data pointer and length are
    /// turned into a managed string at fill time, so the object holds no native memory afterwards.
    /// </summary>
    public class CcgDecodeResult : BaseChameleonInputOutput<sCcgDecodeResult>
    {
        public eCcgDecodeType CcgDecodeType
        {
            get; private set;
        }
         public CuResult ReturnCode
        {
            get; private set;
        }
        public UInt32 Rows
        {
            get; private set;
        }
        public UInt32 Cols
        {
            get; private set;
        }
        public string Data
        {
            get; private set;
        }
        public UInt32 DataLength
        {
            // Counts UTF-16 characters of the decoded string, not the native byte length. For
            // example, a single two-byte UTF-8 character gives 1 here while data_length was 2. A
            // null Data gives 0.
            get
            {
                if (Data != null) { return (UInt32)Data.Length; }
                else { return 0; }
            }
        }
        internal override void FillWithStructEquivalent(in sCcgDecodeResult structEquivalent)
        {
            CcgDecodeType = (eCcgDecodeType)structEquivalent.decodeType;
            // The native result is cast straight to CuResult, so an unknown code still produces an
            // enum value holding that raw number.
            ReturnCode = (CuResult)structEquivalent.result;
            Rows = structEquivalent.rows;
            Cols = structEquivalent.cols;
            // PointerToString copies data_length + 1 bytes, one more for the terminator, which
            // matches the decodeSize + 1 bytes that sCcgDecodeResultPtr allocates. It then decodes
            // them as UTF-8 and trims trailing NUL characters. For example, data_length 5 copies 6
            // bytes, and a zero final byte is removed. The pointer must therefore address at least
            // data_length + 1 readable bytes.
            Data = PointerToString(structEquivalent.ptrData, (UInt64)structEquivalent.data_length);
        }
        /// <summary>
        /// Prints the decode type, then the data on its own line, or the literal text null when no
        /// data was set.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Decode type = {CcgDecodeType}");
            if (Data != null)
            {
                sb.AppendLine($"Data = ");
                sb.AppendLine($"{Data}");
            }
            else
            {
                sb.AppendLine($"Data = null");
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Field position reported by the native decoder. Every value is copied verbatim with no unit
    /// conversion, so the coordinates are in whatever units the struct carries alongside ScanDpi.
    /// </summary>
    public class DecoderFieldPosition : BaseChameleonInputOutput<sDecoderFieldPosition>
    {
        public Int32 ScanLeft
        {
            get; private set;
        }
        public Int32 ScanTop
        {
            get; private set;
        }
        public Int32 ScanWidth
        {
            get; private set;
        }
        public Int32 ScanHeight
        {
            get; private set;
        }
        public Int32 ScanDpi
        {
            get; private set;
        }
        public Int32 VoidTop
        {
            get; private set;
        }
        public Int32 VoidHeight
        {
            get; private set;
        }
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
    /// Hardware status given to LoopHandler's status and scan callbacks, which create it through
    /// PointerToInstance and FillWithStructEquivalent. The flags are kept as raw UInt32 values
    /// rather than turned into booleans, so callers must test them against zero or a bit mask
    /// themselves.
    /// </summary>
    public class CHDeviceHwStatus : BaseChameleonInputOutput<sCHDeviceHwStatus>
    {
        public UInt32 HardwareErrorFlag
        {
            get; private set;
        }
        public UInt32 PaperJammedFlag
        {
            get; private set;
        }
        public UInt32 CoverOpenFlag
        {
            get; private set;
        }
        /// <summary>
        /// Each flag is copied as is, so any bits beyond a simple 0 or 1 are kept.
        /// </summary>
        internal override void FillWithStructEquivalent(in sCHDeviceHwStatus structEquivalent)
        {
            HardwareErrorFlag = structEquivalent.hardware_error_flag;
            PaperJammedFlag = structEquivalent.paper_jammed_flag;
            CoverOpenFlag = structEquivalent.cover_open_flag;
        }
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"HardwareErrorFlag = {HardwareErrorFlag}");
            sb.AppendLine($"PaperJammedFlag = {PaperJammedFlag}");
            sb.AppendLine($"CoverOpenFlag = {CoverOpenFlag}");
            return sb.ToString();
        }
    }

    /// <summary>
    /// Full scanner sensor and state snapshot. It is output only: sensor positions become
    /// SensorStatus enums, and every other native flag becomes a boolean.
    /// </summary>
    public class ScannerStatus : BaseChameleonInputOutput<ScannerStatusStruct>
    {
        public SensorStatus SensorInputRightRight
        {
            get; private set;
        }
        public SensorStatus SensorInputCenterRight
        {
            get; private set;
        }
        public SensorStatus SensorInputCenterLeft
        {
            get; private set;
        }
        public SensorStatus SensorInputLeftLeft
        {
            get; private set;
        }
        public SensorStatus SensorInternalInputLeft
        {
            get; private set;
        }
        public SensorStatus SensorInternalInputRight
        {
            get; private set;
        }

        public SensorStatus SensorOutputRightRight
        {
            get; private set;
        }
        public SensorStatus SensorOutputCenterRight
        {
            get; private set;
        }
        public SensorStatus SensorOutputCenterLeft
        {
            get; private set;
        }
        public SensorStatus SensorOutputLeftLeft
        {
            get; private set;
        }
        public bool DoubleSheet
        {
            get; private set;
        }
        public bool ScanCanceled
        {
            get; private set;
        }
        public bool ScanInProgress
        {
            get; private set;
        }
        public bool LoadingPaper
        {
            get; private set;
        }
        public bool ScannerCoverOpen
        {
            get; private set;
        }
        public bool PaperJam
        {
            get; private set;
        }
        public bool JAMPaperHeldBack
        {
            get; private set;
        }
        public bool MotorOn
        {
            get; private set;
        }
        public bool TicketOnEnterCenter
        {
            get; private set;
        }
        public bool TicketOnEnterA4
        {
            get; private set;
        }
        public bool TicketLoaded
        {
            get; private set;
        }
        public bool TicketOnExit
        {
            get; private set;
        }
        public SensorStatus SensorVoidPrintHead
        {
            get; private set;
        }
        public bool PrintHeadReady
        {
            get; private set;
        }
        public bool ExternalCoverOpen
        {
            get; private set;
        }
        public bool SkewDetected
        {
            get; private set;
        }
        public bool PaperRemoved
        {
            get; private set;
        }
                
        /// <summary>
        /// Writes one line per property, grouped in the same order as FillWithStructEquivalent
        /// assigns them, so the output can be checked field by field against the native struct.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"SensorInputRightRight {SensorInputRightRight}");
            sb.AppendLine($"SensorInputCenterRight {SensorInputCenterRight}");
            sb.AppendLine($"SensorInputCenterLeft {SensorInputCenterLeft}");
            sb.AppendLine($"SensorInputLeftLeft {SensorInputLeftLeft}");
            sb.AppendLine($"SensorInternalInputLeft {SensorInternalInputLeft}");
            sb.AppendLine($"SensorInternalInputRight {SensorInternalInputRight}");

            sb.AppendLine($"SensorOutputRightRight {SensorOutputRightRight}");
            sb.AppendLine($"SensorOutputCenterRight {SensorOutputCenterRight}");
            sb.AppendLine($"SensorOutputCenterLeft {SensorOutputCenterLeft}");
            sb.AppendLine($"SensorOutputLeftLeft {SensorOutputLeftLeft}");
            sb.AppendLine($"DoubleSheet {DoubleSheet}");

            sb.AppendLine($"ScanCanceled {ScanCanceled}");
            sb.AppendLine($"ScanInProgress {ScanInProgress}");
            sb.AppendLine($"LoadingPaper {LoadingPaper}");
            sb.AppendLine($"ScannerCoverOpen {ScannerCoverOpen}");
            sb.AppendLine($"PaperJam {PaperJam}");
            sb.AppendLine($"JAMPaperHeldBack {JAMPaperHeldBack}");
            sb.AppendLine($"MotorOn {MotorOn}");

            sb.AppendLine($"TicketOnEnterCenter {TicketOnEnterCenter}");
            sb.AppendLine($"TicketOnEnterA4 {TicketOnEnterA4}");
            sb.AppendLine($"TicketLoaded {TicketLoaded}");
            sb.AppendLine($"TicketOnExit {TicketOnExit}");

            sb.AppendLine($"SensorVoidPrintHead {SensorVoidPrintHead}");
            sb.AppendLine($"PrintHeadReady {PrintHeadReady}");
            sb.AppendLine($"ExternalCoverOpen {ExternalCoverOpen}");
            sb.AppendLine($"SkewDetected {SkewDetected}");
            sb.AppendLine($"PaperRemoved {PaperRemoved}");
            return sb.ToString();
        }

        internal override void FillWithStructEquivalent(in ScannerStatusStruct structEquivalent)
        {
            // Sensor fields are cast to SensorStatus without checking that the value is defined,
            // so an unknown reading shows up as its number in ToString.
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
            // Any nonzero byte counts as true. For example, a raw value of 2 gives DoubleSheet
            // true, the same as 1, and this rule applies to every b-prefixed flag below.
            DoubleSheet = (structEquivalent.bDoubleSheet != 0);

            ScanCanceled = (structEquivalent.bScanCanceled!= 0);
            ScanInProgress = (structEquivalent.bScanInProgress != 0);
            LoadingPaper = (structEquivalent.bLoadingPaper!= 0);
            ScannerCoverOpen = (structEquivalent.bScannerCoverOpen != 0);
            PaperJam = (structEquivalent.bPaperJam!= 0);
            JAMPaperHeldBack = (structEquivalent.bJAMPaperHeldBack != 0);
            MotorOn = (structEquivalent.bMotorOn != 0);

            TicketOnEnterCenter = (structEquivalent.bTicketOnEnterCenter != 0);
            TicketOnEnterA4 = (structEquivalent.bTicketOnEnterA4 != 0);
            TicketLoaded = (structEquivalent.bTicketLoaded != 0);
            TicketOnExit = (structEquivalent.bTicketOnExit != 0);

            // The print head void sensor is an enum like the paper-path sensors above, not a
            // boolean flag, so it is cast rather than compared with zero.
            SensorVoidPrintHead = (SensorStatus)structEquivalent.SensorVoidPrintHead;
            PrintHeadReady = (structEquivalent.bPrintHeadReady != 0);
            ExternalCoverOpen = (structEquivalent.bExternalCoverOpen != 0);
            SkewDetected = (structEquivalent.bSkewDetected != 0);
            PaperRemoved = (structEquivalent.bPaperRemoved != 0);
        }
    }
}
