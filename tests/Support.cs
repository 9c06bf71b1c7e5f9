/*
 * Test helpers that bring the native scanner library up in a known state, find a device by ID over
 * USB, connect it and run one scan. Connect calls Init first, so each connection starts from a
 * freshly re-initialised library. Scan then starts the scanner and reads back its last images,
 * failing the test on any non-success result.
 */
using System;
using System.IO;
using System.Linq;
using ChameleonCSharpWrapper;
using Xunit;

// The native library is one process-wide state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChameleonTests
{
    internal static class Scanner
    {
        public const uint VoidScanner = 1;
        public const uint A6Scanner = 2;

        public static string TempFolder()
        {
            // A new GUID per call gives each caller its own folder, so files from other tests or
            // runs can't collide.
            var path = Path.Combine(Path.GetTempPath(), "chameleon-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Initialises the library afresh, scanner feature only, with no logging.</summary>
        public static void Init()
        {
            // Deinitialising first resets a library left initialised by an earlier test before the
            // new setup.
            Chameleon.DeInitLibrary();
            var result = Chameleon.InitLibrary(ChameleonFeatures.GetFeatures().AddFeatures(eChameleonFeatures.eChameleonFeatures_EnableScanner),
                eCuLogVerbosity.CU_LOG_DEFAULT, Path.GetTempPath(), WorkingParams.GetWorkingParams());
            Assert.Equal(CuResult.Success, result);
        }

        public static ChameleonDevice Find(uint id)
        {
            // Single throws unless exactly one listed device has the requested ID, so a missing or
            // duplicated scanner fails the test here.
            return Chameleon.GetAvailableDevices(eCommunicationPort.USB, 10).Data.Single(d => d.DeviceID == id);
        }

        public static ChameleonDevice Connect(uint id)
        {
            Init();
            var device = Find(id);
            Assert.Equal(CuResult.Success, device.Connect());
            return device;
        }

        public static ScanParameters Parameters(ScanSide side = ScanSide.SIDE_ONLY_FRONT, ImageResolution resolution = ImageResolution.IR_100,
            ImageColorDepthType depth = (ImageColorDepthType)8, ImageFileFormat format = ImageFileFormat.IFF_RAW,
            FormStanding standing = FormStanding.FS_MOVE_FRONT, bool keepImages = true)
        {
            return new ScanParameters(side, resolution, depth, format, 80, false, false, standing, DoubleSheetDetectOpt.Undefined,
                PaperHeldBackDetectionOpt.BackUnchanged, 0, keepImages, 0, false, false);
        }

        public static ScannerImages Scan(ChameleonDevice device, ScanParameters parameters)
        {
            Assert.Equal(CuResult.Success, device.StartScanner(parameters).Result);
            return device.GetLastScannerImages().Data;
        }
    }
}
