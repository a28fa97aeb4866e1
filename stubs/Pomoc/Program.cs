// Stand-in for the outside remote-help program (pomoc.exe) that the reports program's menu item Pomoc starts:
// it only shows a window saying that it was started, so a user can see that the menu item ran it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pomoc
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var form = new Form { Text = "Pomoc zdalna", ClientSize = new Size(360, 90), StartPosition = FormStartPosition.CenterScreen };
            form.Controls.Add(new Label
            {
                Text = "Pomoc zdalna (zastępstwo) uruchomiona." + Environment.NewLine + "Katalog: " + Environment.CurrentDirectory,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter
            });
            Console.WriteLine("pomoc.exe: uruchomiona");
            Application.Run(form);
        }
    }
}
