using System;
using System.Drawing;
using System.Windows.Forms;
using IRColorView;
using IRImageView;
using IRMeterLibrary;

namespace ColorViewExample
{
    /// <summary>
    /// Shows the IR file given on the command line with its colour bar and one isotherm; each drag of the
    /// isotherm writes its new temperatures to the console.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Form form = new Form { Text = "ColorView", Width = 900, Height = 500 };
            IRPictureBoxLibrary picture = new IRPictureBoxLibrary { Dock = DockStyle.Fill };
            ColorView colorView = new ColorView { Dock = DockStyle.Right, Width = 380, BackColor = Color.White };
            form.Controls.Add(picture);
            form.Controls.Add(colorView);

            // Joined before the file is opened, so that the open and palette events reach the colour bar.
            colorView.setIRLibrary(picture);
            if (!picture.OpenImage(args[0]))
            {
                Console.WriteLine("Cannot read " + args[0]);
                return;
            }

            IrImageLibrary lib = picture.IRImageLibrary;
            float span = lib.RectMaxTemp - lib.RectMinTemp;
            colorView.AddEqualTemp(new EqualTempObj
            {
                Enable = true,
                Mode = EqualTempObj.EqualMode.EQUAL,
                Temp1 = lib.RectMinTemp + span * 0.4f,
                Temp2 = lib.RectMinTemp + span * 0.6f,
                Color = Color.Lime,
            });
            colorView.onIrEqualTempUpdata += (fileHandle, fileName, eobj) =>
                Console.WriteLine("{0}: isotherm {1:0.0} to {2:0.0} °C", fileName, eobj.Temp1, eobj.Temp2);

            Application.Run(form);
        }
    }
}
