using System;
using System.Runtime.InteropServices;

namespace ChameleonCSharpWrapper
{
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
            if (ret != CuResult.Success) return new Maybe<CHLoopParams>(ret, null);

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

        int OnScanCallback(uint deviceId, nint hardware_status, uint result_code, nint move_after_scan)
        {
            // retrieve the return code
            var returnCode = (CuResult)result_code;

            // retrieve the hardware status
            var chDeviceHwStatus = PointerToInstance<CHDeviceHwStatus, sCHDeviceHwStatus>(hardware_status);

            // Modify the move status in response to the return code and status
            var moveAfterScan = (uint)OnScanChange(returnCode, chDeviceHwStatus);

            // copy the value of the pointer to the native memory
            TypeUtils.CopyTToPointer(move_after_scan, moveAfterScan);

            return 0;
        }
    }
}
