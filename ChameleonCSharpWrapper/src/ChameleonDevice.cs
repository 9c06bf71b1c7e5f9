/*
 * Wraps one scanner for managed callers: each method passes the DeviceID held by the base class,
 * plus any buffers or structs, to a ChameleonNative call and casts the returned code to CuResult.
 * Getters return a Maybe that carries the code and, only on Success, a value copied out of native
 * memory through FillWithStructEquivalent or AsManaged. Setters and actions return the bare
 * CuResult. Inputs built from managed objects (scan parameters, void data, image buffers) are held
 * with GC.KeepAlive until the native call or copy that uses them has finished. The only state kept
 * here is ScannerDeviceData and IsConnected, and GetLastScannerImages needs two native calls in
 * order, a size query and then the data fetch.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// One discovered scanner; its DeviceID comes from the discovery data, and IsConnected tracks
    /// only calls made through this object.
    /// </summary>
    public class ChameleonDevice : ChameleonBase
    {
        /// <summary>
        /// Kept as given; the constructor takes its DeviceId for the base class ID and ToString
        /// delegates to it.
        /// </summary>
        public ScannerDevice ScannerDeviceData { get; private set; }
        public bool IsConnected { get; private set; }
        /// <summary>
        /// DeviceId is read from the argument before the body runs, so a null argument throws in
        /// the base constructor call.
        /// </summary>
        public ChameleonDevice(ScannerDevice scannerDeviceData) : base(scannerDeviceData.DeviceId)
        {
            ScannerDeviceData = scannerDeviceData;
        }

        public CuResult UpdateFirmware(string firmwarePath, bool checkValidity = true)
        {
            // The bool travels as 0 or 1.
            var result = ChameleonNative.UpdateFirmware(base.DeviceID, firmwarePath, Convert.ToUInt32(checkValidity));
            return (CuResult)result;
        }

        /// <summary>
        /// The three release getters share NativeGetString; stringLength is the capacity handed to
        /// it, 512 unless the caller passes another value.
        /// </summary>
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

        /// <summary>
        /// IsConnected changes only on Success, so a failed connect keeps the earlier state.
        /// </summary>
        public CuResult Connect()
        {
            // The native code comes back as a ulong and is compared with Success cast to uint; the
            // comparison widens, so only 0 sets IsConnected.
            ulong result = ChameleonNative.Scanner_Connect(DeviceID);

            if (result == (uint)CuResult.Success)
            {
                IsConnected = true;
            }

            return (CuResult)result;
        }

        /// <summary>
        /// A failed disconnect leaves IsConnected true.
        /// </summary>
        public CuResult Disconnect()
        {
            ulong result = ChameleonNative.Scanner_Disconnect(DeviceID);

            if (result == (uint)CuResult.Success)
            {
                IsConnected = false;
            }

            return (CuResult)result;
        }

        public Maybe<ScannerStatus> GetStatus()
        {
            // Single-struct getters go through NativeGetParameters with the managed type and its
            // struct layout as type arguments; GetStatusEx builds its own buffers because one call
            // fills two structs.
            return NativeGetParameters<ScannerStatus, ScannerStatusStruct>(ChameleonNative.Scanner_GetStatus);
        }

        /// <summary>
        /// Both status structs are filled by one native call, and both are built only when it
        /// succeeds.
        /// </summary>
        public Maybe<Tuple<ScannerStatus, ScannerStatusExtended>> GetStatusEx()
        {
            // Both output buffers exist before the call, and their pointers go in as its two out
            // arguments.
            var returnStructStatusA = BaseChameleonInputOutput<ScannerStatusStruct>.EmptyStructEquivalentPtr();
            var returnStructStatusB = BaseChameleonInputOutput<ScannerStatusExtendedStruct>.EmptyStructEquivalentPtr();
            var resultCode = (CuResult)ChameleonNative.Scanner_GetStatusEx(DeviceID, returnStructStatusA.DataPtr, returnStructStatusB.DataPtr);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<Tuple<ScannerStatus, ScannerStatusExtended>>(resultCode);
            }

            // Copy data in struct objects and return to user
            ScannerStatusStruct scannerStatusStructA = returnStructStatusA.AsManaged();
            // Each struct is copied into its own managed class; the two copies do not depend on
            // each other.
            ScannerStatus scannerStatus = new ScannerStatus();
            scannerStatus.FillWithStructEquivalent(scannerStatusStructA);

            ScannerStatusExtendedStruct scannerStatusB = returnStructStatusB.AsManaged();
            ScannerStatusExtended scannerExtendedSt = new ScannerStatusExtended();
            scannerExtendedSt.FillWithStructEquivalent(scannerStatusB);

            return new Maybe<Tuple<ScannerStatus, ScannerStatusExtended>>(resultCode, new Tuple<ScannerStatus, ScannerStatusExtended>(scannerStatus, scannerExtendedSt));
        }

        /// <summary>
        /// Any code other than Success counts as offline, including errors unrelated to the link.
        /// </summary>
        public bool IsOnline()
        {
            return ChameleonNative.Scanner_IsOnline(DeviceID) == (uint)CuResult.Success;
        }

        /// <summary>
        /// Returns the front and rear data lengths reported by the scan, in that order.
        /// </summary>
        public Maybe<Tuple<uint, uint>> StartScanner(ScanParameters parameters)
        {
            // Pointer is read once into a local so that GC.KeepAlive below keeps that same object
            // alive across the native call.
            TypeUtils.TPointer<ScanParametersStruct> inputParameters = parameters.Pointer;
            // The two length cells start at 0 and are read only on Success; a call that writes
            // 1000 and 0 returns Tuple(1000, 0).
            TypeUtils.TPointer<UInt32> frontDataLen = new TypeUtils.TPointer<UInt32>(0);
            TypeUtils.TPointer<UInt32> rearDataLen = new TypeUtils.TPointer<UInt32>(0);

            var resultCode = (CuResult)ChameleonNative.Scanner_StartScan(DeviceID, inputParameters.DataPtr, frontDataLen.DataPtr, rearDataLen.DataPtr);
            GC.KeepAlive(inputParameters);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<Tuple<uint, uint>>(resultCode);
            }

            return new Maybe<Tuple<uint, uint>>(resultCode, new Tuple<uint, uint>(frontDataLen.AsManaged(), rearDataLen.AsManaged()));
        }

        /// <summary>
        /// Sizes first, then buffers sized to them; the images are fetched only after both lengths
        /// are known.
        /// </summary>
        public Maybe<ScannerImages> GetLastScannerImages()
        {
            //First we need to know the output data size
            TypeUtils.TPointer<UInt32> frontDataLen = new TypeUtils.TPointer<UInt32>(0);
            TypeUtils.TPointer<UInt32> rearDataLen = new TypeUtils.TPointer<UInt32>(0);
            // A failure here returns before any image buffer is built.
            var resultCode = (CuResult)ChameleonNative.Scanner_GetLastImageDataSize(DeviceID, frontDataLen.DataPtr, rearDataLen.DataPtr);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<ScannerImages>(resultCode);
            }

            //Get the images
            uint frontLen = frontDataLen.AsManaged();
            uint rearLen = rearDataLen.AsManaged();
            // The uint lengths are cast to int, so a value above int.MaxValue would turn negative.
            TypeUtils.ImageFromScannerStructPointer frontImg = new TypeUtils.ImageFromScannerStructPointer((int)frontLen);
            // Each pointer object is built with the length just reported, so the fill call gets
            // buffers sized to the data; a length of 0 is passed through as 0.
            TypeUtils.ImageFromScannerStructPointer rearImg = new TypeUtils.ImageFromScannerStructPointer((int)rearLen);
            // If this second call fails, the buffers are left to their finalizers and no partial
            // images are returned.
            resultCode = (CuResult)ChameleonNative.Scanner_GetLastImageData(DeviceID, frontImg.DataPtr, rearImg.DataPtr);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<ScannerImages>(resultCode);
            }

            //Create objects
            ImageFromScanner frontImage = new ImageFromScanner();
            ImageFromScanner rearImage = new ImageFromScanner();

            var returnedFront = frontImg.AsManaged();
            var returnedRear = rearImg.AsManaged();
            frontImage.FillWithStructEquivalent(returnedFront);
            rearImage.FillWithStructEquivalent(returnedRear);
            // The pointers free the image buffers when finalized, so they stay alive until the
            // images are copied.
            GC.KeepAlive(frontImg);
            GC.KeepAlive(rearImg);

            ScannerImages images = new ScannerImages(frontImage, rearImage);

            return new Maybe<ScannerImages>(resultCode, images);
        }

        public CuResult CheckParameter(ScanParameters currentParameters)
        {
            TypeUtils.TPointer<ScanParametersStruct> inputParameters = currentParameters.Pointer;

            // The native code is returned unchanged, so a rejected parameter set shows up only in
            // the CuResult.
            var resultCode = (CuResult)ChameleonNative.Scanner_CheckParameters(DeviceID, inputParameters.DataPtr);
            GC.KeepAlive(inputParameters);
            return resultCode;
        }

        public Maybe<UInt32> GetScanCounter()
        {
            return NativeGetT<UInt32>(ChameleonNative.Scanner_GetScanCounter);
        }

        public CuResult MoveForm(FormMovement movement)
        {
            // The enum is ulong-backed but travels as a byte: FM_MOVE_LEFT as 0, FM_MOVE_RIGHT as
            // 1, Hold as 2.
            return (CuResult)ChameleonNative.Scanner_MoveForm(DeviceID, (byte)movement);
        }

        /// <summary>
        /// The capacity passed is the buffer's length; the reported data length is not used, and
        /// the string is read from the buffer.
        /// </summary>
        public Maybe<string> GetMICRData_CMC7(int bufferSize = 512)
        {
            // bufferSize is widened to ulong for the buffer, then its Length is narrowed to uint
            // for the call; a negative bufferSize would become a very large ulong.
            TypeUtils.StringPointer outputString = new TypeUtils.StringPointer((ulong)bufferSize);
            TypeUtils.TPointer<uint> outputDataLength = new TypeUtils.TPointer<uint>(0);

            CuResult resultCode = (CuResult)ChameleonNative.Scanner_GetMICRData_CMC7(DeviceID, outputString.DataPtr, (uint)outputString.Length, outputDataLength.DataPtr);
            if (resultCode != CuResult.Success)
            {
                return new Maybe<string>(resultCode);
            }

            string outData = outputString.AsManagedString();
            return new Maybe<string>(resultCode, outData);
        }

        public Maybe<UltrasonicParameter> GetUltrasonicParameters()
        {
            return NativeGetParameters<UltrasonicParameter, UltrasonicParametersStruct>(ChameleonNative.Scanner_GetUltrasonicParameters);
        }

        public CuResult SetUltrasonicParameters(UltrasonicParameter ultrasonicParameters)
        {
            // Setters that take a struct share NativeSetterStruct, which receives the native
            // function and the managed object.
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

        /// <summary>
        /// The movement enum travels as a byte, like MoveForm.
        /// </summary>
        public CuResult Disengage(FormMovement movement, UInt32 timeOut)
        {
            return (CuResult)ChameleonNative.Scanner_Disengage(DeviceID, (byte)movement, timeOut);
        }

        public CuResult SetBWThreshold(byte bwThreshold)
        {
            // The threshold byte is passed unchanged, with no range check on this side.
            return (CuResult)ChameleonNative.Scanner_SetBWThreshold(DeviceID, bwThreshold);
        }

        public Maybe<byte> GetBWThreshold()
        {
            // NativeGetT handles single-value outputs, here a byte, as GetScanCounter and
            // GetVoidPrintedPaperLen do with UInt32.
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

        public Maybe<UInt32> GetVoidPrintedPaperLen()
        {
            return NativeGetT<UInt32>(ChameleonNative.Scanner_GetVoidPrintedPaperLen);
        }

        /// <summary>
        /// The final argument is always 0 from this wrapper; the buffer pointer and size both come
        /// from voidData.
        /// </summary>
        public CuResult VoidTicket(VoidData voidData, uint yMovementDot, FormStanding movementAfterVoid, uint printDensity)
        {
            // The buffer is read once into a local so that GC.KeepAlive keeps that same object
            // alive until the call returns.
            TypeUtils.BytesArrayPointer voidDataBuffer = voidData.VoidDataPtr;

            var resultCode = (CuResult)ChameleonNative.Scanner_VoidTicket(DeviceID,
                voidDataBuffer.DataPtr,
                voidData.BufferSize,
                yMovementDot,
                (byte)movementAfterVoid,
                printDensity,
                0);
            GC.KeepAlive(voidDataBuffer);
            return resultCode;
        }

        public CuResult SetRejectMargins(byte rejectMarginL, byte rejectMarginR)
        {
            // The two margins go as separate bytes, left then right, with no check on this side.
            return (CuResult)ChameleonNative.Scanner_SetRejectMargins(DeviceID, rejectMarginL, rejectMarginR);
        }

        public CuResult SetNVParameter(ushort parameterId, uint value)
        {
            // parameterId and value are passed through unchanged; what each id means is decided on
            // the native side.
            return (CuResult)ChameleonNative.Scanner_SetNVParameter(DeviceID, parameterId, value);
        }

        public override string ToString()
        {
            return ScannerDeviceData.ToString();
        }
    }
}
