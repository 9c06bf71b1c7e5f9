/*
 * Checks the wrapper's library-level calls against the simulated scanners: init and deinit, the
 * decoder licence refusal, log files, discovery, connection info, status flags, scans in each side
 * and format, parameter checks and the black-and-white threshold. Library state carries from one
 * test to the next. Most tests start through Scanner.Init or Scanner.Connect, and tests that need
 * their own init call Chameleon.DeInitLibrary first. Scanned images are decoded with the demo's
 * ImageConverter so their sizes and brightness can be compared with what the scanner reported. The
 * last test shows that a failed call holds no Value and throws when its Data is read.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ChameleonCSharpWrapper;
using ChameleonCSharpWrapper.NativeLibraryWrapper;
using Prj_ChameleonCSharpDemo;
using Xunit;
using ImageConverter = Prj_ChameleonCSharpDemo.ImageConverter;

namespace ChameleonTests
{
    /// <summary>The wrapper's library jobs against the simulated scanners: init, discovery, info, status, scans.</summary>
    public class LibraryTests
    {
        [Fact]
        public void InitAndReleaseFollowTheLibraryState()
        {
            Scanner.Init();
            // A second init while the library is already up is refused with AlreadyInitialized.
            Assert.Equal(CuResult.AlreadyInitialized, Chameleon.InitLibrary(ChameleonFeatures.GetFeatures(), eCuLogVerbosity.CU_LOG_DEFAULT, "", WorkingParams.GetWorkingParams()));
            Assert.False(string.IsNullOrEmpty(Chameleon.GetLibraryRelease().Data));
            // A size argument of 4 is refused with ParameterBufferSize.
            Assert.Equal(CuResult.ParameterBufferSize, Chameleon.GetLibraryRelease(4).Result);

            // After DeInit, every call tried here gives NotInitialized, including a second DeInit.
            Assert.Equal(CuResult.Success, Chameleon.DeInitLibrary());
            Assert.Equal(CuResult.NotInitialized, Chameleon.GetLibraryRelease().Result);
            Assert.Equal(CuResult.NotInitialized, Chameleon.GetAvailableDevices(eCommunicationPort.USB, 10).Result);
            Assert.Equal(CuResult.NotInitialized, Chameleon.DeInitLibrary());
        }

        [Fact]
        public void DecoderLicenceIsRefused()
        {
            Chameleon.DeInitLibrary();
            // Asking for the decoder feature makes init fail with ErrorNullDecLicense, and the
            // library stays uninitialised.
            var features = ChameleonFeatures.GetFeatures().AddFeatures(eChameleonFeatures.eChameleonFeatures_EnableScanner).AddFeatures(eChameleonFeatures.eChameleonFeatures_EnableDecoder);
            Assert.Equal(CuResult.ErrorNullDecLicense, Chameleon.InitLibrary(features, eCuLogVerbosity.CU_LOG_DEFAULT, "", WorkingParams.GetWorkingParams()));
            Assert.Equal(CuResult.NotInitialized, Chameleon.GetLibraryRelease().Result);
            var decoder = new ChameleonDecoder(Scanner.VoidScanner);
            // Before init the decoder gives NotInitialized. Once the library is up without the
            // decoder, each decoder call gives DecoderNotSupported.
            Assert.Equal(CuResult.NotInitialized, decoder.LoadCardsFromPath(Path.GetTempPath()));

            Scanner.Connect(Scanner.VoidScanner);
            Assert.Equal(CuResult.DecoderNotSupported, decoder.LoadCardsFromPath(Path.GetTempPath()));
            Assert.Equal(CuResult.DecoderNotSupported, decoder.DecodeLastImage(new CcgDecodeData(eCcgDecodeType.eCcgDecodeType_Marker)).Result);
            Assert.Equal(CuResult.DecoderNotSupported, ChameleonDecoder.GeneralParam_get("any").Result);
        }

        [Fact]
        public void LoggingWritesLinesBackupAndImages()
        {
            var folder = Scanner.TempFolder();
            // Turns on log lines, logged images and the backup feature together.
            var logging = WorkingParams.GetWorkingParams().AddFeatures(eCuWorkingParameter.eLog_Enable)
                .AddFeatures(eCuWorkingParameter.eLog_Enable_Images).AddFeatures(eCuWorkingParameter.eLog_Features_Backup);
            // Two rounds of init, connect and a two-sided PNG scan, which the test expects to
            // leave one .log file per round and two images per scan, four in all.
            for (int i = 0; i < 2; i++)
            {
                Chameleon.DeInitLibrary();
                Assert.Equal(CuResult.Success, Chameleon.InitLibrary(ChameleonFeatures.GetFeatures(), eCuLogVerbosity.CU_LOG_MAXIMUM, folder, logging));
                var device = Scanner.Find(Scanner.VoidScanner);
                device.Connect();
                Scanner.Scan(device, Scanner.Parameters(ScanSide.SIDE_BACK_FRONT, format: ImageFileFormat.IFF_PNG));
            }
            Chameleon.DeInitLibrary();

            var files = Directory.GetFiles(folder).Select(Path.GetFileName).ToList();
            Assert.Equal(2, files.Count(f => f.EndsWith(".log")));
            Assert.Equal(4, files.Count(f => f.EndsWith(".png")));
            // At maximum verbosity the scan call is logged by name.
            Assert.Contains(File.ReadAllLines(Path.Combine(folder, "CuChameleon.log")), l => l.Contains("Scanner_StartScan"));

            // at the lowest verbosity a successful call writes no line; an unwritable folder is refused
            Assert.Equal(CuResult.Success, Chameleon.InitLibrary(ChameleonFeatures.GetFeatures(), eCuLogVerbosity.CU_LOG_FATAL, folder, logging));
            Scanner.Find(Scanner.VoidScanner).Connect();
            Chameleon.DeInitLibrary();
            // This passes only if CuChameleon.log holds just the third session's lines, because
            // the earlier sessions connected at maximum verbosity.
            Assert.DoesNotContain(File.ReadAllLines(Path.Combine(folder, "CuChameleon.log")), l => l.Contains("Scanner_Connect"));
            // A log folder that does not exist makes init fail with LogPath.
            Assert.Equal(CuResult.LogPath, Chameleon.InitLibrary(ChameleonFeatures.GetFeatures(), eCuLogVerbosity.CU_LOG_MAXIMUM, Path.Combine(folder, "missing"), logging));
        }

        [Fact]
        public void DiscoveryListsTheUsbScannersUpToTheCapacity()
        {
            Scanner.Init();
            // Devices are listed void scanner first, then A6, with IDs 1 and 2.
            var devices = Chameleon.GetAvailableDevices(eCommunicationPort.USB, 10).Data;
            Assert.Equal(new[] { eDeviceModel.A4_216_VOID_SCANNER, eDeviceModel.A6_SCANNER }, devices.Select(d => d.ScannerDeviceData.DeviceModel).ToArray());
            Assert.Equal(new uint[] { 1, 2 }, devices.Select(d => d.DeviceID).ToArray());
            Assert.Equal(eScannerType.A6, devices[1].ScannerDeviceData.ScannerType);
            Assert.False(string.IsNullOrEmpty(devices[0].ScannerDeviceData.SerialNumber));

            // A third argument of 1 cuts the list to one device, and no devices are found on
            // ETHWIFI.
            Assert.Single(Chameleon.GetAvailableDevices(eCommunicationPort.USB, 10, 1).Data);
            Assert.Empty(Chameleon.GetAvailableDevices(eCommunicationPort.ETHWIFI, 10).Data);
        }

        [Fact]
        public void ConnectGivesInfoAndCapabilities()
        {
            Scanner.Init();
            var device = Scanner.Find(Scanner.VoidScanner);
            // Before Connect, device calls give DeviceNotConnected and IsOnline is false.
            Assert.Equal(CuResult.DeviceNotConnected, device.GetFirmwareRelease().Result);
            Assert.False(device.IsOnline());

            Assert.Equal(CuResult.Success, device.Connect());
            Assert.True(device.IsConnected && device.IsOnline());
            Assert.False(string.IsNullOrEmpty(device.GetFirmwareRelease().Data));
            Assert.False(string.IsNullOrEmpty(device.GetHardwareRelease().Data));
            Assert.Equal("A4_216_VOID_SCANNER", device.GetModelRelease().Data);
            // A size argument of 4 is refused with ParameterBufferSize.
            Assert.Equal(CuResult.ParameterBufferSize, device.GetModelRelease(4).Result);
            var caps = device.GetScanCapabilities().Data;
            Assert.True(caps.CisUp && caps.CisDown && caps.MICRDataCMC7Reader && caps.RGBLedBar);
            // 832 is the void printer width in dots. The A6 reports 0 and lacks the lower CIS, the
            // CMC7 reader and the LED bar.
            Assert.Equal(832, caps.VoidPrinterWidthDots);
            Assert.Equal(eDeviceModel.A4_216_VOID_SCANNER, caps.ScannerModel);

            var a6 = Scanner.Find(Scanner.A6Scanner);
            a6.Connect();
            var a6Caps = a6.GetScanCapabilities().Data;
            Assert.True(a6Caps.CisUp);
            Assert.False(a6Caps.CisDown || a6Caps.MICRDataCMC7Reader || a6Caps.LedBarPresent);
            Assert.Equal(0, a6Caps.VoidPrinterWidthDots);

            // After Disconnect, calls give DeviceNotConnected again.
            Assert.Equal(CuResult.Success, device.Disconnect());
            Assert.False(device.IsConnected);
            Assert.Equal(CuResult.DeviceNotConnected, device.GetStatus().Result);
        }

        [Fact]
        public void UnknownDeviceIdIsRefused()
        {
            Scanner.Init();
            // ID 9 matches neither of the two discovered devices, so both loop calls are refused.
            var loop = new RecordingLoop(9);
            Assert.Equal(CuResult.DeviceInvalidID, loop.StartLoop(Scanner.Parameters()));
            Assert.Equal(CuResult.DeviceInvalidID, loop.MoveAfterScan(eCHMoveMode.EJECT));
        }

        [Fact]
        public void StatusFollowsTheSheet()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            // FS_MOVE_BACK leaves the sheet at the entrance, so the centre-left sensor sees paper
            // while no scan is in progress.
            Scanner.Scan(device, Scanner.Parameters(standing: FormStanding.FS_MOVE_BACK));
            var status = device.GetStatusEx().Data;
            Assert.True(status.Item1.TicketOnEnterCenter);
            Assert.Equal(SensorStatus.PAPERPRESENT, status.Item1.SensorInputCenterLeft);
            Assert.Equal(OptionalStatus.NO, status.Item2.ScanInProgress);

            // FS_HOLD_TIGHT keeps the sheet loaded and away from the entrance, and FS_MOVE_FRONT
            // then sends it out.
            Scanner.Scan(device, Scanner.Parameters(standing: FormStanding.FS_HOLD_TIGHT));
            status = device.GetStatusEx().Data;
            Assert.True(status.Item1.TicketLoaded);
            Assert.False(status.Item1.TicketOnEnterCenter);

            Scanner.Scan(device, Scanner.Parameters(standing: FormStanding.FS_MOVE_FRONT));
            Assert.False(device.GetStatus().Data.TicketLoaded);

            var a6 = Scanner.Find(Scanner.A6Scanner);
            a6.Connect();
            // Sensors the A6 lacks read NOTAVAILABLE, not a paper state.
            Assert.Equal(SensorStatus.NOTAVAILABLE, a6.GetStatus().Data.SensorVoidPrintHead);
            Assert.Equal(OptionalStatus.NOTAVAILABLE, a6.GetStatusEx().Data.Item2.ErrorPitTickle);
        }

        [Fact]
        public void ScanDeliversEachRequestedSide()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            uint counter = device.GetScanCounter().Data;
            // StartScanner returns the buffer lengths of side A and side B, which must match the
            // images read back afterwards.
            var lengths = device.StartScanner(Scanner.Parameters(ScanSide.SIDE_BACK_FRONT, ImageResolution.IR_200)).Data;
            var images = device.GetLastScannerImages().Data;

            Assert.Equal(counter + 1, device.GetScanCounter().Data);
            Assert.Equal(lengths.Item1, images.SideA.BufferSize);
            Assert.Equal(lengths.Item2, images.SideB.BufferSize);
            // At the default depth the test expects a width that is a multiple of 8 and one byte
            // per pixel, so the buffer holds width × height bytes.
            Assert.Equal(0u, images.SideA.ImageWidth % 8);
            Assert.Equal(images.SideA.ImageWidth * images.SideA.ImageHeight, images.SideA.BufferSize);
            Assert.Equal(1181u, images.SideA.ImageHeight);
            // In this two-sided scan side A holds the front and side B the back, and their buffers
            // differ.
            Assert.Equal(ScanSide.SIDE_ONLY_FRONT, images.SideA.Side);
            Assert.Equal(ScanSide.SIDE_ONLY_BACK, images.SideB.Side);
            Assert.Equal(ImageResolution.IR_200, images.SideB.Resolution);
            Assert.NotEqual(images.SideA.ImageBuffer, images.SideB.ImageBuffer);

            // one side only: the other is empty; the next sheet looks different
            images = Scanner.Scan(device, Scanner.Parameters(ScanSide.SIDE_ONLY_FRONT, ImageResolution.IR_200));
            // The side not requested has size 0 and a null buffer.
            Assert.Equal(0u, images.SideB.BufferSize);
            Assert.Null(images.SideB.ImageBuffer);
            var next = Scanner.Scan(device, Scanner.Parameters(ScanSide.SIDE_ONLY_FRONT, ImageResolution.IR_200));
            Assert.NotEqual(images.SideA.ImageBuffer, next.SideA.ImageBuffer);

            // images not kept are gone after one read, and cleared ones too
            Scanner.Scan(device, Scanner.Parameters(keepImages: false));
            // With keepImages false the images cannot be read again, and ClearImagesData empties
            // kept images the same way.
            Assert.Equal(CuResult.DataNotAvailable, device.GetLastScannerImages().Result);
            Scanner.Scan(device, Scanner.Parameters());
            Assert.Equal(CuResult.Success, device.ClearImagesData());
            Assert.Equal(CuResult.DataNotAvailable, device.GetLastScannerImages().Result);
        }

        [Theory]
        [InlineData(ImageFileFormat.IFF_RAW, 8)]
        [InlineData(ImageFileFormat.IFF_RAW, 0x0118)]
        [InlineData(ImageFileFormat.IFF_TIFF, 0x0118)]
        [InlineData(ImageFileFormat.IFF_TIFF_COMP_RLE, 8)]
        [InlineData(ImageFileFormat.IFF_TIFF_COMP_LZW, 0x0118)]
        [InlineData(ImageFileFormat.IFF_TIFF_COMP_CCITT4, 1)]
        [InlineData(ImageFileFormat.IFF_TIFF_COMP_CCITT3, 1)]
        [InlineData(ImageFileFormat.IFF_BMP, 1)]
        [InlineData(ImageFileFormat.IFF_BMP, 0x0118)]
        [InlineData(ImageFileFormat.IFF_PNG, 0x0308)]
        [InlineData(ImageFileFormat.IFF_JPEG, 0x0118)]
        [InlineData(ImageFileFormat.IFF_JPEG_NATIVE, 8)]
        public void EveryFormatDecodesToTheScannedSize(ImageFileFormat format, int depth)
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            var image = Scanner.Scan(device, Scanner.Parameters(depth: (ImageColorDepthType)depth, format: format)).SideA;
            Assert.Equal(format, image.Format);
            // The converter is told 24-bit RGB for 0x0118 and 8-bit grey for every other depth in
            // the data.
            var rawDepth = depth == 0x0118 ? RAWBitDepth.RGB_24BIT : RAWBitDepth.GREYSCALE_8BIT;
            using (Bitmap bitmap = ImageConverter.GetBitmapFromBytes(image, rawDepth))
            {
                Assert.Equal((int)image.ImageWidth, bitmap.Width);
                Assert.Equal((int)image.ImageHeight, bitmap.Height);
                // the ticket's border is dark, its paper light
                Assert.True(bitmap.GetPixel(0, 0).GetBrightness() < 0.3);
                // Sampled in the middle of the width, 30 rows above the bottom edge.
                Assert.True(bitmap.GetPixel(bitmap.Width / 2, bitmap.Height - 30).GetBrightness() > 0.7);
            }
        }

        [Fact]
        public void ParametersAreCheckedAgainstTheDevice()
        {
            var a6 = Scanner.Connect(Scanner.A6Scanner);
            // The A6 accepts the default parameters but refuses the back side, both when checking
            // and when scanning.
            Assert.Equal(CuResult.Success, a6.CheckParameter(Scanner.Parameters()));
            Assert.Equal(CuResult.ParameterInvalid, a6.CheckParameter(Scanner.Parameters(ScanSide.SIDE_ONLY_BACK)));
            Assert.Equal(CuResult.ParameterInvalid, a6.StartScanner(Scanner.Parameters(ScanSide.SIDE_BACK_FRONT)).Result);
            // An unknown resolution and an unknown depth give ParameterInvalid. A depth that does
            // not fit the format, such as depth 1 with JPEG or CCITT4 at the default depth, gives
            // ImageFormat instead.
            Assert.Equal(CuResult.ParameterInvalid, a6.CheckParameter(Scanner.Parameters(resolution: (ImageResolution)123)));
            Assert.Equal(CuResult.ParameterInvalid, a6.CheckParameter(Scanner.Parameters(depth: (ImageColorDepthType)0x0018)));
            Assert.Equal(CuResult.ImageFormat, a6.CheckParameter(Scanner.Parameters(depth: (ImageColorDepthType)1, format: ImageFileFormat.IFF_JPEG)));
            Assert.Equal(CuResult.ImageFormat, a6.CheckParameter(Scanner.Parameters(format: ImageFileFormat.IFF_TIFF_COMP_CCITT4)));
        }

        [Fact]
        public void BlackAndWhiteFollowsTheThreshold()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            // Threshold 0 makes every pixel white, so each byte of the one-bit image is 0xff and
            // each row takes width / 8 bytes.
            Assert.Equal(CuResult.Success, device.SetBWThreshold(0));
            Assert.Equal(0, device.GetBWThreshold().Data);
            var white = Scanner.Scan(device, Scanner.Parameters(depth: (ImageColorDepthType)1)).SideA;
            Assert.Equal((white.ImageWidth / 8) * white.ImageHeight, white.BufferSize);
            Assert.All(white.ImageBuffer, b => Assert.Equal(0xff, b));

            // At 128 the ticket's dark parts show up as cleared bits.
            device.SetBWThreshold(128);
            var ticket = Scanner.Scan(device, Scanner.Parameters(depth: (ImageColorDepthType)1)).SideA;
            Assert.Contains(ticket.ImageBuffer, b => b != 0xff);
        }

        [Fact]
        public void DataOfAFailedCallThrows()
        {
            // Deinitialising first ensures the call below fails.
            Chameleon.DeInitLibrary();
            var failed = Chameleon.GetLibraryRelease();
            // A failed result holds no Value, and reading Data throws with the description of the
            // failed code as its message.
            Assert.Null(failed.Value);
            var error = Assert.ThrowsAny<Exception>(() => failed.Data);
            // The exception type is matched by name only.
            Assert.Equal("ChameleonException", error.GetType().Name);
            Assert.Equal(ChameleonTypesDetails.GetErrorDescrition(CuResult.NotInitialized), error.Message);
        }
    }
}
