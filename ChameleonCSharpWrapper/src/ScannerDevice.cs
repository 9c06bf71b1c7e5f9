/*
 * Describes one scanner reported by the native library: its identity (id, USB vendor and product,
 * serial number, type, model), how it is reached (port kind, IP address and port, file descriptor)
 * and its USB endpoints. FillWithStructEquivalent copies a native ScannerDeviceStruct field by
 * field. FromPointerArray runs it on each entry of a native array to build managed device objects.
 * ToString prints only the identity and the port kind.
 */
using ChameleonCSharpWrapper.NativeLibraryWrapper;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    public class ScannerDevice : BaseChameleonInputOutput<ScannerDeviceStruct>
    {
        #region Public members

        public uint	DeviceId { get; private set; }
        public uint	USBVid { get; private set; }
        public uint	USBPid { get; private set; }
        public string SerialNumber { get; private set; }
        public eScannerType ScannerType { get; private set; }
        public eDeviceModel DeviceModel { get; private set; }
        public eCommunicationPort CommunicationPort { get; private set; }
        public string IPAddress { get; private set; }
        public uint	IPPort { get; private set; }
        public int FileDescriptor { get; private set; }
        public byte	USBEndpointRX { get; private set; }
        public byte	USBEndpointTX { get; private set; }
        public byte	USBEndpointRX_RT { get; private set; }
        public byte	USBEndpointTX_RT { get; private set; }
        #endregion

        #region Object overrides
        /// <summary>
        /// Converts an instance into its string representation for diagnostic purposes
        /// </summary>
        /// <returns>The string representation of the object</returns>
        public override string ToString()
        {
            // IP address, IP port, file descriptor and the four endpoint bytes are left out of
            // this text.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine($"Device Id = {DeviceId}");
            stringBuilder.AppendLine($"USB Vid = {USBVid}");
            stringBuilder.AppendLine($"USB Pid = {USBPid}");
            // The serial number may be null, and the ?? prints the word null so the line is never
            // blank.
            stringBuilder.AppendLine($"Serial Number = {SerialNumber ?? "null"}");
            stringBuilder.AppendLine($"Scanner Type = {ScannerType}");
            stringBuilder.AppendLine($"DeviceModel = {DeviceModel}");
            stringBuilder.AppendLine($"CommunicationPort = {CommunicationPort}");
            return stringBuilder.ToString();
        }
        #endregion

        #region Private methods
        internal override void FillWithStructEquivalent(in ScannerDeviceStruct structEquivalent)
        {
            DeviceId 			     = structEquivalent.dwDeviceID;
            USBVid 				     = structEquivalent.dwVid;
            USBPid 				     = structEquivalent.dwPid;
            // Both string properties take the struct's string fields as they are, so either one
            // may be null.
            SerialNumber = structEquivalent.szSerialNumber;
            // These three casts do no range check, so an unknown native code gives an enum value
            // holding that number.
            ScannerType 		     = (eScannerType)structEquivalent.scannerType;
            DeviceModel 		     = (eDeviceModel)structEquivalent.deviceModel;
            CommunicationPort   	 = (eCommunicationPort)structEquivalent.commPort;
            IPAddress = structEquivalent.szIPAddress;
            IPPort 				     = structEquivalent.dwIPPort;
            FileDescriptor 		     = structEquivalent.dFileDescriptor;
            USBEndpointRX 		     = structEquivalent.bUsbEnpointRx;
            USBEndpointTX 		     = structEquivalent.bUsbEnpointTx;
            USBEndpointRX_RT 		 = structEquivalent.bUsbEnpointRx_RT;
            USBEndpointTX_RT 		 = structEquivalent.bUsbEnpointTx_RT;
        }
        #endregion
        #region Internal static methods
        /// <summary>
        /// Converts the whole native array with AsManaged, then wraps only the first updatedLength
        /// entries. For example, if AsManaged gives 8 slots and updatedLength is 3, the result
        /// holds 3 devices built from indexes 0 to 2. If updatedLength is 0, the result is an empty
        /// array. A negative value makes the array allocation throw, and a value above the managed
        /// length makes indexing throw.
        /// </summary>
        internal static ScannerDevice[] FromPointerArray(TypeUtils.TArrayPointer<ScannerDeviceStruct> arrayPointer, int updatedLength)
        {
            ScannerDeviceStruct[]  managedArray = arrayPointer.AsManaged();
            ScannerDevice[] objectArray = new ScannerDevice[updatedLength];

            for (int i = 0; i < updatedLength; i++)
            {
                // A new object is made for each entry, so every device in the result is
                // independent.
                objectArray[i] = new ScannerDevice();
                objectArray[i].FillWithStructEquivalent(in managedArray[i]);
            }
            return objectArray;
        }

        #endregion

    }
}
