/*
 * Checks the demo's conversion and logging helpers against fixed inputs, plus the wrapper's error
 * texts and bit-depth lookups. Only one test connects a device: it gets images through the Scanner
 * test helper and checks the files the logger writes from them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ChameleonCSharpWrapper;
using Newtonsoft.Json.Linq;
using Prj_ChameleonCSharpDemo;
using Xunit;
using ImageConverter = Prj_ChameleonCSharpDemo.ImageConverter;

namespace ChameleonTests
{
    /// <summary>The demo's own rules: text maps, image conversion, JSON cleaning, the log folders, error texts.</summary>
    public class DemoRulesTests
    {
        [Fact]
        public void TypeConverterMapsTheShownTexts()
        {
            // Ten format texts are expected, and every mapped format must have a file extension,
            // so a text-to-extension lookup like the next line cannot miss.
            Assert.Equal(10, TypeConverter.StringToImageFileFormat.Count);
            Assert.All(TypeConverter.StringToImageFileFormat.Values, f => Assert.True(TypeConverter.ImageFileFormatToFileFormat.ContainsKey(f)));
            Assert.Equal(".tiff", TypeConverter.ImageFileFormatToFileFormat[TypeConverter.StringToImageFileFormat["TIFF_COMP_CCITT3"]]);
            Assert.Equal(".jpeg", TypeConverter.ImageFileFormatToFileFormat[ImageFileFormat.IFF_JPEG_NATIVE]);
            Assert.Equal(ScanSide.SIDE_ONLY_BACK, TypeConverter.StringToScanSide["Only Back"]);
            Assert.Equal(ImageResolution.IR_300, TypeConverter.StringToImageResolution["300 DPI"]);
            Assert.Equal(RAWBitDepth.RGB_24BIT, TypeConverter.StringToRAWBitDepth["Color 24 bit"]);
            Assert.Equal(ImageChannel.NIP_C_GREY, TypeConverter.StringToImageChannel["Grey"]);
            Assert.Equal(DoubleSheetDetectOpt.DS_3_LOW, TypeConverter.StringToDoubleSheetDetectOpt["3 (low, scanner A4)"]);
            Assert.Equal(PaperHeldBackDetectionOpt.PHB_ON, TypeConverter.StringToPaperHeldBackDetectionOpt["On"]);
            Assert.Equal(eCuLogVerbosity.CU_LOG_DEFAULT, TypeConverter.StringToLogVerbosity["2 - Error (Default)"]);
            Assert.Equal(eCuLogVerbosity.CU_LOG_DISABLED, TypeConverter.StringToLogVerbosity["0 - Disabled"]);
            Assert.Equal(FormStanding.FS_MOVE_BACK, TypeConverter.StringToFormStanding["Move Back"]);
            Assert.Equal(FormStanding.FS_HOLD_TIGHT, TypeConverter.StringToFormStanding["Hold Ticket"]);

            // Front and back standings map to left and right movements, while holding the ticket
            // has no movement and yields null.
            Assert.Equal(FormMovement.FM_MOVE_LEFT, TypeConverter.formStandingToMovement(FormStanding.FS_MOVE_FRONT));
            Assert.Equal(FormMovement.FM_MOVE_RIGHT, TypeConverter.formStandingToMovement(FormStanding.FS_MOVE_BACK));
            Assert.Null(TypeConverter.formStandingToMovement(FormStanding.FS_HOLD_TIGHT));
        }

        [Fact]
        public void RawGreyAndColourBecomeBitmaps()
        {
            // Pixels are read row by row at y*width+x: (3,0) is byte 3, value 150, and (2,1) is
            // byte 1*4+2 = 6, value 10.
            var grey = new byte[] { 0, 50, 100, 150, 200, 250, 10, 20 };
            using (var bitmap = ImageConverter.ToBitmapFromRAW(grey, RAWBitDepth.GREYSCALE_8BIT, 4, 2))
            {
                Assert.Equal(Color.FromArgb(150, 150, 150).ToArgb(), bitmap.GetPixel(3, 0).ToArgb());
                Assert.Equal(Color.FromArgb(10, 10, 10).ToArgb(), bitmap.GetPixel(2, 1).ToArgb());
            }
            // the scanner's colour RAW is R,G,B
            var colour = new byte[4 * 1 * 3];
            colour[0] = 200; colour[1] = 100; colour[2] = 50;
            // Pixel 3 of the row starts at byte 3*3 = 9.
            colour[9] = 1; colour[10] = 2; colour[11] = 3;
            using (var bitmap = ImageConverter.ToBitmapFromRAW(colour, RAWBitDepth.RGB_24BIT, 4, 1))
            {
                Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), bitmap.GetPixel(3, 0).ToArgb());
            }
            // 5 pixels make 15 bytes a row, which the bitmap pads to a stride of 16
            var odd = new byte[5 * 2 * 3];
            // The raw input has no padding, so row 1 starts at byte 5*3 = 15, and those bytes must
            // land at pixel (0,1) even though the bitmap row is padded.
            odd[15] = 7; odd[16] = 8; odd[17] = 9;
            using (var bitmap = ImageConverter.ToBitmapFromRAW(odd, RAWBitDepth.RGB_24BIT, 5, 2))
                Assert.Equal(Color.FromArgb(7, 8, 9).ToArgb(), bitmap.GetPixel(0, 1).ToArgb());
            // A black-and-white depth is expected to be rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => ImageConverter.ToBitmapFromRAW(new byte[1], RAWBitDepth.BLACK_AND_WHITE, 8, 1));
        }

        [Fact]
        public void EncodedBytesAreDecoded()
        {
            byte[] png;
            using (var source = new Bitmap(5, 3))
            using (var stream = new MemoryStream())
            {
                source.SetPixel(4, 2, Color.Red);
                source.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                png = stream.ToArray();
            }
            // An encoded PNG round-trips with its size and its red corner pixel intact.
            using (var bitmap = ImageConverter.ToBitmapFromFormatBytes(png))
            {
                Assert.Equal(new Size(5, 3), bitmap.Size);
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(4, 2).ToArgb());
            }
        }

        [Fact]
        public void ImageShapeKeepsTheAspectRatio()
        {
            // An 800x400 image in a 400x400 area is scaled by 400/800 = 0.5 to 400x200; a 100x400
            // image already fits and keeps its size.
            Assert.Equal(new Size(400, 200), ImageConverter.checkImageShape(new Size(400, 400), new Size(800, 400)));
            Assert.Equal(new Size(100, 400), ImageConverter.checkImageShape(new Size(400, 400), new Size(100, 400)));
        }

        [Fact]
        public void JsonIsPrettyPrintedAndCleanedAtEveryDepth()
        {
            // Pretty printing indents by two spaces and breaks lines with Environment.NewLine.
            Assert.Equal("{" + Environment.NewLine + "  \"a\": 1" + Environment.NewLine + "}", JSONUtils.PrettyPrintJSON("{\"a\":1}"));

            var json = JObject.Parse("{\"Pos\":1,\"Name\":\"x\",\"Inner\":{\"ROT\":2,\"Keep\":3,\"Deep\":{\"Dim\":4}},\"List\":[{\"Confidence\":5,\"Id\":6},7,[{\"Rot\":8}]]}");
            JSONUtils.RemoveKeysJSON(ref json);
            // Pos, ROT, Dim and Confidence are removed at every object depth, including an object
            // inside an array, and an emptied object stays as {}; the Rot held in an array nested
            // in an array survives, as do Id and the bare 7.
            Assert.Equal(JObject.Parse("{\"Name\":\"x\",\"Inner\":{\"Keep\":3,\"Deep\":{}},\"List\":[{\"Id\":6},7,[{\"Rot\":8}]]}").ToString(), json.ToString());
        }

        [Fact]
        public void ImageLoggerKeepsBothFoldersAndWritesFiles()
        {
            var root = Scanner.TempFolder();
            var logger = new ImageLogger();
            Assert.True(logger.UpdateLogPath(root));
            // The API log folder sits directly under the given root, and the demo log folder must
            // be created as well.
            Assert.Equal(Path.Combine(root, "CuChameleonAPI"), logger.ApiLogPath);
            Assert.True(Directory.Exists(logger.DemoLogPath));
            Directory.Delete(logger.ApiLogPath);
            Directory.Delete(logger.DemoLogPath);
            // CheckDirs recreates both folders after they were deleted.
            logger.CheckDirs();
            Assert.True(Directory.Exists(logger.ApiLogPath) && Directory.Exists(logger.DemoLogPath));

            var file = Path.Combine(root, "data.bin");
            Assert.True(ImageLogger.ByteArrayToFile(file, new byte[] { 1, 2, 3 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
            // Writing null reports false instead of throwing.
            Assert.False(ImageLogger.ByteArrayToFile(file, null));
        }

        [Fact]
        public void ImageLoggerSavesEachScannedSide()
        {
            var device = Scanner.Connect(Scanner.VoidScanner);
            var images = Scanner.Scan(device, Scanner.Parameters(ScanSide.SIDE_BACK_FRONT, format: ImageFileFormat.IFF_JPEG));
            var logger = new ImageLogger();
            logger.UpdateLogPath(Scanner.TempFolder());
            logger.updateImageLog(images);
            var files = Directory.GetFiles(logger.DemoLogPath).OrderBy(f => f).ToArray();
            // A front-and-back JPEG scan yields two files; sorted by name, the first ends in
            // _SizeA.jpeg and the second holds SideB's bytes unchanged.
            Assert.Equal(2, files.Length);
            Assert.EndsWith("_SizeA.jpeg", files[0]);
            Assert.Equal(images.SideB.ImageBuffer, File.ReadAllBytes(files[1]));

            images = Scanner.Scan(device, Scanner.Parameters(ScanSide.SIDE_ONLY_FRONT));
            logger.UpdateLogPath(Scanner.TempFolder());
            logger.updateImageLog(images);
            // In a fresh folder, a front-only scan with no format given leaves exactly one file,
            // ending in _SizeA.raw.
            Assert.EndsWith("_SizeA.raw", Directory.GetFiles(logger.DemoLogPath).Single());
        }

        [Fact]
        public void ErrorTextsAndDepthBits()
        {
            Assert.Equal("No error", ChameleonTypesDetails.GetErrorDescrition(CuResult.Success));
            Assert.Equal("Decoder software license not valid", ChameleonTypesDetails.GetErrorDescrition(CuResult.ErrorInvalidDecLicense));
            // A code with no description text falls back to Unknown error.
            Assert.Equal("Unknown error", ChameleonTypesDetails.GetErrorDescrition(CuResult.ErrorNullDecLicense));
            Assert.Equal(24, ChameleonTypesDetails.ConvertImageColorDepthToBpp(ImageColorDepthType.PngRGBA));
            // A depth built by OR-ing the UV channel flag with 8 reports 8 bits per pixel.
            Assert.Equal(8, ChameleonTypesDetails.ConvertImageColorDepthToBpp((ImageColorDepthType)((int)ImageChannel.NIP_C_UV | 8)));
        }
    }
}
