/*
 * Keeps a root log folder with two subfolders, one for API logs and one for demo output, and
 * writes scanner images into the demo folder. The constructor sets the root under the user's
 * Documents folder. UpdateLogPath recomputes both subfolder paths and creates the folders whenever
 * the root changes. updateImageLog builds a file name base from the current local time, re-creates
 * any missing folder, and saves each non-empty side through SaveImageToFile. SaveImageToFile picks
 * the extension from the image format and passes the bytes to ByteArrayToFile.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ChameleonCSharpWrapper;

namespace Prj_ChameleonCSharpDemo
{
    public class ImageLogger
    {
        public string LogPath { get; private set; } = "";
        public string ApiLogPath { get; private set; } = "";
        public string DemoLogPath { get; private set; } = "";

        public ImageLogger()
        {
            // Set LogPath to Default path
            string myDocumentsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string initialLogPath = Path.Combine(myDocumentsPath, "CUSTOM", "ChameleonCSharpDemo");

            UpdateLogPath(initialLogPath);
        }

        public bool UpdateLogPath(string newLogPath)
        {
            // An unchanged path skips the work. Because LogPath starts empty, the constructor's
            // first call always goes through.
            if (newLogPath != LogPath)
            {
                LogPath = newLogPath;
                ApiLogPath = Path.Combine(LogPath, "CuChameleonAPI");
                DemoLogPath = Path.Combine(LogPath, "Demo");

                // Ensure directories exists (create them if it's not the case)
                System.IO.Directory.CreateDirectory(ApiLogPath);
                System.IO.Directory.CreateDirectory(DemoLogPath);
            }
            // Returns true in every case, because a failing CreateDirectory throws rather than
            // returning a result.
            return true;
        }


        public void CheckDirs()
        {
            // check if existent and create directory if not
            if (!System.IO.Directory.Exists(ApiLogPath))
            {
                System.IO.Directory.CreateDirectory(ApiLogPath);
            }
            if (!System.IO.Directory.Exists(DemoLogPath))
            {
                System.IO.Directory.CreateDirectory(DemoLogPath);
            }
        }

        public void updateImageLog(ScannerImages outImages)
        {
            // Milliseconds in the stamp separate scans saved within the same second. Side A gets
            // the _SizeA suffix and side B gets _SizeB.
            String outPath = Path.Combine(DemoLogPath, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss_fff"));
            // Checked again on every save because the folders may have been removed after
            // UpdateLogPath created them.
            CheckDirs();
            // Save Images on Disk with time point as fileName        

            if (outImages.SideA.BufferSize != 0)
            {
                SaveImageToFile(outImages.SideA, outPath + "_SizeA");
            }

            if (outImages.SideB.BufferSize != 0)
            {
                SaveImageToFile(outImages.SideB, outPath + "_SizeB");
            }
        }

        public static bool SaveImageToFile(ImageFromScanner image, string filePathWithoutExtension)
        {
            String fileExtension = "";
            try
            {
                // The dictionary indexer throws for a format with no extension entry. The catch
                // turns that into a dialog and returns false without writing anything.
                fileExtension = TypeConverter.ImageFileFormatToFileFormat[image.Format];
            }
            catch (Exception)
            {
                MessageBox.Show("Image file write error!\nImage Format = " + image.Format.ToString() + " not supported", "Demo Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            String filePath = filePathWithoutExtension + fileExtension;
            return ByteArrayToFile(filePath, image.ImageBuffer);
        }

        public static bool ByteArrayToFile(string filepath, byte[] byteArray)
        {
            if (byteArray == null)
                return false;
            try
            {
                // FileMode.Create overwrites an existing file with the same name.
                using (System.IO.FileStream fs = new System.IO.FileStream(filepath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Write file error  " + ex, "Demo Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
