using System.Windows.Forms;

namespace Prj_ChameleonCSharpDemo
{
    /// <summary>
    /// Application start-up settings, called once before the main form is created.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
