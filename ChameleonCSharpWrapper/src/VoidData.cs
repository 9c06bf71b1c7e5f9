/*
 * Holds a byte array for native calls. BufferSize reports its length, and VoidDataPtr builds a new
 * BytesArrayPointer from Data on every read.
 */
namespace ChameleonCSharpWrapper
{
    public class VoidData
    {
        public byte[] Data { get; set; }
        public uint BufferSize
        {
            get
            {
                return (uint)Data.Length;
            }
        }

        public VoidData(byte[] buffer)
        {
            Data = buffer;
        }

        internal TypeUtils.BytesArrayPointer VoidDataPtr
        {
            get { return new TypeUtils.BytesArrayPointer(Data); }
        }
    }
}
