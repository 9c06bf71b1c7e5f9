/*
 * Wraps per-device and global decoder functions of ChameleonNative in managed methods that return
 * CuResult or Maybe values. ChameleonBase holds the device ID and supplies generic helpers: each
 * one allocates an unmanaged buffer, passes its DataPtr along with DeviceID to a native delegate,
 * and on Success converts the buffer back into a managed value. ChameleonDecoder uses those
 * helpers for its instance operations, which all target the DeviceID given at construction, and
 * calls ChameleonNative directly for its static global settings. Input buffers are kept reachable
 * with GC.KeepAlive until the native call returns.
 */
using System;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// DeviceID is fixed at construction and is passed as the first argument to the native call in
    /// every helper below.
    /// </summary>
    public class ChameleonBase
    {
        public uint DeviceID { get; private set; }
        public ChameleonBase(uint deviceId)
        {
            DeviceID = deviceId;
        }

        /// <summary>
        /// The delegate receives the device ID, the buffer pointer and the buffer length, and the
        /// buffer is converted to a string only on Success; otherwise the Maybe carries just the
        /// code.
        /// </summary>
        protected Maybe<string> NativeGetString(Func<UInt32, IntPtr, UInt32, UInt32> func, ulong stringLength = 512)
        {
            var returnBuffer = new TypeUtils.StringPointer(stringLength);
            var resultCode = (CuResult)func(DeviceID, returnBuffer.DataPtr, (uint)returnBuffer.Length);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<string>(resultCode);
            }

            return new Maybe<string>(resultCode, returnBuffer.AsManagedString());
        }

        /// <summary>
        /// Sends the struct produced by inputStruct.Pointer and returns the result code unchanged,
        /// whether or not it is Success.
        /// </summary>
        protected CuResult NativeSetterStruct<StructEquivalent>(Func<UInt32, IntPtr, UInt32> function, BaseChameleonInputOutput<StructEquivalent> inputStruct)
        {
            TypeUtils.TPointer<StructEquivalent> configToSet = inputStruct.Pointer;
            var resultCode = (CuResult)function(DeviceID, configToSet.DataPtr);
            // Keeps the pointer wrapper reachable until the native call has returned, in case its
            // finalizer would release the memory behind DataPtr while the call is still using it.
            GC.KeepAlive(configToSet);
            return resultCode;
        }

        protected CuResult NativeSetString(Func<UInt32, IntPtr, UInt32> function, string value)
        {
            TypeUtils.StringPointer configToSet = new TypeUtils.StringPointer(value);
            var resultCode = (CuResult)function(DeviceID, configToSet.DataPtr);
            GC.KeepAlive(configToSet);
            return resultCode;
        }

        /// <summary>
        /// T must derive from BaseChameleonInputOutput&lt;StructEquivalent&gt; and have a
        /// parameterless constructor, because the native output is read as StructEquivalent and
        /// then copied into a freshly created T through FillWithStructEquivalent.
        /// </summary>
        protected Maybe<T> NativeGetParameters<T, StructEquivalent>(Func<UInt32, IntPtr, UInt32> function) where T: BaseChameleonInputOutput<StructEquivalent>, new()
        {
            var returnConfig = BaseChameleonInputOutput<StructEquivalent>.EmptyStructEquivalentPtr();
            var resultCode = (CuResult)function(DeviceID, returnConfig.DataPtr);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<T>(resultCode);
            }

            StructEquivalent returnedStruct = returnConfig.AsManaged();
            var returnedData = new T();
            returnedData.FillWithStructEquivalent(returnedStruct);
            return new Maybe<T>(resultCode, returnedData);
        }

        /// <summary>
        /// Used for outputs that need no conversion: the native function writes into a default
        /// TPointer&lt;T&gt;, and the value is read back as T only on Success.
        /// </summary>
        protected Maybe<T> NativeGetT<T>(Func<UInt32, IntPtr, UInt32> function)
        {
            TypeUtils.TPointer<T> returnPointer = new TypeUtils.TPointer<T>();
            var resultCode = (CuResult)function(DeviceID, returnPointer.DataPtr);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<T>(resultCode);
            }

            return new Maybe<T>(resultCode, returnPointer.AsManaged());
        }

    }

    /// <summary>
    /// Instance members act on the decoder identified by DeviceID, while static members call global
    /// decoder functions that take no device ID.
    /// </summary>
    public class ChameleonDecoder : ChameleonBase
    {
        public static CuResult SetAssetsPath(string assetPath)
        {
            TypeUtils.StringPointer pAssetsPath = new TypeUtils.StringPointer(assetPath);

            var resultCode = (CuResult)ChameleonNative.Decoder_SetAssetsPath(pAssetsPath.DataPtr);
            GC.KeepAlive(pAssetsPath);
            return resultCode;
        }

        public static Maybe<Tuple<string, int>> GeneralParam_get(string paramName)
        {
            // The value starts at 0 and is returned only on Success, so a failed call never
            // exposes it.
            TypeUtils.TPointer<int> pInput = new TypeUtils.TPointer<int>(0);
            TypeUtils.StringPointer pParamName = new TypeUtils.StringPointer(paramName);

            CuResult resultCode = (CuResult)ChameleonNative.Decoder_GeneralParam_get(pParamName.DataPtr, pInput.DataPtr);
            GC.KeepAlive(pParamName);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<Tuple<string, int>>(resultCode);
            }

            // The tuple echoes the requested name alongside the value read from the native output.
            return new Maybe<Tuple<string, int>>(resultCode, new Tuple<string, int>(paramName, pInput.AsManaged()));
        }

        public static CuResult GeneralParam_set(string paramName, int value)
        {
            TypeUtils.StringPointer pParamName = new TypeUtils.StringPointer(paramName);
            var resultCode = (CuResult)ChameleonNative.Decoder_GeneralParam_set(pParamName.DataPtr, value);
            GC.KeepAlive(pParamName);
            return resultCode;
        }

        public static CuResult GeneralParam_load(string filePath)
        {
            TypeUtils.StringPointer pBuffer = new TypeUtils.StringPointer(filePath);

            var resultCode = (CuResult)ChameleonNative.Decoder_GeneralParam_load(pBuffer.DataPtr);
            GC.KeepAlive(pBuffer);
            return resultCode;
        }

        /// <summary>
        /// Both strings are marshalled into unmanaged memory and kept alive through the call, and
        /// the returned position struct is copied into a new DecoderFieldPosition only on Success.
        /// </summary>
        public static Maybe<DecoderFieldPosition> ExtractFieldPosition(string decodingResult, string fieldID)
        {
            TypeUtils.StringPointer input = new TypeUtils.StringPointer(decodingResult);
            TypeUtils.StringPointer fieldIDData = new TypeUtils.StringPointer(fieldID);
            var returnField = BaseChameleonInputOutput<sDecoderFieldPosition>.EmptyStructEquivalentPtr();

            var resultCode = (CuResult)ChameleonNative.Decoder_ExtractFieldPosition(input.DataPtr, fieldIDData.DataPtr, returnField.DataPtr);
            GC.KeepAlive(input);
            GC.KeepAlive(fieldIDData);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<DecoderFieldPosition>(resultCode);
            }

            DecoderFieldPosition decoderField = new DecoderFieldPosition();
            decoderField.FillWithStructEquivalent(returnField.AsManaged());
            return new Maybe<DecoderFieldPosition>(resultCode, decoderField);
        }

        public ChameleonDecoder(uint deviceId) : base(deviceId)
        {
        }

        public CuResult AddCardFromFile(string filePath)
        {
            return NativeSetString(ChameleonNative.Decoder_AddCardFromFile, filePath);
        }

        /// <summary>
        /// The buffer content is passed as a string, in the same way that AddCardFromFile passes a
        /// path.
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

        public Maybe<Tuple<string, int>> DeviceParam_get(string paramName)
        {
            TypeUtils.TPointer<int> pInput = new TypeUtils.TPointer<int>(0);
            // Despite its name, this variable holds paramName, not a file path.
            TypeUtils.StringPointer configFilePath = new TypeUtils.StringPointer(paramName);

            CuResult resultCode = (CuResult)ChameleonNative.Decoder_DeviceParam_get(DeviceID, configFilePath.DataPtr, pInput.DataPtr);
            GC.KeepAlive(configFilePath);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<Tuple<string, int>>(resultCode);
            }

            return new Maybe<Tuple<string, int>>(resultCode, new Tuple<string, int>(paramName, pInput.AsManaged()));
        }

        public CuResult DeviceParam_set(string paramName, int value)
        {
            TypeUtils.StringPointer configFilePath = new TypeUtils.StringPointer(paramName);
            var resultCode = (CuResult)ChameleonNative.Decoder_DeviceParam_set(DeviceID, configFilePath.DataPtr, value);
            GC.KeepAlive(configFilePath);
            return resultCode;
        }

        public CuResult DeviceParam_load(string filePath)
        {
            return NativeSetString(ChameleonNative.Decoder_DeviceParam_load, filePath);
        }

        /// <summary>
        /// Works in two native steps. Decoder_GetLastDecode takes the decode request and writes the
        /// size of the result; then a buffer of that size is allocated and
        /// Decoder_GetLastDecodeResult fills it. A failure in either step returns that step's code
        /// with no value.
        /// </summary>
        public Maybe<CcgDecodeResult> DecodeLastImage(CcgDecodeData decodeData)
        {
            TypeUtils.TPointer<sCcgDecodeData> inputData = decodeData.Pointer;
            TypeUtils.TPointer<UInt32> outputDataSizePointer = new TypeUtils.TPointer<UInt32>(0);
            var resultCode = (CuResult)ChameleonNative.Decoder_GetLastDecode(DeviceID, inputData.DataPtr, outputDataSizePointer.DataPtr);
            GC.KeepAlive(inputData);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<CcgDecodeResult>(resultCode);
            }

            //Get Result data
            TypeUtils.sCcgDecodeResultPtr outputData = new TypeUtils.sCcgDecodeResultPtr((int)outputDataSizePointer.AsManaged());
            // This call must come after Decoder_GetLastDecode, because outputData was sized from
            // the length that call reported.
            resultCode = (CuResult)ChameleonNative.Decoder_GetLastDecodeResult(DeviceID, outputData.DataPtr);

            if (resultCode != CuResult.Success)
            {
                return new Maybe<CcgDecodeResult>(resultCode);
            }

            CcgDecodeResult result = new CcgDecodeResult();
            result.FillWithStructEquivalent(outputData.AsManaged());
            // outputData frees the result buffer when finalized, so it stays alive until it is read.
            GC.KeepAlive(outputData);
            return new Maybe<CcgDecodeResult>(resultCode, result);
        }
    }
}
