/*
 * Reads a whole file into a byte array; on any read failure it shows an error dialog and returns
 * null instead of throwing, so callers must check for null.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Prj_ChameleonCSharpDemo
{
    public static class FileManager
    {

        public static byte[] FileToByteArray(string filepath)
        {
            try
            {
                return File.ReadAllBytes(filepath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Read file error  " + ex, "Demo Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
    }
}
