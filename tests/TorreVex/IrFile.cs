using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace TorreVex.Tests
{
    /// <summary>
    /// Writes IR image files in the layout IRMeterLibrary reads (see Irimage_data).
    /// </summary>
    static class IrFile
    {
        /// <summary>
        /// 160x120, a warm spot on a gradient (20 to 38 °C), emissivity 0.95, distance 1.5 m, reflected
        /// 20 °C, ambient 22 °C, humidity 50 %, saved 2024-01-02 03:04:05, a visible image, and point 1,
        /// line 1 and area 1.
        /// </summary>
        public static string Write(string path)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write((ushort)160);
                w.Write((ushort)120);
                w.Write(0);
                foreach (float f in new float[] { 0.95f, 1.5f, 20f, 22f, 50f })
                    w.Write(f);
                foreach (string s in new[] { "20240102030405/16", "IR160/32", "SN0001/32", "TorreVex/32" })
                    w.Write(Encoding.ASCII.GetBytes(s.Split('/')[0].PadRight(int.Parse(s.Split('/')[1]), '\0')));
                for (int y = 0; y < 120; y++)
                    for (int x = 0; x < 160; x++)
                        w.Write(20 + 15 * (float)Math.Exp(-((x - 100) * (x - 100) + (y - 50) * (y - 50)) / 400.0) + x * 0.02f);
                using (Bitmap visible = new Bitmap(160, 120))
                using (Graphics g = Graphics.FromImage(visible))
                using (MemoryStream jpeg = new MemoryStream())
                {
                    g.Clear(Color.SteelBlue);
                    g.FillEllipse(Brushes.Orange, 80, 30, 40, 40);
                    visible.Save(jpeg, ImageFormat.Jpeg);
                    w.Write((int)jpeg.Length);
                    w.Write(jpeg.ToArray());
                }
                short[][] objects = { new short[] { 0, 1, 100, 50, 0, 0 }, new short[] { 1, 1, 10, 60, 150, 60 }, new short[] { 2, 1, 80, 30, 120, 70 } };
                w.Write(objects.Length);
                foreach (short[] o in objects)
                {
                    w.Write((byte)o[0]);
                    for (int i = 1; i < 6; i++)
                        w.Write(o[i]);
                }
            }
            return path;
        }
    }
}
