using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using IRImageView;
using Xunit;

namespace TorreVex.Tests
{
    /// <summary>
    /// Writes IR image files in the layout IRMeterLibrary reads (see Irimage_data): emissivity 0.95,
    /// distance 1.5 m, reflected 21 °C, ambient 22 °C, humidity 50 %, saved 2024-01-02 03:04:05, model
    /// IR160, serial SN0001, producer TorreVex.
    /// </summary>
    static class IrFile
    {
        // The 4 x 3 image of Write():
        //   20.0  21.0  22.44 23.0
        //   20.0  25.0  30.0  20.0
        //   24.0  24.0  20.0  40.0
        // with point 1 at (1,1), line 1 from (0,1) to (3,1) and area 1 from (1,0) to (2,1); no visible image.
        public static readonly float[] Temps = { 20f, 21f, 22.44f, 23f, 20f, 25f, 30f, 20f, 24f, 24f, 20f, 40f };

        public static string Write()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".irt");
            short[][] objs = { new short[] { 0, 1, 1, 1, 0, 0 }, new short[] { 1, 1, 0, 1, 3, 1 }, new short[] { 2, 1, 1, 0, 2, 1 } };
            return Write(path, 4, 3, Temps, null, objs);
        }

        /// <summary>
        /// 160 x 120, a warm spot on a gradient (20 to 38 °C), a visible image, and point 1, line 1 and area 1.
        /// </summary>
        public static string WriteScene(string path)
        {
            List<float> temps = new List<float>();
            for (int y = 0; y < 120; y++)
                for (int x = 0; x < 160; x++)
                    temps.Add(20 + 15 * (float)Math.Exp(-((x - 100) * (x - 100) + (y - 50) * (y - 50)) / 400.0) + x * 0.02f);
            short[][] objs = { new short[] { 0, 1, 100, 50, 0, 0 }, new short[] { 1, 1, 10, 60, 150, 60 }, new short[] { 2, 1, 80, 30, 120, 70 } };
            using (Bitmap visible = new Bitmap(160, 120))
            using (Graphics g = Graphics.FromImage(visible))
            using (MemoryStream jpeg = new MemoryStream())
            {
                g.Clear(Color.SteelBlue);
                g.FillEllipse(Brushes.Orange, 80, 30, 40, 40);
                visible.Save(jpeg, ImageFormat.Jpeg);
                return Write(path, 160, 120, temps, jpeg.ToArray(), objs);
            }
        }

        public static IRPictureBoxLibrary Open(string path)
        {
            IRPictureBoxLibrary pic = new IRPictureBoxLibrary();
            Assert.True(pic.OpenImage(path));
            return pic;
        }

        private static string Write(string path, int width, int height, IEnumerable<float> temps, byte[] visible, short[][] objs)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write((ushort)width); w.Write((ushort)height); w.Write(0);
                foreach (float f in new[] { 0.95f, 1.5f, 21f, 22f, 50f }) w.Write(f); // Emiss, Dist, Ref_Temp, Env, Humid
                foreach (var s in new[] { Tuple.Create("20240102030405", 16), Tuple.Create("IR160", 32), Tuple.Create("SN0001", 32), Tuple.Create("TorreVex", 32) })
                    w.Write(Encoding.ASCII.GetBytes(s.Item1.PadRight(s.Item2, '\0')));
                foreach (float t in temps) w.Write(t);
                w.Write(visible == null ? 0 : visible.Length);
                if (visible != null) w.Write(visible);
                w.Write(objs.Length);
                foreach (short[] o in objs) { w.Write((byte)o[0]); for (int i = 1; i < 6; i++) w.Write(o[i]); }
            }
            return path;
        }
    }
}
