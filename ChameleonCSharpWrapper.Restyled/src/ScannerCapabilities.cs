/*
 * Exposes a scanner's reported features, built from a native ScannerCapabilitiesStruct.
 * FillWithStructEquivalent casts the paper size and model codes to enums, turns each flag byte
 * into a bool, and copies the printer width unchanged. ToString then lists every property on its
 * own line. Only the fill method sets the properties, so a new instance reads false, zero and
 * default enum values until it is filled.
 */
using System;
using System.Text;

namespace ChameleonCSharpWrapper
{
    public class ScannerCapabilities : BaseChameleonInputOutput<ScannerCapabilitiesStruct>
    {
        /// <summary>
        /// Typed as eScannerType, though it is filled from the struct's PaperMaxSize code.
        /// </summary>
        public eScannerType PaperMaxSize { get; private set; }
        /// <summary>
        /// Boolean is the same type as bool, so this behaves like the other flags.
        /// </summary>
        public Boolean DoubleSheetSensor { get; private set; }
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
        public ushort VoidPrinterWidthDots { get; private set; }
        
        public override string ToString()
        {
            // Every property gets one line, so the result ends with a newline. Enums print by
            // name, or as their number when the code has no named member.
            StringBuilder w = new StringBuilder();
            w.AppendLine($"Paper Max Size = {PaperMaxSize}");
            w.AppendLine($"DoubleSheetSensor = {DoubleSheetSensor}");
            w.AppendLine($"PaperHeldBackCap = {PaperHeldBackCap}");
            w.AppendLine($"CoverOpenSensor = {CoverOpenSensor}");
            w.AppendLine($"CisUp = {CisUp}");
            w.AppendLine($"CisDown = {CisDown}");
            w.AppendLine($"DoubleMotor = {DoubleMotor}");
            w.AppendLine($"MICRDataCMC7Reader = {MICRDataCMC7Reader}");
            w.AppendLine($"LedBarPresent = {LedBarPresent}");
            w.AppendLine($"RGBLedBar = {RGBLedBar}");
            w.AppendLine($"HardwareDeskewingSupported = {HardwareDeskewingSupported}");
            w.AppendLine($"SkewDetectSupported = {SkewDetectSupported}");
            w.AppendLine($"ScannerModel = {ScannerModel}");
            w.AppendLine($"VoidPrinterWidthDots = {VoidPrinterWidthDots}");
            return w.ToString();
        }

        internal override void FillWithStructEquivalent(in ScannerCapabilitiesStruct structEquivalent)
        {
            PaperMaxSize = (eScannerType)structEquivalent.PaperMaxSize;
            // Any non-zero value counts as true, so 1 and 255 both give true and only 0 gives
            // false. The same rule applies to every flag below.
            DoubleSheetSensor = structEquivalent.bDoubleSheetSensor == 0? false: true;
            PaperHeldBackCap = structEquivalent.bPaperHeldBackCap == 0? false: true;
            CoverOpenSensor = structEquivalent.bCoverOpenSensor == 0? false: true;
            CisUp = structEquivalent.bCisUp == 0? false: true;
            CisDown = structEquivalent.bCisDown == 0? false: true;
            DoubleMotor = structEquivalent.bDoubleMotor == 0? false: true;
            MICRDataCMC7Reader = structEquivalent.bMICRDataCMC7Reader == 0? false: true;
            LedBarPresent = structEquivalent.bLedBarPresent == 0? false: true;
            RGBLedBar = structEquivalent.bRGBLedBar == 0? false: true;
            HardwareDeskewingSupported = structEquivalent.bHardwareDeskewingSupported == 0? false: true;
            SkewDetectSupported = structEquivalent.bSkewDetectSupported == 0? false: true;
            // Like PaperMaxSize, an unknown model code is kept as a numeric enum value rather than
            // rejected.
            ScannerModel = (eDeviceModel)structEquivalent.ScannerModel;
            VoidPrinterWidthDots = structEquivalent.voidPrinterWidthDots;
        }
    }
}
