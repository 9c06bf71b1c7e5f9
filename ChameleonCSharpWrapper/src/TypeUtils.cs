using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// Internal C# Wrapper use to assert type and convert unmanaged structure to managed structures
    /// </summary>
    internal static class TypeUtils
    {
        /// <summary>
        /// Reads stringSize + 1 bytes, so the source buffer must hold one byte past stringSize.
        /// TrimEnd then removes the terminator and any trailing NULs; for example, "AB\0\0" becomes
        /// "AB".
        /// </summary>
        internal static string PointerToString(IntPtr stringPointer, UInt64 stringSize)
        {
            var managed_array = new byte[stringSize + 1];
            // Marshal.Copy does not check the native bounds; an undersized buffer leads to an
            // out-of-range read.
            Marshal.Copy(stringPointer, managed_array, 0, managed_array.Length);
            return Encoding.UTF8.GetString(managed_array).TrimEnd('\0');
        }

        internal static void CopyTToPointer<T>(IntPtr target, T value)
        {
            TPointer<T> tmp = new TPointer<T>(value);
            // Exactly TSize bytes are written to target, so the target must be at least the
            // marshalled size of T.
            ChameleonNative.CopyMemory(target, tmp.DataPtr, (UInt32)TPointer<T>.TSize);
            // tmp frees its memory when finalized, so it must stay reachable until the copy ends.
            GC.KeepAlive(tmp);
        }
        /// <summary>
        /// Class use to convert string in managed <see cref="TPointer{T}"/> without overhead
        /// </summary>
        internal class StringPointer
        {
            public UInt64 Length { get; private set; }
            public IntPtr DataPtr { get; private set; }

            public StringPointer(UInt64 length)
            {
                Length = length;
                // One extra zeroed byte keeps the buffer NUL-terminated for native readers. The
                // cast to Int32 fails for lengths at or above 2^31.
                DataPtr = Marshal.AllocHGlobal((Int32)length + 1);
                ChameleonNative.RtlZeroMemory(DataPtr, (Int32)length + 1);
            }

            public StringPointer(string value)
            {
                var buffer_to_copy = Encoding.UTF8.GetBytes(value);
                Length = (UInt64)buffer_to_copy.Length;
                DataPtr = Marshal.AllocHGlobal((Int32)Length + 1);
                ChameleonNative.RtlZeroMemory(DataPtr, (Int32)Length + 1);
                // Only the encoded bytes are copied; the final byte stays zero from RtlZeroMemory
                // above, so the buffer is always terminated.
                Marshal.Copy(buffer_to_copy, 0, DataPtr, buffer_to_copy.Length);
            }

            public String AsManagedString()
            {
                var managed = PointerToString(DataPtr, Length);
                // The finalizer frees DataPtr, so this object stays alive until the copy ends.
                GC.KeepAlive(this);
                return managed;
            }

            /// <summary>
            /// The memory is freed only at finalization, so anyone holding DataPtr must also keep
            /// this object reachable.
            /// </summary>
            ~StringPointer()
            {
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        internal class ImageFromScannerStructPointer
        {
            public IntPtr DataPtr { get; private set; } = IntPtr.Zero;
            private ImageFromScannerStruct imageFromScannerStruct;

            public ImageFromScannerStructPointer (int imageSize)
            {

                imageFromScannerStruct = new ImageFromScannerStruct();

                // With a size of 0 or less no image buffer is allocated, and the pointer stays
                // zero; FreeHGlobal on IntPtr.Zero does nothing.
                if (imageSize > 0)
                {
                    imageFromScannerStruct.dwImageBufferSize = (UInt32)imageSize;
                    imageFromScannerStruct.bytImageBuffer = Marshal.AllocHGlobal(imageSize);
                    ChameleonNative.RtlZeroMemory(imageFromScannerStruct.bytImageBuffer, imageSize);
                }

                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<ImageFromScannerStruct>());
                // The struct is copied into native memory, but bytImageBuffer is copied as an
                // address only, so both allocations share the image buffer.
                Marshal.StructureToPtr(imageFromScannerStruct, DataPtr, true);
            }

            public ImageFromScannerStruct AsManaged()
            {
                var managed = (ImageFromScannerStruct)Marshal.PtrToStructure(DataPtr, typeof(ImageFromScannerStruct));
                // The finalizer frees DataPtr, so this object stays alive until the copy ends.
                GC.KeepAlive(this);
                return managed;
            }

            ~ImageFromScannerStructPointer()
            {
                // The image buffer is freed through the managed copy of the pointer, so a buffer
                // swapped in by native code is not the one freed.
                Marshal.FreeHGlobal(imageFromScannerStruct.bytImageBuffer);
                Marshal.FreeHGlobal(DataPtr);
            }
        }
        
        internal class sCcgDecodeResultPtr
        {
            public IntPtr DataPtr { get; private set; } = IntPtr.Zero;
            private sCcgDecodeResult decoderResult;

            public sCcgDecodeResultPtr(int decodeSize)
            {
                decoderResult = new sCcgDecodeResult();
                if (decodeSize > 0)
                {
                    decoderResult.data_length = (UInt32)decodeSize;
                    // One byte beyond decodeSize is allocated and zeroed, because PointerToString
                    // reads data_length + 1 bytes.
                    decoderResult.ptrData = Marshal.AllocHGlobal(decodeSize + 1);
                    ChameleonNative.RtlZeroMemory(decoderResult.ptrData, decodeSize + 1);
                }
                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<sCcgDecodeResult>());
                Marshal.StructureToPtr(decoderResult, DataPtr, true);
            }

            public sCcgDecodeResult AsManaged()
            {
                var managed = (sCcgDecodeResult)Marshal.PtrToStructure(DataPtr, typeof(sCcgDecodeResult));
                // The finalizer frees DataPtr, so this object stays alive until the copy ends.
                GC.KeepAlive(this);
                return managed;
            }

            ~sCcgDecodeResultPtr()
            {
                Marshal.FreeHGlobal(decoderResult.ptrData);
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        /// <summary>
        /// Universal pointer convertion system : managed C# &lt;-&gt; Unmanaged code.
        /// Can be use for simple structure, but also buffers.
        /// </summary>
        /// <typeparam name="T">Is a structure with attribut StructLayout.</typeparam>
        internal class TPointer<T>
        {
            public IntPtr DataPtr { get; private set; } = IntPtr.Zero;
            public static int TSize
            {
                get { return Marshal.SizeOf<T>(); }
            }

            public TPointer(in T value)
            {
                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
                // The final argument is false: this freshly allocated memory holds no old struct
                // to release.
                Marshal.StructureToPtr(value, DataPtr, false);
            }

            public TPointer()
            {
                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
                // Zeroing lets native code rely on unset fields being 0.
                ChameleonNative.RtlZeroMemory(DataPtr, Marshal.SizeOf<T>());
            }

            public T AsManaged()
            {
                var managed = (T)Marshal.PtrToStructure(DataPtr, typeof(T));
                // The finalizer frees DataPtr, so this object stays alive until the copy ends.
                GC.KeepAlive(this);
                return managed;
            }

            ~TPointer()
            {
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        /// <summary>
        /// Universal pointer convertion system : managed C# &lt;-&gt; Unmanaged code.
        /// Can be use for simple structure, but also buffers.
        /// </summary>
        /// <typeparam name="T">Is a structure with attribut StructLayout.</typeparam>
        internal class TArrayPointer<T>
        {
            public IntPtr DataPtr { get; private set; } = IntPtr.Zero;
            public static int TSize
            {
                get { return Marshal.SizeOf<T>(); }
            }

            public int Elements { get; private set; }

            public TArrayPointer(int elements)
            {
                // No overflow check is made: a large elements count can wrap the byte size. A
                // count of 0 allocates an empty block.
                DataPtr = Marshal.AllocHGlobal(Marshal.SizeOf<T>() * elements);
                ChameleonNative.RtlZeroMemory(DataPtr, Marshal.SizeOf<T>() * elements);
                Elements = elements;
            }

            public T[] AsManaged()
            {
                T[] result = new T[Elements];
                var data = DataPtr;
                for (int i = 0; i < Elements; i++)
                {
                    // The elements are read one after another, each TSize bytes apart, which
                    // assumes the native array has no padding between elements.
                    result[i] = Marshal.PtrToStructure<T>(data);
                    data = data + TSize;
                }
                return result;
            }

            ~TArrayPointer()
            {
                Marshal.FreeHGlobal(DataPtr);
            }
        }

        internal class BytesArrayPointer : TArrayPointer<byte>
        {
            public BytesArrayPointer(int elements) : base(elements)
            {
            }

            public BytesArrayPointer(byte[] elements) : base(elements.Length)
            {
                Marshal.Copy(elements, 0, DataPtr, elements.Length);
            }
        }
    }
}
