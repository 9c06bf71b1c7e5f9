using System;
using static ChameleonCSharpWrapper.TypeUtils;

namespace ChameleonCSharpWrapper
{

    /// <summary>
    /// Interface to do things during a scanning loop. You have to implements OnStatusChange, OnPaperChange and OnScanChange, 
    /// becaude it's the bridge between the user interface and the hardware. 
    /// </summary>
    public abstract class LoopHandler
    {
        /// <summary>
        /// User call-back: During a itemised scan loop, this function will be called every time a hardware 
        /// status change (i.e. cover is opened).
        /// </summary>
        /// <param name="hardwareStatus">Status of hardware</param>
        public abstract void OnStatusChange(CHDeviceHwStatus hardwareStatus);
        
        /// <summary>
        /// User call-back: During a automatic scan loop, this function will be called every time a paper sensor 
        /// changes status (i.e. a voucher has been inserted in the scanner).
        /// </summary>
        /// <param name="paperStatus">Status of paper</param>
        /// <returns>You have to return one of the following eCHScanMode value
        /// <list type="bullet">
        /// <item><description>SCAN_BOTTOM: You want to activate the scanner to scan the bottom side.</description></item>
        /// <item><description>SCAN_TOP_AND_BOTTOM: You want to activate the scanner to scan double faced.</description></item>
        /// <item><description>CHNOT_DEFINED: You want to leave scan second side behavior as defined by cfg file.</description></item>
        /// </list>
        /// </returns>
        public abstract eCHScanMode OnPaperChange(eCHPaperStatus paperStatus);
        
        /// <summary>
        /// User call-back: During a automatic scan loop, this function will be called every time a onscan 
        /// event occurs (i.e. a double feed has been detected).
        /// </summary>
        /// <param name="returnCode">Scanner return code</param>
        /// <param name="hardwareStatus">Status of hardware</param>
        /// <returns>You have to return one of the following eCHMoveMode value
        /// <list type="bullet">
        /// <item><description>MOVE_NORMAL: In most cases, ePic will reject the handled document if you return CU_E_EJECT_TOP or
        /// CU_E_EJECT_BOTTOM as return code. So you have to escape the paper by yourself. It will be stored into 
        /// the cache in the root directory of your scanner emulator.</description></item>
        /// <item><description>MOVE_REJECT: Your document have been processed by on scan code and ready to be stored under path specified by the
        /// parameter settings.</description></item>
        /// <item><description>MOVE_ESCAPE: Escape paper.</description></item>
        /// <item><description>MOVE_HOLDBACK: Paper will escape from scanner after the delay expired.</description></item>
        /// </list>
        /// </returns>
        public abstract eCHMoveMode OnScanChange(CuResult returnCode, CHDeviceHwStatus hardwareStatus);

        /// <summary>
        /// Getter of loop parameters
        /// </summary>
        /// <returns>An instance of CHLoopParams class</returns>
        public static Maybe<CHLoopParams> GetLoopParameters()
        {
            // The buffer is zero-filled before the native call, so any field the native side
            // leaves unset reads back as zero.
            TPointer<_sCHLoopParams> structEquivalent = BaseChameleonInputOutput<_sCHLoopParams>.EmptyStructEquivalentPtr();
            // The TPointer must stay referenced until AsManaged below has copied the data, because
            // its finalizer frees the native memory.
            CuResult ret_code = (CuResult)ChameleonNative.ScannerLoop_Param_get(structEquivalent.DataPtr);
            // On failure the Maybe carries the code and a null value; reading Data on it throws
            // ChameleonException.
            if (ret_code != CuResult.Success) { return new Maybe<CHLoopParams>(ret_code, null); }
            CHLoopParams buffer = new CHLoopParams();
            buffer.FillWithStructEquivalent(structEquivalent.AsManaged());
            return new Maybe<CHLoopParams>(ret_code, buffer);
        }

        /// <summary>
        /// Setter of learn dll loop parameters
        /// </summary>
        /// <param name="loopParameters">An instance of CHLoopParams class</param>
        /// <returns>A CuResult</returns>
        public static CuResult SetLoopParameters(CHLoopParams loopParameters)
        {
            // Pointer builds a fresh native copy of the parameters on every access; that copy is
            // freed only when the TPointer is finalized, so it is kept alive through the call.
            var buffer = loopParameters.Pointer;
            var resultCode = (CuResult)ChameleonNative.ScannerLoop_Param_set(buffer.DataPtr);
            GC.KeepAlive(buffer);
            return resultCode;
        }

        /// <summary>
        /// Internal ID of learn dll
        /// </summary>
        public UInt32 DeviceID { get; private set; }
        /// <summary>
        /// User call-back : Getter of C# handler of Status Callback function
        /// </summary>
        public StatusCallback LoopStatusCallback
        {
            // The delegate is stored in a property so it stays reachable while the native loop
            // holds it; if it were collected, a later native callback would land on freed code.
            get; private set;
        }
        /// <summary>
        /// User call-back : Getter of C# handler of Paper Callback function
        /// </summary>
        public PaperCallback LooopPaperCallback
        {
            get; private set;
        }
        /// <summary>
        /// User call-back : Getter of C# handler of Scan Callback function
        /// </summary>
        public ScanCallback LoopScanCallback
        {
            get; private set;
        }
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="deviceID">Internal id of learn dll</param>
        public LoopHandler(UInt32 deviceID)
        {
            DeviceID = deviceID;
            // Each method group is converted to a delegate once and kept, so StartLoop hands the
            // native side the same instances that this object keeps alive.
            LoopStatusCallback = OnStatusCallback;
            LooopPaperCallback = OnPaperCallback;
            LoopScanCallback = OnScanCallback;
        }

        /// <summary>
        /// Start scanner's loop
        /// </summary>
        /// <param name="parameters">An instance of Scan_Parameters class</param>
        /// <returns>A CuResult</returns>
        public CuResult StartLoop(ScanParameters parameters)
        {
            // The TPointer is kept alive through the call so its native memory is not finalized
            // while ScannerLoop_Start is still reading it.
            var buffer = parameters.Pointer;
            // The callbacks are passed in the order paper, scan, status, which differs from the
            // order of the properties.
            var resultCode = (CuResult)ChameleonNative.ScannerLoop_Start(DeviceID, buffer.DataPtr, LooopPaperCallback, LoopScanCallback, LoopStatusCallback);
            GC.KeepAlive(buffer);
            return resultCode;
        }

        /// <summary>
        /// Move paper after on scan event
        /// </summary>
        /// <param name="moveMode">Kind of move</param>
        /// <returns>A CuResult</returns>
        public CuResult MoveAfterScan(eCHMoveMode moveMode)
        {
            // The enum is passed as its raw unsigned value, so the eCHMoveMode numbers must match
            // the native constants.
            return (CuResult)ChameleonNative.ScannerLoop_MoveAfterScan(DeviceID, (uint)moveMode);
        }

        /// <summary>
        /// Stop loop
        /// </summary>
        public CuResult StopLoop()
        {
            return (CuResult)ChameleonNative.ScannerLoop_Stop(DeviceID);
        }

        /// <summary>
        /// Void image data with the printing head. It's permit to define the kind of ejection after voiding paper - reject or escape.
        /// </summary>
        /// <param name="voidData">Byte Array who contains void data with bit to bit equivalence.</param>
        /// <param name="yMovementDot">Paper move to put the printing head at the right position</param>
        /// <param name="movementAfterVoid">Valid value are MOVE_NORMAL, MOVE_REJECT</param>
        /// <param name="printDensity">Put a 0 value to isn't use. Print density are defined into XML file</param>
        /// <returns>A CuResult</returns>
        public CuResult VoidAfterScan(VoidData voidData, UInt32 yMovementDot, FormStanding movementAfterVoid, UInt32 printDensity)
        {
            var buffer = voidData.VoidDataPtr;
            // The trailing 0 is always passed here; printDensity 0 means the density configured in
            // the XML file is used.
            var resultCode = (CuResult)ChameleonNative.ScannerLoop_VoidAfterScan(DeviceID, buffer.DataPtr, voidData.BufferSize, yMovementDot, (byte)movementAfterVoid, printDensity, 0);
            GC.KeepAlive(buffer);
            return resultCode;
        }

        /// <summary>
        /// Copies the native struct into a managed struct, then lets the user type convert it; the
        /// pointer is only read, never freed here.
        /// </summary>
        private static UserType PointerToInstance<UserType, StructEquivalent>(IntPtr pointer) where UserType : BaseChameleonInputOutput<StructEquivalent>, new()
        {
            UserType result = new UserType();
            StructEquivalent managed = (StructEquivalent)System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, typeof(StructEquivalent));
            result.FillWithStructEquivalent(managed);
            return result;
        }

        /// <summary>
        /// The status struct is copied before OnStatusChange runs, so the handler never touches
        /// native memory. The return value is always 0.
        /// </summary>
        private Int32 OnStatusCallback(UInt32 deviceID, IntPtr device_status)
        {
            var converted_status = PointerToInstance<CHDeviceHwStatus, sCHDeviceHwStatus>(device_status);
            OnStatusChange(converted_status);
            return 0;
        }

        private Int32 OnPaperCallback(UInt32 deviceId, IntPtr paper_status, IntPtr scan_mode)
        {
            // The paper status is read as a 32-bit unsigned value and cast to eCHPaperStatus, so
            // the enum values must match the native codes.
            var converted_paper_status = (UInt32)System.Runtime.InteropServices.Marshal.PtrToStructure(paper_status, typeof(UInt32));
            UInt32 result = (UInt32)OnPaperChange((eCHPaperStatus)converted_paper_status);
            // The chosen scan mode is written back through the out pointer as 4 bytes (the size of
            // UInt32), because the native caller reads its answer there.
            CopyTToPointer(scan_mode, result);
            return 0;
        }

        private Int32 OnScanCallback(UInt32 deviceId, IntPtr hardware_status, UInt32 result_code, IntPtr move_after_scan)
        {
            CuResult converted_result_code = (CuResult)result_code;
            // The hardware status is copied into managed form before the user handler runs.
            var converted_hardware_status = PointerToInstance<CHDeviceHwStatus, sCHDeviceHwStatus>(hardware_status);
            UInt32 result = (UInt32)OnScanChange(converted_result_code, converted_hardware_status);
            // The move mode is written back through move_after_scan; the native side reads it
            // after the callback returns.
            CopyTToPointer(move_after_scan, result);
            return 0;
        }
    }
}
