/*
 * Holds a scanner's capability report as read-only properties. FillWithStructEquivalent copies a
 * native ScannerCapabilitiesStruct into them, turning each numeric flag field into a bool and each
 * coded field into an enum. ToString lists every property, one per line, for diagnostics.
 */
using ChameleonCSharpWrapper.NativeLibraryWrapper;
using System.Runtime.CompilerServices;

namespace ChameleonCSharpWrapper
{
    // ScannerCapabilitiesStruct
    public class ScannerCapabilities: BaseChameleonInputOutput<ScannerCapabilitiesStruct>
    {
        #region Public members

        /// <summary>
        /// The raw value is decoded through eScannerType, so this property holds and prints an
        /// eScannerType member.
        /// </summary>
        public eScannerType PaperMaxSize { get; private set; }

        public bool DoubleSheetSensor { get; private set; }

        public bool PaperHeldBackCap { get; private set; }

        public bool CoverOpenSensor { get; private set; }

        public bool CisUp { get; private set; }

        public bool CisDown { get; private set; }

        public bool DoubleMotor { get; private set; }

        public bool MICRDataCMC7Reader { get; private set; }

        public bool LedBarPresent { get; private set; }

        public bool RGBLedBar { get; private set; }

        public bool HardwareDeskewingSupported { get; private set; }

        public bool SkewDetectSupported { get; private set; }

        public eDeviceModel ScannerModel { get; private set; }

        /// <summary>
        /// Copied from the struct with no conversion, so it keeps the native ushort range of 0 to
        /// 65535.
        /// </summary>
        public ushort VoidPrinterWidthDots { get; private set; }
        #endregion

        #region Object override

        /// <summary>
        /// Converts an instance into its string representation for diagnostic purposes
        /// </summary>
        /// <returns>The string representation of the object</returns>
        public override string ToString()
        {
            // Each AppendLine ends its line with Environment.NewLine, so the result also ends with
            // a line break. Enum properties print their member name, or the bare number when the
            // value matches no member.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine($"Paper Max Size = {PaperMaxSize}");
            stringBuilder.AppendLine($"DoubleSheetSensor = {DoubleSheetSensor}");
            stringBuilder.AppendLine($"PaperHeldBackCap = {PaperHeldBackCap}");
            stringBuilder.AppendLine($"CoverOpenSensor = {CoverOpenSensor}");
            stringBuilder.AppendLine($"CisUp = {CisUp}");
            stringBuilder.AppendLine($"CisDown = {CisDown}");
            stringBuilder.AppendLine($"DoubleMotor = {DoubleMotor}");
            stringBuilder.AppendLine($"MICRDataCMC7Reader = {MICRDataCMC7Reader}");
            stringBuilder.AppendLine($"LedBarPresent = {LedBarPresent}");
            stringBuilder.AppendLine($"RGBLedBar = {RGBLedBar}");
            stringBuilder.AppendLine($"HardwareDeskewingSupported = {HardwareDeskewingSupported}");
            stringBuilder.AppendLine($"SkewDetectSupported = {SkewDetectSupported}");
            stringBuilder.AppendLine($"ScannerModel = {ScannerModel}");
            stringBuilder.AppendLine($"VoidPrinterWidthDots = {VoidPrinterWidthDots}");

            return stringBuilder.ToString();
        }

        #endregion

        #region Private methods
        internal override void FillWithStructEquivalent(in ScannerCapabilitiesStruct structEquivalent)
        {
            // Enum casts do no range check. A code the enum does not define still becomes an enum
            // value holding that number.
            PaperMaxSize = (eScannerType)structEquivalent.PaperMaxSize;
            // Any nonzero flag counts as present, not just 1. For example, 0x01 and 0xFF both give
            // true, and only 0 gives false. The same rule holds for each flag below.
            DoubleSheetSensor = structEquivalent.bDoubleSheetSensor != 0;
            PaperHeldBackCap = structEquivalent.bPaperHeldBackCap != 0;
            CoverOpenSensor = structEquivalent.bCoverOpenSensor != 0;
            CisUp = structEquivalent.bCisUp != 0;
            CisDown = structEquivalent.bCisDown != 0;
            DoubleMotor = structEquivalent.bDoubleMotor != 0;
            MICRDataCMC7Reader = structEquivalent.bMICRDataCMC7Reader != 0;
            LedBarPresent = structEquivalent.bLedBarPresent != 0;
            RGBLedBar = structEquivalent.bRGBLedBar != 0;
            HardwareDeskewingSupported = structEquivalent.bHardwareDeskewingSupported != 0;
            SkewDetectSupported = structEquivalent.bSkewDetectSupported != 0;
            // The model code is cast without checking, like PaperMaxSize above, so an unknown code
            // keeps its number.
            ScannerModel = (eDeviceModel)structEquivalent.ScannerModel;
            VoidPrinterWidthDots = structEquivalent.voidPrinterWidthDots;
        }

        #endregion

    }
}
