/*
 * Describes one scanner reported by the native layer: its ids, USB vendor and product ids,
 * endpoints, serial number, model, port, network address and file descriptor. FromPointerArray
 * turns a native array of ScannerDeviceStruct into managed objects and fills each one through
 * FillWithStructEquivalent. That method is the only place the properties are set. ToString prints
 * the identity fields but leaves out the IP address, port, file descriptor and endpoint values.
 */
using System;
using System.Text;
using ChameleonCSharpWrapper.Exceptions;

namespace ChameleonCSharpWrapper
{
    public class ScannerDevice : BaseChameleonInputOutput<ScannerDeviceStruct>
    {
        /// <summary>
        /// updatedLength, not the array's own length, decides how many entries are converted. Zero
        /// gives an empty array. A value larger than the managed copy makes devicesTemp[i] throw
        /// IndexOutOfRangeException.
        /// </summary>
        internal static ScannerDevice[] FromPointerArray(TypeUtils.TArrayPointer<ScannerDeviceStruct> arrayPointer, int updatedLength)
        {
            // The whole array is copied to managed structs first. Entries at or past updatedLength
            // are then ignored.
            ScannerDeviceStruct[] devicesTemp = arrayPointer.AsManaged();
            ScannerDevice[] devices = new ScannerDevice[updatedLength];
            for (int i = 0; i < updatedLength; i++)
            {
                devices[i] = new ScannerDevice();
                devices[i].FillWithStructEquivalent(devicesTemp[i]);
            }

            return devices;
        }
        
        public uint DeviceId  {get; private set; }
        public uint USBVid  {get; private set;}
        public uint USBPid { get; private set; }
        public string SerialNumber {get; private set; }
        public eScannerType ScannerType {get; private set; }
        public eDeviceModel DeviceModel {get; private set; }
        public eCommunicationPort CommunicationPort {get; private set; }
        public string IPAddress { get; private set; }
        public uint IPPort {get; private set; }
        public int FileDescriptor {get; private set; }
        public byte USBEndpointRX  { get; private set; }
        public byte USBEndpointTX  { get; private set; }
        public byte USBEndpointRX_RT  { get; private set; }
        public byte USBEndpointTX_RT  { get; private set; }

        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine($"Device Id = {DeviceId}");
            b.AppendLine($"USB Vid = {USBVid}");
            b.AppendLine($"USB Pid = {USBPid}");
            // A null serial number prints as the text null instead of an empty value.
            b.AppendLine($"Serial Number = {SerialNumber??"null"}");
            b.AppendLine($"Scanner Type = {ScannerType}");
            b.AppendLine($"DeviceModel = {DeviceModel}");
            b.AppendLine($"CommunicationPort = {CommunicationPort}");
            return b.ToString();
        }

        internal override void FillWithStructEquivalent(in ScannerDeviceStruct structEquivalent)
        {
            DeviceId = structEquivalent.dwDeviceID;
            USBVid = structEquivalent.dwVid;
            USBPid = structEquivalent.dwPid;
            SerialNumber = structEquivalent.szSerialNumber;
            ScannerType = (eScannerType)structEquivalent.scannerType;
            DeviceModel = (eDeviceModel)structEquivalent.deviceModel;
            // The type, model and port codes are cast to their enums without range checks, so
            // unknown codes survive as numeric values.
            CommunicationPort = (eCommunicationPort)structEquivalent.commPort;
            IPAddress = structEquivalent.szIPAddress;
            IPPort = structEquivalent.dwIPPort;
            FileDescriptor = structEquivalent.dFileDescriptor;
            USBEndpointRX = structEquivalent.bUsbEnpointRx;
            USBEndpointTX = structEquivalent.bUsbEnpointTx;
            USBEndpointRX_RT = structEquivalent.bUsbEnpointRx_RT;
            USBEndpointTX_RT = structEquivalent.bUsbEnpointTx_RT;
        }
    }
}
