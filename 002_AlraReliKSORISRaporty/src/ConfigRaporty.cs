/*
 * Exposes three preview-window settings (maximized flag, width and height) as static properties
 * that read from and write to the "WINDOWS" section through the inherited Config accessors, with
 * fallback values false, 980 and 678.
 */
using AlraRel.iKSORIS.Common.Database;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty
{
    public class ConfigRaporty : Config
    {
        public static bool W_Podglad_Maximized
        {
            get { return GetValueBool("WINDOWS", "Podglad_Maximized", false); }
            set { SetValue("WINDOWS", "Podglad_Maximized", value); }
        }

        public static int W_Podglad_Width
        {
            get { return GetValueInt("WINDOWS", "Podglad_Width", 980); }
            set { SetValue("WINDOWS", "Podglad_Width", value); }
        }

        public static int W_Podglad_Height
        {
            get { return GetValueInt("WINDOWS", "Podglad_Height", 678); }
            set { SetValue("WINDOWS", "Podglad_Height", value); }
        }
    }
}
