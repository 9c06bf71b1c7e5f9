using System;
using System.Runtime.InteropServices;
using System.Text;

using Byte = System.Byte;
using Uint = System.UInt32;
using Ushort = System.UInt16;
using Int = System.Int32;
using Char = System.Char;

namespace ChameleonCSharpWrapper
{
    internal static class TypeUtils
    {
        internal static string PointerToString(IntPtr stringPointer, UInt64 stringSize)
        {
            var bytes = new byte[stringSize + 1];

            // Copies stringSize + 1 bytes, so the native buffer must hold at least one byte past
            // the reported length. The extra byte and any trailing zero bytes are removed by the
            // TrimEnd below.
            Marshal.Copy(stringPointer, bytes, 0, bytes.Length);

            // The bytes are decoded as UTF-8 and the trailing '\0' characters are stripped, so a
            // string that reaches the full length with no terminator still comes back whole. With
            // a size of 0 the result is the empty string.
            return Encoding.UTF8.GetString(bytes).TrimEnd(new char[] { '\0' });
        }

        internal static void CopyTToPointer<T>(IntPtr target, T value)
        {
            // A temporary unmanaged copy of the value is made and then copied into target. The
            // temporary block is freed only when the TPointer finalizer runs, so it is kept alive
            // until the copy ends.
            var sourcePtr = new TPointer<T>(value);

            // Exactly TSize bytes are written, so target must point at memory of at least
            // Marshal.SizeOf<T>() bytes. For uint that is 4 bytes.
            ChameleonNative.CopyMemory(target, sourcePtr.DataPtr, ((uint)TPointer<T>.TSize));
            GC.KeepAlive(sourcePtr);
        }

        /// <summary>
        /// Nothing here sets Length or DataPtr, so both stay at their defaults unless they are
        /// assigned by reflection or interop.
        /// </summary>
        internal class StringPointer
        {
            internal UInt64 Length { get; private set; }

            internal IntPtr DataPtr { get; private set; }

            internal string AsManagedString() => PointerToString(DataPtr, Length);

            /// <summary>
            /// The finalizer frees DataPtr with FreeHGlobal, so whatever is stored there must have
            /// come from AllocHGlobal.
            /// </summary>
            ~StringPointer()
            {
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        /// <summary>
        /// This owns two unmanaged blocks: the image buffer and the struct that points at it. Both
        /// are freed together in the finalizer, so the wrapper must stay reachable for as long as
        /// native code uses DataPtr.
        /// </summary>
        internal class ImageFromScannerStructPointer
        {
            private ImageFromScannerStruct imageFromScannerStruct;
            internal IntPtr DataPtr { get; private set; } = IntPtr.Zero;

            internal ImageFromScannerStructPointer(int imageSize)
            {
                imageFromScannerStruct = new ImageFromScannerStruct();
                // With imageSize 0 or negative no buffer is allocated. bytImageBuffer then keeps
                // its default value and dwImageBufferSize stays 0.
                if (imageSize > 0)
                {
                    imageFromScannerStruct.dwImageBufferSize = (uint)imageSize;
                    imageFromScannerStruct.bytImageBuffer = Marshal.AllocHGlobal(imageSize);

                    // The buffer is zeroed so that bytes the native side does not write read as
                    // zero.
                    ChameleonNative.RtlZeroMemory(imageFromScannerStruct.bytImageBuffer, imageSize);
                }

                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<ImageFromScannerStruct>());

                // fDeleteOld is true while DataPtr holds freshly allocated, uninitialised memory.
                // This is only harmless if the struct has no reference-type fields for the
                // marshaller to free.
                Marshal.StructureToPtr(imageFromScannerStruct, DataPtr, true);
            }

            /// <summary>
            /// Reads the struct back from unmanaged memory. This picks up whatever the native call
            /// wrote, including its data length and buffer pointer.
            /// </summary>
            internal ImageFromScannerStruct AsManaged() => (ImageFromScannerStruct)Marshal.PtrToStructure(DataPtr, typeof(ImageFromScannerStruct));

            ~ImageFromScannerStructPointer()
            {
                // bytImageBuffer is the pointer captured at construction. If the native side swaps
                // the pointer inside DataPtr, the swapped pointer is not the one freed here.
                Marshal.FreeHGlobal(imageFromScannerStruct.bytImageBuffer);
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        /// <summary>
        /// This has the same layout as ImageFromScannerStructPointer, but the data buffer is
        /// decodeSize + 1 bytes long. The extra zeroed byte matches the extra byte that
        /// PointerToString reads.
        /// </summary>
        internal class sCcgDecodeResultPtr
        {
            private sCcgDecodeResult decoderResult;
            internal IntPtr DataPtr { get; private set; } = IntPtr.Zero;

            internal sCcgDecodeResultPtr(int decodeSize)
            {
                decoderResult = new sCcgDecodeResult();
                if (decodeSize > 0)
                {
                    decoderResult.data_length = (uint)decodeSize;
                    // For example, decodeSize 10 allocates 11 bytes and sets data_length to 10.
                    // PointerToString can then copy 11 bytes without leaving the block.
                    decoderResult.ptrData = Marshal.AllocHGlobal(decodeSize + 1);

                    ChameleonNative.RtlZeroMemory(decoderResult.ptrData, decodeSize + 1);
                }

                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<sCcgDecodeResult>());

                Marshal.StructureToPtr(decoderResult, DataPtr, true);
            }

            internal sCcgDecodeResult AsManaged() => (sCcgDecodeResult)Marshal.PtrToStructure(DataPtr, typeof(sCcgDecodeResult));

            ~sCcgDecodeResultPtr()
            {
                Marshal.FreeHGlobal(decoderResult.ptrData);
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        /// <summary>
        /// Owns one unmanaged copy of T. The memory lives until the finalizer runs, so any native
        /// code using DataPtr must finish before the last managed reference is dropped.
        /// </summary>
        internal class TPointer<T>
        {
            internal static int TSize => Marshal.SizeOf<T>();

            internal IntPtr DataPtr { get; private set; } = IntPtr.Zero;

            internal TPointer(in T value)
            {
                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());

                // The same fDeleteOld caveat applies here: the old block is uninitialised
                // AllocHGlobal memory.
                Marshal.StructureToPtr(value, DataPtr, true);
            }

            /// <summary>
            /// Used for output parameters: the block is zero-filled so the native side starts from
            /// an all-zero struct.
            /// </summary>
            internal TPointer()
            {
                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());

                ChameleonNative.RtlZeroMemory(DataPtr, Marshal.SizeOf<T>());
            }

            internal T AsManaged() => (T)Marshal.PtrToStructure(DataPtr, typeof(T));

            ~TPointer()
            {
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        /// <summary>
        /// Allocates elements * SizeOf&lt;T&gt; zeroed bytes. For example, 4 elements of a 12-byte
        /// struct take 48 bytes. The multiplication is not checked, so a large count can overflow
        /// int.
        /// </summary>
        internal class TArrayPointer<T>
        {
            internal static int TSize => Marshal.SizeOf<T>();

            internal int Elements { get; private set; }

            internal IntPtr DataPtr { get; private set; } = IntPtr.Zero;

            internal TArrayPointer(int elements)
            {
                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<T>() * elements);

                ChameleonNative.RtlZeroMemory(DataPtr, Marshal.SizeOf<T>() * elements);

                Elements = elements;
            }

            ~TArrayPointer()
            {
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        internal class BytesArrayPointer : TArrayPointer<Byte>
        {
            internal BytesArrayPointer(int elements) : base(elements) { }

            /// <summary>
            /// Copies the managed bytes into a fresh block of the same length. A null array throws
            /// in the base(...) call before anything is allocated.
            /// </summary>
            internal BytesArrayPointer(byte[] elements) : base(elements.Length)
            {
                Marshal.Copy(elements, 0, DataPtr, elements.Length);
            }
        }
    }

    /// <summary>
    /// Base class for a scan loop on one device. Subclasses decide how to react to status, paper
    /// and scan events, and the native callbacks write their answers back into native memory.
    /// </summary>
    public abstract class LoopHandler
    {
        public abstract void OnStatusChange(CHDeviceHwStatus hardwareStatus);

        public abstract eCHScanMode OnPaperChange(eCHPaperStatus paperStatus);

        public abstract eCHMoveMode OnScanChange(CuResult returnCode, CHDeviceHwStatus hardwareStatus);

        public static Maybe<CHLoopParams> GetLoopParameters()
        {
            // A zeroed output struct that ScannerLoop_Param_get fills in place.
            var loopParams = BaseChameleonInputOutput<_sCHLoopParams>.EmptyStructEquivalentPtr();

            var ret = (CuResult)ChameleonNative.ScannerLoop_Param_get(loopParams.DataPtr);

            // On a non-Ok result the Maybe carries null. Reading Data on it throws a
            // ChameleonException.
            if (ret != CuResult.RC_CHCCGW_Ok) return new Maybe<CHLoopParams>(ret, null);

            var chLoopParams = new CHLoopParams();

            chLoopParams.FillWithStructEquivalent(loopParams.AsManaged());

            return new Maybe<CHLoopParams>(ret, chLoopParams);
        }

        public static CuResult SetLoopParameters(CHLoopParams loopParameters)
        {
            // Pointer builds a new unmanaged copy on every access. The local keeps it alive until
            // the native call returns.
            var loopParams = loopParameters.Pointer;

            var ret = (CuResult)ChameleonNative.ScannerLoop_Param_set(loopParams.DataPtr);

            return ret; 
        }

        /// <summary>
        /// The delegates are kept in properties so that they stay reachable while the native loop
        /// holds them. If they were collected, later native callbacks would call into freed thunks.
        /// </summary>
        public uint DeviceID { get; private set; }
        public StatusCallback LoopStatusCallback { get; private set; }
        public PaperCallback LooopPaperCallback { get; private set; }
        public ScanCallback LoopScanCallback { get; private set; }

        public LoopHandler(uint deviceID)
        {
            DeviceID = deviceID;

            // The += on a null property simply stores the single delegate.
            LoopStatusCallback += new StatusCallback(this.OnStatusCallback);
            LooopPaperCallback += new PaperCallback(this.OnPaperCallback);
            LoopScanCallback += new ScanCallback(this.OnScanCallback);
        }

        public CuResult StartLoop(ScanParameters parameters)
        {
            // The struct copy is kept alive through the call. After StartLoop returns it may be
            // finalized, so the native side must copy the parameters during the call.
            var scanParameters = parameters.Pointer;

            var ret = (CuResult)ChameleonNative.ScannerLoop_Start(DeviceID,
                                                                  scanParameters.DataPtr,
                                                                  LooopPaperCallback,
                                                                  LoopScanCallback,
                                                                  LoopStatusCallback);
            GC.KeepAlive(scanParameters);

            return ret;
        }

        public CuResult MoveAfterScan(eCHMoveMode moveMode)
        {
            var ret = (CuResult)ChameleonNative.ScannerLoop_MoveAfterScan(DeviceID, (uint)moveMode);

            return ret;
        }

        public CuResult StopLoop()
        {
            var ret = (CuResult)ChameleonNative.ScannerLoop_Stop(DeviceID);

            return ret;
        }

        public CuResult VoidAfterScan(VoidData voidData, uint yMovementDot, FormStanding movementAfterVoid, uint printDensity)
        {
            // The same lifetime rule applies: voidBuffer stays reachable only until the native
            // call returns.
            var voidBuffer = voidData.VoidDataPtr;

            var ret = (CuResult)ChameleonNative.ScannerLoop_VoidAfterScan(DeviceID,
                                                                          voidBuffer.DataPtr,
                                                                          voidData.BufferSize,
                                                                          yMovementDot,
                                                                          (byte)movementAfterVoid,
                                                                          printDensity,
                                                                          0);

            return ret;
        }

        /// <summary>
        /// Builds a managed wrapper from a native struct pointer. It reads StructEquivalent by
        /// value and copies the fields through FillWithStructEquivalent.
        /// </summary>
        static private UserType PointerToInstance<UserType, StructEquivalent>(nint pointer) where UserType : BaseChameleonInputOutput<StructEquivalent>, new()
        {
            var ret = new UserType();

            var structStatus = (StructEquivalent)Marshal.PtrToStructure(pointer, typeof(StructEquivalent));

            ret.FillWithStructEquivalent(structStatus);

            return ret;
        }

        int OnStatusCallback(uint deviceID, IntPtr device_status)
        {
            // Convert the IntPtr param to a CHDeviceHwStatus type by PointerToInstance
            var chDeviceHwStatus = PointerToInstance<CHDeviceHwStatus, sCHDeviceHwStatus>(device_status);

            // Calls the onStatusChange handler, so it will be executed when the status is updated
            OnStatusChange(chDeviceHwStatus);

            return 0;
        }

        int OnPaperCallback(uint deviceId, IntPtr paper_status, IntPtr scan_mode)
        {
            // retrieve the paper status and save to eCHPaperStatus type
            var paperStat = (uint)Marshal.PtrToStructure(paper_status, typeof(uint)); 

            // Pass the paper status to the OnPaperChangeFunction and retrieve the scan mode
            var scanMode = OnPaperChange((eCHPaperStatus)paperStat);

            // Convert the scan mode to its native value
            var converted = (uint)scanMode; 

            // Copy the value of the pointer to the native memory
            TypeUtils.CopyTToPointer(scan_mode, converted);

            // Every callback returns 0, whatever the handler did. An exception in a handler is not
            // caught here and would unwind into native code.
            return 0;
        }

        int OnScanCallback(uint deviceId, nint harware_status, uint result_code, nint move_after_scan)
        {
            // retrieve the return code
            var returnCode = (CuResult)result_code;

            // retrieve the hardware status
            var chDeviceHwStatus = PointerToInstance<CHDeviceHwStatus, sCHDeviceHwStatus>(harware_status);

            // Modify the move status in response to the return code and status
            var moveAfterScan = (uint)OnScanChange(returnCode, chDeviceHwStatus);

            // copy the value of the pointer to the native memory
            TypeUtils.CopyTToPointer(move_after_scan, moveAfterScan);

            return 0;
        }
    }

    internal class ChameleonException : Exception
    {
        public CuResult ReturnCode { get; private set; }

        /// <summary>
        /// The message comes from the description for the result code, and the code itself is kept
        /// for callers.
        /// </summary>
        public ChameleonException(CuResult result) : base(ChameleonTypesDetails.GetErrorDescrition(result)) {
            ReturnCode = result;
        }
    }

    /// <summary>
    /// A result code paired with a value. Value is only meaningful when Result is RC_CHCCGW_Ok.
    /// </summary>
    public class Maybe<T>
    {
        public CuResult Result;

        public T Value;

        public Maybe(CuResult result, T value)
        {
            Result = result;
            Value = value;
        }

        public Maybe<M> Fmap<M>(Func<T,M> func) where M : class
        {
            // A failure is passed on unchanged and func is not run, so func only ever sees the
            // value of a successful call.
            if (Result != CuResult.RC_CHCCGW_Ok) return new Maybe<M>(Result, default);

            return new Maybe<M>(Result, func(Value));
        }

        public T Data 
        {
            get
            {
                // Data throws on any non-Ok result, while Value gives the raw field without
                // checking.
                if (Result != CuResult.RC_CHCCGW_Ok) throw new ChameleonException(Result);

                return Value;
            }
        }
    }

    public class MaybeValue<T>
    {
        public CuResult Result;
    }

    public class BaseChameleonInputOutput<StructEquivalent>
    {
        /// <summary>
        /// Each read builds a new struct and a new unmanaged copy, so callers should take it once
        /// and keep the result in a local.
        /// </summary>
        internal TypeUtils.TPointer<StructEquivalent> Pointer => StructEquivalentToPtr(ToStructEquivalent());

        /// <summary>
        /// The base throws. Only input types override this, and output types override
        /// FillWithStructEquivalent instead.
        /// </summary>
        internal virtual StructEquivalent ToStructEquivalent()
        {
            throw new NotSupportedException();
        }

        internal static TypeUtils.TPointer<StructEquivalent> StructEquivalentToPtr(in StructEquivalent structEquivalent) => new TypeUtils.TPointer<StructEquivalent>(structEquivalent);

        internal virtual void FillWithStructEquivalent(in StructEquivalent structEquivalent)
        {
            throw new NotSupportedException();
        }

        internal static TypeUtils.TPointer<StructEquivalent> EmptyStructEquivalentPtr() => new TypeUtils.TPointer<StructEquivalent>();
        internal static TypeUtils.TArrayPointer<StructEquivalent> EmptyStructEquivalentArray(int elements) => new TypeUtils.TArrayPointer<StructEquivalent>(elements);
    }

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

        internal override sCcgLogParams ToStructEquivalent()
        {
            sCcgLogParams ret = new sCcgLogParams();
            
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
            
             ret.DecodeType = (Uint)CcgDecodeType;

            return ret;
        }
    }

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
             // Booleans go to the native side as 1 or 0 through Convert.ToInt32.
             ret.bResetPreviousState = Convert.ToInt32(ResetPreviousState);
             ret.RGB_Led_RedValue = RGB_Led_RedValue;
             ret.RGB_Led_GreenValue = RGB_Led_GreenValue;
             ret.RGB_Led_BlueValue = RGB_Led_BlueValue;

            return ret;
        }
    }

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

        internal override ScanParametersStruct ToStructEquivalent()
        {
            ScanParametersStruct ret = new ScanParametersStruct();
            
             ret.wantedScanSide = (Byte)WantedScanSize;
             ret.dwResolution = (Uint)Resolution;
             ret.imageColorDepth = (Ushort)ColorDepthType;
             ret.imageOutFormat = (Byte)Format;
             ret.dwJpgQuality = JpegQuality;
             ret.bCropDeskewing = Convert.ToInt32(CropDeskewing);
             ret.bHardwareDeskewing = Convert.ToInt32(HardwareDeskewing);
             ret.formStandingAfterScan = (Byte)FormStandingAfterScan;
             ret.doubleSheetDetection = (Uint)DoubleSheetDetection;
             ret.paperHeldBackDetection = (Uint)HeldBackDetectionOpt;
             ret.nBrightness = Brightness;
             ret.bKeepLastImageInMemory = Convert.ToInt32(KeepLastImageInMemory);
             ret.nRetryMovementBeforeStartScan = RetryMovementBeforeStartScan;
             // These two flags are byte-sized in the struct, while the other flags are int-sized.
             // The conversion must match each field's width.
             ret.bPaperSkewDetection = Convert.ToByte(PaperSkewDetection);
             ret.bDisableCalibrationCorrection = Convert.ToByte(DisableCalibrationCorrection);

            return ret;
        }
    }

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
        /// This counts UTF-16 chars after decoding and trimming, so it can differ from the native
        /// data_length. For example, 5 UTF-8 bytes for "héllo" give 6 native bytes but 5 chars.
        /// </summary>
        public uint DataLength => Data is not null ? (uint)Data.Length : 0;

        internal override void FillWithStructEquivalent(in sCcgDecodeResult structEquivalent)
        {
            CcgDecodeType = (eCcgDecodeType)structEquivalent.decodeType;
            ReturnCode = (CuResult)structEquivalent.result;
            Rows = structEquivalent.rows;
            Cols = structEquivalent.cols;
            // ptrData must point at data_length + 1 readable bytes, as sCcgDecodeResultPtr
            // allocates.
            Data = TypeUtils.PointerToString(structEquivalent.ptrData, structEquivalent.data_length);
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"Decode type = {CcgDecodeType}");
            if (Data is not null)
            {
                builder.AppendLine("Data = ");
                builder.AppendLine(Data);
            }
            else
            {
                builder.AppendLine("Data = null");
            }

            return builder.ToString();
        }
    }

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

    public class CHDeviceHwStatus : BaseChameleonInputOutput<sCHDeviceHwStatus>
    {
        public uint HardwareErrorFlag { get; private set; }
        public uint PaperJammedFlag { get; private set; }
        public uint CoverOpenFlag { get; private set; }

        internal override void FillWithStructEquivalent(in sCHDeviceHwStatus structEquivalent)
        {
            HardwareErrorFlag = structEquivalent.hardware_error_flag;
            PaperJammedFlag = structEquivalent.paper_jammed_flag;
            CoverOpenFlag = structEquivalent.cover_open_flag;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"HardwareErrorFlag = {HardwareErrorFlag}");
            builder.AppendLine($"PaperJammedFlag = {PaperJammedFlag}");
            builder.AppendLine($"CoverOpenFlag = {CoverOpenFlag}");

            return builder.ToString();
        }
    }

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
            // Native flags are treated as true for any nonzero value, not only 1.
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
            SensorVoidPrintHead = (SensorStatus)structEquivalent.SensorVoidPrintHead;
            PrintHeadReady = structEquivalent.bPrintHeadReady != 0;
            ExternalCoverOpen = structEquivalent.bExternalCoverOpen != 0;
            SkewDetected = structEquivalent.bSkewDetected != 0;
            PaperRemoved = structEquivalent.bPaperRemoved != 0;
        }
    }
}
