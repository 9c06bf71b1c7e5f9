/*
 * Exposes library-wide entry points that forward to ChameleonNative and cast each returned code to
 * CuResult. InitLibrary takes its bit masks from a ChameleonFeatures and a WorkingParams that are
 * built beforehand. GetLibraryRelease and GetAvailableDevices allocate an unmanaged buffer, call
 * the native function, and on success convert that buffer into managed values wrapped in a Maybe.
 * On failure they return a Maybe that holds only the error code.
 */
using System;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    public static class Chameleon
    {
        public static CuResult InitLibrary(ChameleonFeatures features, eCuLogVerbosity logVerbosity, string logFilePath, WorkingParams workingParams)
        {
            return (CuResult)ChameleonNative.InitLibrary(features.Features, (uint)logVerbosity, logFilePath, workingParams.WorkingOptions);
        }

        public static CuResult DeInitLibrary()
        {
            return (CuResult)ChameleonNative.DeInitLibrary();
        }

        /// <summary>
        /// stringLength sets the buffer capacity passed to the native call, and the text is read
        /// from the buffer only when the call reports Success.
        /// </summary>
        public static Maybe<string> GetLibraryRelease(ulong stringLength = 512)
        {
            var returnBuffer = new TypeUtils.StringPointer(stringLength);
            var resultCode = (CuResult)ChameleonNative.GetLibraryRelease(returnBuffer.DataPtr, (uint)returnBuffer.Length);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<string>(resultCode);
            }

            return new Maybe<string>(resultCode, returnBuffer.AsManagedString());
        }

        public static Maybe<ChameleonDevice[]> GetAvailableDevices(eCommunicationPort port, uint searchTimeSpan, uint maxDevice = 5)
        {
            TypeUtils.TArrayPointer<ScannerDeviceStruct> returnBuffer = BaseChameleonInputOutput<ScannerDeviceStruct>.EmptyStructEquivalentArray((int)maxDevice);
            // maxDevice goes in through this pointer, and after the call the same pointer is read
            // back as the count of entries to convert, so only that many of the maxDevice slots
            // become ChameleonDevice objects.
            TypeUtils.TPointer<uint> inputData = new TypeUtils.TPointer<uint>(in maxDevice);

            var resultCode = (CuResult)ChameleonNative.Scanner_GetDevicesAvailable(returnBuffer.DataPtr, inputData.DataPtr, (byte)port, searchTimeSpan, 0, IntPtr.Zero);
            if (resultCode != CuResult.Success)
            {
                return new Maybe<ChameleonDevice[]>(resultCode);
            }

            ScannerDevice[] returnInfoDevices = ScannerDevice.FromPointerArray(returnBuffer, (int)inputData.AsManaged());
            ChameleonDevice[] chamDevice = new ChameleonDevice[returnInfoDevices.Length];
            for (int i = 0; i < returnInfoDevices.Length; i++)
            {
                chamDevice[i] = new ChameleonDevice(returnInfoDevices[i]);
            }

            return new Maybe<ChameleonDevice[]>(resultCode, chamDevice);
        }
    }
}
