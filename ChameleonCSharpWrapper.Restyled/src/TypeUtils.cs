/*
 * Moves data between managed values and unmanaged memory blocks from Marshal.AllocHGlobal for the
 * native calls. Each pointer class allocates in its constructor and hands DataPtr to native code.
 * AsManaged, where a class has it, reads results back. The blocks are freed only in a finalizer,
 * so a caller must keep the object reachable while native code uses DataPtr. CopyTToPointer writes
 * a value into memory the native side owns, as the loop callbacks do with their out parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ChameleonCSharpWrapper
{
    internal static class TypeUtils
    {
        internal static string PointerToString(IntPtr stringPointer, UInt64 stringSize)
        {
            // One byte more than stringSize is read, and trailing NULs are trimmed after UTF-8
            // decoding; for stringSize 5 holding "hello", six bytes are copied and the sixth, a
            // zero, is dropped.
            var bytes = new byte[stringSize + 1];

            Marshal.Copy(stringPointer, bytes, 0, bytes.Length);

            return Encoding.UTF8.GetString(bytes).TrimEnd(new char[] { '\0' });
        }

        internal static void CopyTToPointer<T>(IntPtr target, T value)
        {
            // A temporary unmanaged copy of the value is made and then copied into target. The
            // temporary block is freed only when the TPointer finalizer runs, so it is kept alive
            // until the copy ends.
            var sourcePtr = new TPointer<T>(value);

            // Exactly TSize bytes are written, so target must have room for a whole T; for a uint
            // that is four bytes.
            ChameleonNative.CopyMemory(target, sourcePtr.DataPtr, ((uint)TPointer<T>.TSize));
            GC.KeepAlive(sourcePtr);
        }

        internal class StringPointer
        {
            internal UInt64 Length { get; private set; }

            internal IntPtr DataPtr { get; private set; }

            internal string AsManagedString() => PointerToString(DataPtr, Length);

            ~StringPointer()
            {
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        internal class ImageFromScannerStructPointer
        {
            private ImageFromScannerStruct imageFromScannerStruct;
            internal IntPtr DataPtr { get; private set; } = IntPtr.Zero;

            /// <summary>
            /// When imageSize is zero or negative no image buffer is allocated, and the struct
            /// keeps its default buffer pointer and size.
            /// </summary>
            internal ImageFromScannerStructPointer(int imageSize)
            {
                imageFromScannerStruct = new ImageFromScannerStruct();
                if (imageSize > 0)
                {
                    imageFromScannerStruct.dwImageBufferSize = (uint)imageSize;
                    imageFromScannerStruct.bytImageBuffer = Marshal.AllocHGlobal(imageSize);

                    ChameleonNative.RtlZeroMemory(imageFromScannerStruct.bytImageBuffer, imageSize);
                }

                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<ImageFromScannerStruct>());

                Marshal.StructureToPtr(imageFromScannerStruct, DataPtr, true);
            }

            /// <summary>
            /// Reads the struct back from DataPtr, so fields the native side wrote there become
            /// visible; the finalizer still frees the buffer pointer recorded at construction.
            /// </summary>
            internal ImageFromScannerStruct AsManaged() => (ImageFromScannerStruct)Marshal.PtrToStructure(DataPtr, typeof(ImageFromScannerStruct));

            ~ImageFromScannerStructPointer()
            {
                Marshal.FreeHGlobal(imageFromScannerStruct.bytImageBuffer);
                Marshal.FreeHGlobal(DataPtr);
            }
        }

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
                    // One extra zeroed byte follows the data_length bytes; for decodeSize 10,
                    // eleven bytes are allocated and data_length is 10.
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

        internal class TPointer<T>
        {
            internal static int TSize => Marshal.SizeOf<T>();

            internal IntPtr DataPtr { get; private set; } = IntPtr.Zero;

            internal TPointer(in T value)
            {
                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());

                Marshal.StructureToPtr(value, DataPtr, true);
            }

            internal TPointer()
            {
                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());

                // The parameterless form zero-fills the block, so native code reading it sees no
                // leftover bytes.
                ChameleonNative.RtlZeroMemory(DataPtr, Marshal.SizeOf<T>());
            }

            internal T AsManaged() => (T)Marshal.PtrToStructure(DataPtr, typeof(T));

            ~TPointer()
            {
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        internal class TArrayPointer<T>
        {
            internal static int TSize => Marshal.SizeOf<T>();

            internal int Elements { get; private set; }

            internal IntPtr DataPtr { get; private set; } = IntPtr.Zero;

            internal TArrayPointer(int elements)
            {
                // The size is element size times count; TArrayPointer<uint>(4) allocates and
                // zeroes 16 bytes.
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
            /// Copies the whole array into the block, so Elements equals the array's length.
            /// </summary>
            internal BytesArrayPointer(byte[] elements) : base(elements.Length)
            {
                Marshal.Copy(elements, 0, DataPtr, elements.Length);
            }
        }
    }
}
