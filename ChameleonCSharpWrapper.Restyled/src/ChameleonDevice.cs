/*
 * Managed wrappers over the per-device native API for decoding and scanning. ChameleonBase holds
 * the device ID and supplies generic helpers. Each helper allocates an unmanaged buffer, calls a
 * native function with the ID and that buffer, and casts the uint result to CuResult. On Success
 * it reads the buffer back into a managed value wrapped in a Maybe. ChameleonDecoder mixes static,
 * library-wide decoder settings with card and parameter calls bound to an ID, and ChameleonDevice
 * covers connection, status, scanning and paper handling. Several reads take two steps: one call
 * reports a size, which sizes the buffer for a second call that fetches the data.
 */
using System;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// Holds the byte payload for VoidTicket, which sends the payload and its length to the native
    /// call together.
    /// </summary>
    public class VoidData
    {
        public byte[]? Data { get; set; }
        public uint BufferSize
        {
            get
            {
                // Reading BufferSize requires Data to be non-null. The ! only silences the
                // compiler, so a null Data throws NullReferenceException here.
                return (uint)Data!.Length;
            }
        }

        public VoidData(byte[]? buffer)
        {
            Data = buffer;
        }

        /// <summary>
        /// Builds a new pointer wrapper over Data on every read, so each access gives a separate
        /// object.
        /// </summary>
        internal TypeUtils.BytesArrayPointer VoidDataPtr { get { return new TypeUtils.BytesArrayPointer(Data); } }
    }

    public class ChameleonBase
    {
        /// <summary>
        /// Set once by the constructor and sent as the first argument of every per-device native
        /// call made through this object.
        /// </summary>
        public uint DeviceID { get; private set; }

        public ChameleonBase(uint deviceId)
        {
            DeviceID = deviceId;
        }

        /// <summary>
        /// Allocates a buffer sized from stringLength and passes the native function the device ID,
        /// the buffer and the buffer's Length. The buffer is converted to a string only on Success;
        /// any other code comes back with a null value.
        /// </summary>
        protected Maybe<string> NativeGetString(Func<uint, IntPtr, uint, uint> func, ulong stringLength = 512)
        {
            var outPtr = new TypeUtils.StringPointer(stringLength);

            CuResult res = (CuResult)func(DeviceID, outPtr.DataPtr, (uint)outPtr.Length);
            if (res != CuResult.Success)
            {
                return new Maybe<string>(res, null);
            }
            else
            {
                return new Maybe<string>(res, outPtr.AsManagedString());
            }
        }

        /// <summary>
        /// Sends the struct form from the input object's Pointer to the native setter. Nothing is
        /// read back, so only the result code is returned.
        /// </summary>
        protected CuResult NativeSetterStruct<StructEquivalent>(Func<uint, IntPtr, uint> function, BaseChameleonInputOutput<StructEquivalent> inputStruct)
        {
            var inPtr = inputStruct.Pointer;

            var res = (CuResult)function(DeviceID, inPtr.DataPtr);

            return res;
        }

        /// <summary>
        /// Converts value to an unmanaged string and passes it with the device ID. Callers use it
        /// for paths and for content taken as text.
        /// </summary>
        protected CuResult NativeSetString(Func<uint, IntPtr, uint> function, string value)
        {
            var inPtr = new TypeUtils.StringPointer(value);

            return (CuResult)function(DeviceID, inPtr.DataPtr);
        }

        /// <summary>
        /// Generic struct read. T must derive from BaseChameleonInputOutput&lt;StructEquivalent&gt;
        /// and have a parameterless constructor, so a fresh T can be created and filled from the
        /// struct the native call wrote. The compiler rejects a T built for a different struct
        /// layout, and on failure the value is default.
        /// </summary>
        protected Maybe<T> NativeGetParameters<T, StructEquivalent>(Func<uint, IntPtr, uint> function) where T : BaseChameleonInputOutput<StructEquivalent>, new()
        {
            var outPtr = BaseChameleonInputOutput<StructEquivalent>.EmptyStructEquivalentPtr();

            CuResult res = (CuResult)function(DeviceID, outPtr.DataPtr);
            if (res != CuResult.Success)
            {
                return new Maybe<T>(res, default);
            }
            else
            {
                var structEquivalent = outPtr.AsManaged();

                T outputOnManaged = new T();
                outputOnManaged.FillWithStructEquivalent(structEquivalent);
                return new Maybe<T>(res, outputOnManaged);
            }
        }

        /// <summary>
        /// Reads a single unmanaged value of type T, such as the scan counter or BW threshold, from
        /// a cell the native function writes. On failure the value is default.
        /// </summary>
        protected Maybe<T> NativeGetT<T>(Func<uint, IntPtr, uint> function)
        {
            var outPtr = new TypeUtils.TPointer<T>();

            CuResult res = (CuResult)function(DeviceID, outPtr.DataPtr);

            if (res != CuResult.Success)
            {
                return new Maybe<T>(res, default);
            }
            else
            {
                return new Maybe<T>(res, outPtr.AsManaged());
            }
        }
    }

    public class ChameleonDecoder : ChameleonBase
    {
        /// <summary>
        /// These static members act on decoder-wide settings and take no device ID; the instance
        /// members below bind to DeviceID.
        /// </summary>
        public static CuResult SetAssetsPath(string assetPath)
        {
            var valuePtr = new TypeUtils.StringPointer(assetPath);

            return (CuResult)ChameleonNative.Decoder_SetAssetsPath(valuePtr.DataPtr);
        }

        /// <summary>
        /// Reads a named integer setting through a cell that starts at 0. The result pairs the
        /// requested name with the value read, so a caller holding several results can tell which
        /// setting each one is.
        /// </summary>
        public static Maybe<Tuple<string, int>> GeneralParam_get(string paramName)
        {
            var outputPtr = new TypeUtils.TPointer<int>(0);

            var valuePtr = new TypeUtils.StringPointer(paramName);

            CuResult res = (CuResult)ChameleonNative.Decoder_GeneralParam_get(valuePtr.DataPtr, outputPtr.DataPtr);

            if (res != CuResult.Success)
            {
                return new Maybe<Tuple<string, int>>(res, null);
            }
            else
            {
                return new Maybe<Tuple<string, int>>(res, new Tuple<string, int>(paramName, outputPtr.AsManaged()));
            }
        }

        public static CuResult GeneralParam_set(string paramName, int value)
        {
            var valuePtr = new TypeUtils.StringPointer(paramName);

            return (CuResult)ChameleonNative.Decoder_GeneralParam_set(valuePtr.DataPtr, value);
        }

        public static CuResult GeneralParam_load(string filePath)
        {
            var valuePtr = new TypeUtils.StringPointer(filePath);

            return (CuResult)ChameleonNative.Decoder_GeneralParam_load(valuePtr.DataPtr);
        }

        /// <summary>
        /// Looks up fieldID inside a decoding result passed in as text. Needs no device, fills an
        /// empty sDecoderFieldPosition struct, and converts that struct to its managed class only
        /// on Success.
        /// </summary>
        public static Maybe<DecoderFieldPosition> ExtractFieldPosition(string decodingResult, string fieldID)
        {
            var decodingResultPtr = new TypeUtils.StringPointer(decodingResult);
            var fieldIDPtr = new TypeUtils.StringPointer(fieldID);
            var fieldPosPtr = BaseChameleonInputOutput<sDecoderFieldPosition>.EmptyStructEquivalentPtr();

            CuResult res = (CuResult)ChameleonNative.Decoder_ExtractFieldPosition(decodingResultPtr.DataPtr, fieldIDPtr.DataPtr, fieldPosPtr.DataPtr);

            if (res != CuResult.Success)
            {
                return new Maybe<DecoderFieldPosition>(res, null);
            }
            else
            {
                DecoderFieldPosition output = new DecoderFieldPosition();
                sDecoderFieldPosition outputEquivalent = fieldPosPtr.AsManaged();

                output.FillWithStructEquivalent(outputEquivalent);

                return new Maybe<DecoderFieldPosition>(res, output);
            }
        }

        public ChameleonDecoder(uint deviceId) : base(deviceId)
        {
        }

        public CuResult AddCardFromFile(string filePath)
        {
            return NativeSetString(ChameleonNative.Decoder_AddCardFromFile, filePath);
        }

        /// <summary>
        /// Takes the card content itself as a string and sends it through the same string helper as
        /// the file-path variant.
        /// </summary>
        public CuResult AddCardFromBuffer(string fileStream)
        {
            return NativeSetString(ChameleonNative.Decoder_AddCardFromBuffer, fileStream);
        }

        public CuResult LoadCardsFromPath(string folderPath)
        {
            return NativeSetString(ChameleonNative.Decoder_LoadCardsFromPath, folderPath);
        }

        public CuResult ResetCards()
        {
            return (CuResult)ChameleonNative.Decoder_ResetCards(DeviceID);
        }

        /// <summary>
        /// Same read pattern as GeneralParam_get, but scoped to this DeviceID.
        /// </summary>
        public Maybe<Tuple<string, int>> DeviceParam_get(string paramName)
        {
            var outputPtr = new TypeUtils.TPointer<int>(0);

            var valuePtr = new TypeUtils.StringPointer(paramName);

            CuResult res = (CuResult)ChameleonNative.Decoder_DeviceParam_get(DeviceID, valuePtr.DataPtr, outputPtr.DataPtr);

            if (res != CuResult.Success)
            {
                return new Maybe<Tuple<string, int>>(res, null);
            }
            else
            {
                return new Maybe<Tuple<string, int>>(res, new Tuple<string, int>(paramName, outputPtr.AsManaged()));
            }
        }

        public CuResult DeviceParam_set(string paramName, int value)
        {
            var valuePtr = new TypeUtils.StringPointer(paramName);

            return (CuResult)ChameleonNative.Decoder_DeviceParam_set(DeviceID, valuePtr.DataPtr, value);
        }

        public CuResult DeviceParam_load(string filePath)
        {
            return NativeSetString(ChameleonNative.Decoder_DeviceParam_load, filePath);
        }

        /// <summary>
        /// Makes two native calls in a fixed order. Decoder_GetLastDecode runs on the decode input
        /// and writes a size, and that size sizes the buffer that Decoder_GetLastDecodeResult then
        /// fills. If the first call fails, the second is not made; a failure at either step returns
        /// that step's code with a null value.
        /// </summary>
        public Maybe<CcgDecodeResult> DecodeLastImage(CcgDecodeData decodeData)
        {
            var structEquivalent = decodeData.Pointer;
            var outSizePtr = new TypeUtils.TPointer<uint>(0);

            CuResult res = (CuResult)ChameleonNative.Decoder_GetLastDecode(DeviceID, structEquivalent.DataPtr, outSizePtr.DataPtr);

            if (res != CuResult.Success)
            {
                return new Maybe<CcgDecodeResult>(res, null);
            }
            else
            {
                // The size from the first call is cast to int to build the buffer. res is reused,
                // so the code returned from here on comes from the second call.
                var outPtr = new TypeUtils.sCcgDecodeResultPtr((int)outSizePtr.AsManaged());
                res = (CuResult)ChameleonNative.Decoder_GetLastDecodeResult(DeviceID, outPtr.DataPtr);

                if (res != CuResult.Success)
                {
                    return new Maybe<CcgDecodeResult>(res, null);
                }
                else
                {
                    CcgDecodeResult output = new CcgDecodeResult();
                    sCcgDecodeResult returnedStructEquivalent = outPtr.AsManaged();

                    output.FillWithStructEquivalent(returnedStructEquivalent);

                    return new Maybe<CcgDecodeResult>(res, output);
                }
            }
        }
    }

    public class ChameleonDevice : ChameleonBase
    {
        /// <summary>
        /// The discovery record this device was created from; its DeviceId becomes DeviceID.
        /// </summary>
        public ScannerDevice ScannerDeviceData { get; private set; }

        /// <summary>
        /// Reflects only Connect and Disconnect made through this object. It starts false and stays
        /// unchanged when either call fails, so it says nothing about resets or connections made
        /// elsewhere.
        /// </summary>
        public bool IsConnected { get; private set; } = false;

        public ChameleonDevice(ScannerDevice scannerDeviceData) : base(scannerDeviceData.DeviceId)
        {
            ScannerDeviceData = scannerDeviceData;
        }

        public CuResult UpdateFirmware(string firmwarePath, bool checkValidity = true)
        {
            // Convert.ToUInt32 turns true into 1 and false into 0 for the native flag.
            return (CuResult)ChameleonNative.UpdateFirmware(DeviceID, firmwarePath, Convert.ToUInt32(checkValidity));
        }

        public Maybe<string> GetFirmwareRelease(ulong stringLength = 512)
        {
            return NativeGetString(ChameleonNative.GetFirmwareRelease, stringLength);
        }

        public Maybe<string> GetHardwareRelease(ulong stringLength = 512)
        {
            return NativeGetString(ChameleonNative.GetHardwareRelease, stringLength);
        }

        public Maybe<string> GetModelRelease(ulong stringLength = 512)
        {
            return NativeGetString(ChameleonNative.GetModelRelease, stringLength);
        }

        public CuResult HardwareReset()
        {
            return (CuResult)ChameleonNative.HardwareReset(DeviceID);
        }

        public CuResult HardwareResetRT()
        {
            return (CuResult)ChameleonNative.HardwareResetRT(DeviceID);
        }

        #region Scanner

        public CuResult Connect()
        {
            CuResult res = (CuResult)ChameleonNative.Scanner_Connect(DeviceID);

            if (res == CuResult.Success)
            {
                IsConnected = true;
            }

            return res;
        }

        public CuResult Disconnect()
        {
            CuResult res = (CuResult)ChameleonNative.Scanner_Disconnect(DeviceID);

            if (res == CuResult.Success)
            {
                IsConnected = false;
            }

            return res;
        }

        public Maybe<ScannerStatus> GetStatus()
        {
            // Pairs ScannerStatus with its struct layout ScannerStatusStruct in the generic
            // reader.
            return NativeGetParameters<ScannerStatus, ScannerStatusStruct>(ChameleonNative.Scanner_GetStatus);
        }

        /// <summary>
        /// A single native call fills both an empty basic-status struct and an empty
        /// extended-status struct. Each is converted to its managed class only on Success, and the
        /// tuple keeps basic status first.
        /// </summary>
        public Maybe<Tuple<ScannerStatus, ScannerStatusExtended>> GetStatusEx()
        {
            var scannerStatusPtr = BaseChameleonInputOutput<ScannerStatusStruct>.EmptyStructEquivalentPtr();
            var scannerStatusExtendedPtr = BaseChameleonInputOutput<ScannerStatusExtendedStruct>.EmptyStructEquivalentPtr();

            CuResult res = (CuResult)ChameleonNative.Scanner_GetStatusEx(DeviceID, scannerStatusPtr.DataPtr, scannerStatusExtendedPtr.DataPtr);

            if (res != CuResult.Success)
            {
                return new Maybe<Tuple<ScannerStatus, ScannerStatusExtended>>(res, null);
            }
            else
            {
                var structEquivalent = scannerStatusPtr.AsManaged();

                ScannerStatus statusOnManaged = new ScannerStatus();
                statusOnManaged.FillWithStructEquivalent(structEquivalent);

                ScannerStatusExtendedStruct structEquivalentEx = scannerStatusExtendedPtr.AsManaged();

                ScannerStatusExtended statusOnManagedEx = new ScannerStatusExtended();
                statusOnManagedEx.FillWithStructEquivalent(structEquivalentEx);

                return new Maybe<Tuple<ScannerStatus, ScannerStatusExtended>>(res, new Tuple<ScannerStatus, ScannerStatusExtended>(statusOnManaged, statusOnManagedEx));
            }
        }

        /// <summary>
        /// Any code other than Success, including communication or invalid-ID errors, is reported
        /// as false, so the caller cannot see which error occurred.
        /// </summary>
        public bool IsOnline()
        {
            CuResult res = ((CuResult)ChameleonNative.Scanner_IsOnline(DeviceID));

            return res == CuResult.Success;
        }

        /// <summary>
        /// Passes the struct form of the scan parameters and two size cells that start at 0. On
        /// Success, Item1 holds the front document size and Item2 the back size.
        /// </summary>
        public Maybe<Tuple<uint, uint>> StartScanner(ScanParameters parameters)
        {
            var structEquivalent = parameters.Pointer;

            var outFrontDocumentSizePtr = new TypeUtils.TPointer<uint>(0);
            var outBackDocumentSizePtr = new TypeUtils.TPointer<uint>(0);

            CuResult res = (CuResult)ChameleonNative.Scanner_StartScan(DeviceID, structEquivalent.DataPtr, outFrontDocumentSizePtr.DataPtr, outBackDocumentSizePtr.DataPtr);

            if (res != CuResult.Success)
            {
                return new Maybe<Tuple<uint, uint>>(res, null);
            }
            else
            {
                return new Maybe<Tuple<uint, uint>>(res, new Tuple<uint, uint>(outFrontDocumentSizePtr.AsManaged(), outBackDocumentSizePtr.AsManaged()));
            }
        }

        /// <summary>
        /// Two-step read. The first call asks for the front and back data sizes. Then one image
        /// buffer per side is allocated from those sizes, and both sides are fetched in a single
        /// call. Either failure returns its own code with a null value.
        /// </summary>
        public Maybe<ScannerImages> GetLastScannerImages()
        {
            var bufferFrontSizePtr = new TypeUtils.TPointer<uint>(0);
            var bufferBackSizePtr = new TypeUtils.TPointer<uint>(0);

            CuResult res = (CuResult)ChameleonNative.Scanner_GetLastImageDataSize(DeviceID, bufferFrontSizePtr.DataPtr, bufferBackSizePtr.DataPtr);

            if (res != CuResult.Success)
            {
                return new Maybe<ScannerImages>(res, null);
            }
            else
            {
                var bufferFrontSize = bufferFrontSizePtr.AsManaged();
                var bufferBackSize = bufferBackSizePtr.AsManaged();

                // The sizes must be read first because both buffers have to exist, each sized for
                // its own side, before the native side fills them.
                var scannerImageFrontPtr = new TypeUtils.ImageFromScannerStructPointer((int)bufferFrontSize);
                var scannerImageBackPtr = new TypeUtils.ImageFromScannerStructPointer((int)bufferBackSize);

                res = (CuResult)ChameleonNative.Scanner_GetLastImageData(DeviceID, scannerImageFrontPtr.DataPtr, scannerImageBackPtr.DataPtr);

                if (res != CuResult.Success)
                {
                    return new Maybe<ScannerImages>(res, null);
                }
                else
                {
                    ImageFromScanner outputFront = new ImageFromScanner();
                    ImageFromScanner outputBack = new ImageFromScanner();

                    var imageOutFrontEquivalent = scannerImageFrontPtr.AsManaged();
                    var imageOutBackEquivalent = scannerImageBackPtr.AsManaged();

                    outputFront.FillWithStructEquivalent(imageOutFrontEquivalent);
                    outputBack.FillWithStructEquivalent(imageOutBackEquivalent);

                    return new Maybe<ScannerImages>(res, new ScannerImages(outputFront, outputBack));
                }
            }
        }

        /// <summary>
        /// Sends the struct form of the parameters and returns only the result code; nothing is
        /// read back.
        /// </summary>
        public CuResult CheckParameter(ScanParameters currentParameters)
        {
            var inputStructPtr = currentParameters.Pointer;

            CuResult res = (CuResult)ChameleonNative.Scanner_CheckParameters(DeviceID, inputStructPtr.DataPtr);

            return res;
        }

        public Maybe<uint> GetScanCounter()
        {
            return NativeGetT<uint>(ChameleonNative.Scanner_GetScanCounter);
        }

        public CuResult MoveForm(FormMovement movement)
        {
            // The movement enum is sent as a byte, so only its low 8 bits reach the device.
            return (CuResult)ChameleonNative.Scanner_MoveForm(DeviceID, (byte)movement);
        }

        /// <summary>
        /// bufferSize sizes the text buffer, and the buffer's Length is passed alongside it. The
        /// text is converted to a string only on Success.
        /// </summary>
        public Maybe<string> GetMICRData_CMC7(int bufferSize = 512)
        {
            var micrPtr = new TypeUtils.StringPointer((uint)bufferSize);
            var outPtr = new TypeUtils.TPointer<uint>(0);

            CuResult res = (CuResult)ChameleonNative.Scanner_GetMICRData_CMC7(DeviceID, micrPtr.DataPtr, (uint)micrPtr.Length, outPtr.DataPtr);

            if (res != CuResult.Success)
            {
                return new Maybe<string>(res, null);
            }
            else
            {
                string data = micrPtr.AsManagedString();

                return new Maybe<string>(res, data);
            }
        }

        public Maybe<UltrasonicParameter> GetUltrasonicParameters()
        {
            return NativeGetParameters<UltrasonicParameter, UltrasonicParametersStruct>(ChameleonNative.Scanner_GetUltrasonicParameters);
        }

        public CuResult SetUltrasonicParameters(UltrasonicParameter ultrasonicParameters)
        {
            return NativeSetterStruct(ChameleonNative.Scanner_SetUltrasonicParameters, ultrasonicParameters);
        }

        public CuResult SetLedBar(LedBarSetting ledBarSetting)
        {
            return NativeSetterStruct(ChameleonNative.Scanner_SetLedBar, ledBarSetting);
        }

        public CuResult Calibrate()
        {
            return (CuResult)ChameleonNative.Scanner_Calibrate(DeviceID);
        }

        public CuResult Disengage(FormMovement movement, uint timeOut)
        {
            return (CuResult)ChameleonNative.Scanner_Disengage(DeviceID, (byte)movement, timeOut);
        }

        public CuResult SetBWThreshold(byte bwThreshold)
        {
            return (CuResult)ChameleonNative.Scanner_SetBWThreshold(DeviceID, bwThreshold);
        }

        public Maybe<byte> GetBWThreshold()
        {
            return NativeGetT<byte>(ChameleonNative.Scanner_GetBWThreshold);
        }

        public CuResult SetCropParameter(CropParameter cropParameter)
        {
            return NativeSetterStruct(ChameleonNative.Scanner_SetCropParameters, cropParameter);
        }

        public Maybe<CropParameter> GetCropParameters()
        {
            return NativeGetParameters<CropParameter, CropParametersStruct>(ChameleonNative.Scanner_GetCropParameters);
        }

        public Maybe<ScannerCapabilities> GetScanCapabilities()
        {
            return NativeGetParameters<ScannerCapabilities, ScannerCapabilitiesStruct>(ChameleonNative.Scanner_GetCapabilities);
        }

        public CuResult ClearImagesData()
        {
            return (CuResult)ChameleonNative.Scanner_ClearImagesData(DeviceID);
        }

        public Maybe<uint> GetVoidPrintedPaperLen()
        {
            return NativeGetT<uint>(ChameleonNative.Scanner_GetVoidPrintedPaperLen);
        }

        /// <summary>
        /// Sends the payload pointer with its byte count from BufferSize, the follow-up movement as
        /// a byte, and a fixed 0 as the final argument. voidData.Data must be non-null because
        /// BufferSize dereferences it.
        /// </summary>
        public CuResult VoidTicket(VoidData voidData, uint yMovementDot, FormStanding movementAfterVoid, uint printDensity)
        {
            var bufferToVoid = voidData.VoidDataPtr;

            return (CuResult)ChameleonNative.Scanner_VoidTicket(DeviceID, bufferToVoid.DataPtr, voidData.BufferSize, yMovementDot, (byte)movementAfterVoid, printDensity, 0);
        }

        public CuResult SetRejectMargins(byte rejectMarginL, byte rejectMarginR)
        {
            return (CuResult)ChameleonNative.Scanner_SetRejectMargins(DeviceID, rejectMarginL, rejectMarginR);
        }

        public CuResult SetNVParameter(ushort parameterId, uint value)
        {
            return (CuResult)ChameleonNative.Scanner_SetNVParameter(DeviceID, parameterId, value);
        }

        #endregion Scanner
        /// <summary>
        /// Delegates to the discovery record, so a device prints the same way as the scan result it
        /// came from.
        /// </summary>
        public override string ToString()
        {
            return this.ScannerDeviceData.ToString();
        }
    }
}
