/*
 * Static entry points for native calls that apply to the whole library: init and teardown, the
 * release string, and device discovery. Each method forwards its arguments to the native API and
 * casts the returned uint to CuResult. Where a value is produced, it is wrapped with that code in
 * a Maybe whose value is null on failure. Discovery turns raw scanner records into ChameleonDevice
 * objects, and each of those carries the device ID that per-device calls use.
 */
using System;

namespace ChameleonCSharpWrapper
{
    public static class Chameleon
    {
        public static CuResult InitLibrary(ChameleonFeatures features, eCuLogVerbosity logVerbosity, string? logFilePath, WorkingParams workingParams)
        {
            // Both flag sets go in as their accumulated uint bit masks, the verbosity enum goes in
            // as its underlying number, and logFilePath is allowed to be null.
            uint output = ChameleonNative.InitLibrary(features.Features, (uint)logVerbosity, logFilePath, workingParams.WorkingOptions);

            return (CuResult)output;
        }

        public static CuResult DeInitLibrary()
        {
            uint output = ChameleonNative.DeInitLibrary();

            return (CuResult)output;
        }

        public static Maybe<string> GetLibraryRelease(ulong stringLength = 512)
        {
            var strPtr = new TypeUtils.StringPointer(stringLength);

            CuResult res = (CuResult)ChameleonNative.GetLibraryRelease(strPtr.DataPtr, (uint)strPtr.Length);

            if (res != CuResult.Success)
            {
                return new Maybe<string>(res, null);
            }
            else
            {
                return new Maybe<string>(res, strPtr.AsManagedString());
            }
        }

        public static Maybe<ChameleonDevice[]> GetAvailableDevices(eCommunicationPort port, uint searchTimeSpan, uint maxDevice = 5)
        {
            var scannerArrayPtr = BaseChameleonInputOutput<ScannerDeviceStruct>.EmptyStructEquivalentArray((int)maxDevice);
            // The count cell starts at maxDevice, the same capacity as the preallocated array.
            // After Success its value is read back to decide how many of those entries are
            // converted into devices.
            var mDevCountPtr = new TypeUtils.TPointer<uint>(in maxDevice);

            CuResult scanner_getDeviceAvailablesResult = (CuResult)ChameleonNative.Scanner_GetDevicesAvailable(scannerArrayPtr.DataPtr, mDevCountPtr.DataPtr, (byte)port, searchTimeSpan, 0, IntPtr.Zero);

            if (scanner_getDeviceAvailablesResult != CuResult.Success)
            {
                return new Maybe<ChameleonDevice[]>(scanner_getDeviceAvailablesResult, null);
            }
            else
            {
                ScannerDevice[] scannerDevice = ScannerDevice.FromPointerArray(scannerArrayPtr, (int)mDevCountPtr.AsManaged());
                ChameleonDevice[] chamDevice = new ChameleonDevice[scannerDevice.Length];
                for (int i = 0; i < scannerDevice.Length; i++)
                {
                    chamDevice[i] = new ChameleonDevice(scannerDevice[i]);
                }

                return new Maybe<ChameleonDevice[]>(scanner_getDeviceAvailablesResult, chamDevice);
            }
        }
    }
}
