/*
 * Drives the simulated scanners through paper moves, void printing, CMC7 reads, settings, firmware
 * upgrades and the scan loop. Each test checks the CuResult of every call and the status the
 * device reports afterwards. RecordingLoop turns each loop callback into a short string in a
 * blocking queue, so a test can take the callbacks in order, waiting up to ten seconds for each. A
 * test steers the loop by changing Answer or OnScan before a callback runs. The tests depend on
 * the state a scan leaves behind, such as a sheet held in the paper path, and they build that
 * state with the Scanner helpers.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using ChameleonCSharpWrapper;
using Xunit;

namespace ChameleonTests
{
    /// <summary>A loop handler that records what the library calls back, answering as told.</summary>
    internal class RecordingLoop : LoopHandler
    {
        /// <summary>
        /// The callbacks fill this and Next or TryTake drain it, so a test waits for the next
        /// callback with a timeout instead of polling.
        /// </summary>
        public readonly BlockingCollection<string> Events = new BlockingCollection<string>();
        /// <summary>
        /// Every scan callback returns this value, and a test may change it between sheets to
        /// decide what happens to the next one.
        /// </summary>
        public eCHMoveMode Answer = eCHMoveMode.EJECT;
        /// <summary>
        /// When set, this runs inside the scan callback and its result is appended to the scan
        /// event, so a test can call loop operations while the callback is active.
        /// </summary>
        public Func<CuResult> OnScan;

        public RecordingLoop(uint deviceId) : base(deviceId) { }

        /// <summary>
        /// Records only the hardware error flag, and the loop tests expect "status 0" as the first
        /// event after StartLoop.
        /// </summary>
        public override void OnStatusChange(CHDeviceHwStatus hardwareStatus) => Events.Add("status " + hardwareStatus.HardwareErrorFlag);

        public override eCHScanMode OnPaperChange(eCHPaperStatus paperStatus)
        {
            Events.Add("paper " + paperStatus);
            // Only a present sheet is scanned; every other paper status answers NO_SCAN.
            return paperStatus == eCHPaperStatus.PRESENT ? eCHScanMode.SCAN : eCHScanMode.NO_SCAN;
        }

        public override eCHMoveMode OnScanChange(CuResult returnCode, CHDeviceHwStatus hardwareStatus)
        {
            // With OnScan set, the event gains that call's numeric result, giving "scan 0 0" when
            // both values are 0; without it the event is just "scan 0".
            var extra = OnScan == null ? "" : " " + (uint)OnScan();
            Events.Add("scan " + (uint)returnCode + extra);
            return Answer;
        }

        /// <summary>
        /// Takes the oldest recorded event and fails the test if none arrives within ten seconds.
        /// </summary>
        public string Next()
        {
            Assert.True(Events.TryTake(out var item, 10000), "no callback in time");
            return item;
        }
    }

    /// <summary>The device jobs beyond scanning: paper moves, branding, CMC7, settings, firmware and the loop.</summary>
    public class DeviceTests
    {
        /// <summary>
        /// 104 × 40 bytes of print data, for which the tests expect GetVoidPrintedPaperLen to
        /// report 40; 104 is the 832-dot void printer width divided by 8.
        /// </summary>
        private static readonly VoidData Prn = new VoidData(Enumerable.Repeat((byte)0xAA, 104 * 40).ToArray());

        [Fact]
        public void MovesNeedASheet()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            // Holding the sheet tight leaves it in the path, so the moves below have paper to act
            // on.
            Scanner.Scan(device, Scanner.Parameters(standing: FormStanding.FS_HOLD_TIGHT));
            // Moving right brings the held sheet to the entrance centre sensor, and disengaging
            // with Hold then shows it as loaded again.
            Assert.Equal(CuResult.Success, device.MoveForm(FormMovement.FM_MOVE_RIGHT));
            Assert.True(device.GetStatus().Data.TicketOnEnterCenter);
            Assert.Equal(CuResult.Success, device.Disengage(FormMovement.Hold, 100));
            Assert.True(device.GetStatus().Data.TicketLoaded);
            // Moving left takes the sheet out and clears both flags, so with no sheet left both
            // moves below fail with PaperNotPresent.
            Assert.Equal(CuResult.Success, device.MoveForm(FormMovement.FM_MOVE_LEFT));
            Assert.False(device.GetStatus().Data.TicketLoaded || device.GetStatus().Data.TicketOnEnterCenter);
            Assert.Equal(CuResult.PaperNotPresent, device.MoveForm(FormMovement.FM_MOVE_LEFT));
            Assert.Equal(CuResult.PaperNotPresent, device.Disengage(FormMovement.FM_MOVE_RIGHT, 100));
        }

        [Fact]
        public void VoidTicketPrintsOnAHeldSheet()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            // The reset clears any sheet, so printing straight away finds no paper.
            device.HardwareReset();
            Assert.Equal(CuResult.PaperNotPresent, device.VoidTicket(Prn, 200, FormStanding.FS_MOVE_FRONT, 52));

            // Scanning with FS_MOVE_BACK leaves the sheet at the entrance, which gives the void
            // calls below a sheet to print on.
            Scanner.Scan(device, Scanner.Parameters(standing: FormStanding.FS_MOVE_BACK));
            // A length of 5000 and an empty print buffer are both refused with ParameterInvalid.
            Assert.Equal(CuResult.ParameterInvalid, device.VoidTicket(Prn, 5000, FormStanding.FS_MOVE_FRONT, 52));
            Assert.Equal(CuResult.ParameterInvalid, device.VoidTicket(new VoidData(new byte[0]), 200, FormStanding.FS_MOVE_FRONT, 52));
            // FS_HOLD_TIGHT keeps the sheet loaded after printing. The FS_MOVE_FRONT print that
            // follows sends it out, so the left move then finds no paper.
            Assert.Equal(CuResult.Success, device.VoidTicket(Prn, 200, FormStanding.FS_HOLD_TIGHT, 52));
            Assert.Equal(40u, device.GetVoidPrintedPaperLen().Data);
            Assert.True(device.GetStatus().Data.TicketLoaded);
            Assert.Equal(CuResult.Success, device.VoidTicket(Prn, 200, FormStanding.FS_MOVE_FRONT, 52));
            Assert.Equal(CuResult.PaperNotPresent, device.MoveForm(FormMovement.FM_MOVE_LEFT));

            var a6 = Scanner.Find(Scanner.A6Scanner);
            a6.Connect();
            Scanner.Scan(a6, Scanner.Parameters(standing: FormStanding.FS_MOVE_BACK));
            Assert.Equal(CuResult.PrinterNotSupported, a6.VoidTicket(Prn, 200, FormStanding.FS_MOVE_FRONT, 52));
            // Result is checked here rather than Data, since reading Data of a failed call throws.
            Assert.Equal(CuResult.PrinterNotSupported, a6.GetVoidPrintedPaperLen().Result);
        }

        [Fact]
        public void Cmc7ReadsTheLastSheetsCodeLine()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            // After a reset no code line has been read yet, so the first read gives MICRNotFound.
            Assert.Equal(CuResult.Success, device.HardwareReset());
            Assert.Equal(CuResult.MICRNotFound, device.GetMICRData_CMC7().Result);
            Scanner.Scan(device, Scanner.Parameters());
            var first = device.GetMICRData_CMC7().Data;
            Scanner.Scan(device, Scanner.Parameters());
            var second = device.GetMICRData_CMC7().Data;
            // Each scanned sheet gives a different code line, and a size argument of 8 is refused
            // with ParameterBufferSize.
            Assert.StartsWith("<0001", first);
            Assert.NotEqual(first, second);
            Assert.Equal(CuResult.ParameterBufferSize, device.GetMICRData_CMC7(8).Result);

            var a6 = Scanner.Find(Scanner.A6Scanner);
            a6.Connect();
            Assert.Equal(CuResult.DeviceNotSupported, a6.GetMICRData_CMC7().Result);
        }

        [Fact]
        public void SettingsAreKeptUntilAReset()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            // The three ultrasonic values come back byte for byte as peak filter, ADC threshold
            // and space threshold.
            Assert.Equal(CuResult.Success, device.SetUltrasonicParameters(new UltrasonicParameter(7, 90, 12)));
            var ultrasonic = device.GetUltrasonicParameters().Data;
            Assert.Equal(new byte[] { 7, 90, 12 }, new[] { ultrasonic.PeakFilter, ultrasonic.ADCThreshold, ultrasonic.SpaceThreshold });
            Assert.Equal(CuResult.Success, device.SetCropParameter(new CropParameter(60, eCropPrecision.HIGHT)));
            Assert.Equal(eCropPrecision.HIGHT, device.GetCropParameters().Data.CropPrecision);
            Assert.Equal(60, device.GetCropParameters().Data.CropThreshold);
            // Enum values outside the defined ones, 9 for the crop precision and 3 for the light
            // mode, are refused, while combined channel flags are accepted.
            Assert.Equal(CuResult.ParameterInvalid, device.SetCropParameter(new CropParameter(60, (eCropPrecision)9)));
            Assert.Equal(CuResult.Success, device.SetLedBar(new LedBarSetting(eLedBarChannel.CHANNEL_1 | eLedBarChannel.CHANNEL_3, eLedBarLight.FASTBLINKING, true, 255, 0, 0)));
            Assert.Equal(CuResult.ParameterInvalid, device.SetLedBar(new LedBarSetting(eLedBarChannel.CHANNEL_1, (eLedBarLight)3, true, 0, 0, 0)));
            Assert.Equal(CuResult.Success, device.SetRejectMargins(3, 4));
            // NV index 2 is accepted and index 999 refused.
            Assert.Equal(CuResult.Success, device.SetNVParameter(2, 1234));
            Assert.Equal(CuResult.ParameterInvalid, device.SetNVParameter(999, 1));
            Assert.Equal(CuResult.Success, device.Calibrate());
            // This result is not checked, because the point is that the reset below restores the
            // threshold to 128.
            device.SetBWThreshold(10);

            Scanner.Scan(device, Scanner.Parameters(standing: FormStanding.FS_HOLD_TIGHT));
            // HardwareReset drops the held sheet and restores the settings: the threshold reads
            // 128 and the peak filter is no longer 7. HardwareResetRT resets the threshold the
            // same way.
            Assert.Equal(CuResult.Success, device.HardwareReset());
            Assert.False(device.GetStatus().Data.TicketLoaded);
            Assert.Equal(128, device.GetBWThreshold().Data);
            Assert.NotEqual(7, device.GetUltrasonicParameters().Data.PeakFilter);
            device.SetBWThreshold(10);
            Assert.Equal(CuResult.Success, device.HardwareResetRT());
            Assert.Equal(128, device.GetBWThreshold().Data);

            var a6 = Scanner.Find(Scanner.A6Scanner);
            a6.Connect();
            Assert.Equal(CuResult.DeviceNotSupported, a6.SetLedBar(new LedBarSetting(eLedBarChannel.CHANNEL_1, eLedBarLight.ON, false, 0, 0, 0)));
        }

        [Fact]
        public void FirmwareUpgradeTakesTheFolderFile()
        {
            var device = Scanner.Connect(Scanner.A6Scanner);
            var folder = Scanner.TempFolder();
            // A folder with no .bin file and a missing path both give FileRead, and an empty .bin
            // file gives DeviceUpgradeError.
            Assert.Equal(CuResult.FileRead, device.UpdateFirmware(folder));
            Assert.Equal(CuResult.FileRead, device.UpdateFirmware(Path.Combine(folder, "missing.bin")));
            File.WriteAllBytes(Path.Combine(folder, "FW_A6_2.0.1.bin"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(folder, "empty.bin"), new byte[0]);
            Assert.Equal(CuResult.DeviceUpgradeError, device.UpdateFirmware(Path.Combine(folder, "empty.bin")));

            // With one .bin file in the folder the upgrade uses it, and the firmware release then
            // reads as that file name, also on a fresh connection.
            Assert.Equal(CuResult.Success, device.UpdateFirmware(folder));
            Assert.Equal("FW_A6_2.0.1.bin", device.GetFirmwareRelease().Data);
            Assert.Equal("FW_A6_2.0.1.bin", Scanner.Connect(Scanner.A6Scanner).GetFirmwareRelease().Data);
        }

        [Fact]
        public void LoopFeedsSheetsThroughTheCallbacks()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            // Loop parameters are static on LoopHandler and come back in the order polling time,
            // minimum free time, minimum cover time.
            Assert.Equal(CuResult.Success, LoopHandler.SetLoopParameters(new CHLoopParams(5, 20, 10)));
            var parameters = LoopHandler.GetLoopParameters().Data;
            Assert.Equal(new uint[] { 5, 20, 10 }, new[] { parameters.PollingStatusTimeMs, parameters.PaperMinTimeFreeMs, parameters.PaperMinTimeCoverMs });

            // a sheet left at the top is taken out when the loop starts
            Scanner.Scan(device, Scanner.Parameters(standing: FormStanding.FS_MOVE_BACK));
            var loop = new RecordingLoop(device.DeviceID);
            // Read before the loop starts, so the two sheets the loop scans can be counted
            // afterwards.
            uint counter = device.GetScanCounter().Data;
            // Stopping a loop that never started gives DeviceLoopNotActive.
            Assert.Equal(CuResult.DeviceLoopNotActive, loop.StopLoop());
            // The loop scans with the parameters given here, so the last images come out as PNG.
            // While it runs, a second start and a plain scan are both refused with
            // DeviceLoopActive.
            Assert.Equal(CuResult.Success, loop.StartLoop(Scanner.Parameters(format: ImageFileFormat.IFF_PNG)));
            Assert.Equal(CuResult.DeviceLoopActive, loop.StartLoop(Scanner.Parameters()));
            Assert.Equal(CuResult.DeviceLoopActive, device.StartScanner(Scanner.Parameters()).Result);

            Assert.Equal("status 0", loop.Next());
            // Each sheet gives a paper event and then a scan event with result 0. The test expects
            // exactly two sheets, then silence for 300 ms.
            for (int sheet = 0; sheet < 2; sheet++)
            {
                Assert.Equal("paper PRESENT", loop.Next());
                Assert.Equal("scan 0", loop.Next());
            }
            Assert.False(loop.Events.TryTake(out _, 300));
            Assert.Equal(counter + 2, device.GetScanCounter().Data);
            Assert.Equal(ImageFileFormat.IFF_PNG, device.GetLastScannerImages().Data.SideA.Format);
            Assert.Equal(CuResult.Success, loop.StopLoop());
            // A second stop finds no active loop.
            Assert.Equal(CuResult.DeviceLoopNotActive, loop.StopLoop());
        }

        [Fact]
        public void LoopWaitsForMoveAndVoidsAfterScan()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            LoopHandler.SetLoopParameters(new CHLoopParams(5, 20, 10));
            // WAIT keeps the scanned sheet inside until MoveAfterScan is called.
            var loop = new RecordingLoop(device.DeviceID) { Answer = eCHMoveMode.WAIT };
            // Prints during the scan callback, so the callback's 0 becomes the second number in
            // the event and the printed length reads 40.
            loop.OnScan = () => loop.VoidAfterScan(Prn, 100, FormStanding.FS_HOLD_TIGHT, 0);
            // Both after-scan calls need a running loop.
            Assert.Equal(CuResult.DeviceLoopNotActive, loop.VoidAfterScan(Prn, 100, FormStanding.FS_HOLD_TIGHT, 0));
            Assert.Equal(CuResult.DeviceLoopNotActive, loop.MoveAfterScan(eCHMoveMode.EJECT));
            loop.StartLoop(Scanner.Parameters());

            Assert.Equal("status 0", loop.Next());
            Assert.Equal("paper PRESENT", loop.Next());
            Assert.Equal("scan 0 0", loop.Next());
            Assert.Equal(40u, device.GetVoidPrintedPaperLen().Data);
            // the sheet waits inside until it is moved
            Assert.False(loop.Events.TryTake(out _, 300));
            Assert.True(device.GetStatus().Data.TicketLoaded);
            // Set before the move, so the scan callback for the next sheet answers RETRACT.
            loop.Answer = eCHMoveMode.RETRACT;
            Assert.Equal(CuResult.Success, loop.MoveAfterScan(eCHMoveMode.EJECT));
            Assert.Equal("paper PRESENT", loop.Next());
            Assert.Equal("scan 0 0", loop.Next());
            // retracted to the top, then taken away by the user
            Assert.Equal("paper NOT_PRESENT", loop.Next());
            // Once the user has taken the sheet, there is nothing left to move.
            Assert.Equal(CuResult.PaperNotPresent, loop.MoveAfterScan(eCHMoveMode.EJECT));
            loop.StopLoop();
        }
    }
}
