/*
 * Checks the IR image library in three ways. The small test file from IrFile must read back with
 * its temperatures, header, file fields and shapes, and give the statistics, histogram and
 * isotherm colouring that follow from its pixels. A 640 x 480 camera frame with planted extremes
 * must give its image and its shapes' extremes with their pixels. Temperatures must format in °C,
 * °F or K. Tests that write a file delete it once it has been opened.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using IRImageView;
using IRMeterLibrary;
using Xunit;

namespace TorreVex.Tests
{
    public class IRLibraryTests
    {
        [Fact]
        public void SavedFileReadsBackWithItsTemperaturesHeaderAndObjects()
        {
            string path = IrFile.Write();
            IRPictureBoxLibrary pic = IrFile.Open(path);
            // Before saving, the palette is set to 1, Env to 30, all points are dropped and the
            // area's left edge is moved to 0, so each change can be checked after the file is read
            // back.
            pic.ColorType = 1;
            IR160struct.IR_Header_t h = pic.IRImageLibrary.IRHeader;
            h.Env = 30f;
            // The header is changed on h and set back through IRHeader, so the library receives
            // the new Env.
            pic.IRImageLibrary.IRHeader = h;
            pic.ListPoint.Clear();
            pic.ListRect[0].X1 = 0;
            // SaveImage takes no path, and the file is read back from the same path.
            pic.SaveImage();

            IRPictureBoxLibrary back = IrFile.Open(path);
            File.Delete(path);
            IrImageLibrary lib = back.IRImageLibrary;
            Assert.Equal(IrFile.Temps, lib.TempData);
            // FileName holds only the name, without its folder.
            Assert.Equal(Path.GetFileName(path), lib.FileName);
            h = lib.IRHeader;
            // Width 4, height 3, palette 1 and Env 30 reflect the image and the changes made
            // above; the other fields come unchanged from the written file.
            Assert.Equal(new object[] { (ushort)4, (ushort)3, 1, 0.95f, 1.5f, 21f, 30f, 50f },
                new object[] { h.Width, h.Height, lib.ColorType, h.Emiss, h.Dist, h.Ref_Temp, h.Env, h.Humid });
            // The text fields are NUL-padded, so they are trimmed before comparing. Flag is bytes,
            // so it is turned into a string with byte2str.
            Assert.Equal(new[] { "20240102030405", "IR160", "SN0001", "TorreVex" }, new[] { lib.FilePara.Save_Time,
                lib.byte2str(lib.FilePara.Flag), lib.FilePara.Serial_Num, lib.FilePara.Producer }.Select(s => s.TrimEnd('\0')));
            Assert.Empty(back.ListPoint);
            DrawIRObj.IRLineObj line = back.ListLine.Single();
            DrawIRObj.IRRectObj rect = back.ListRect.Single();
            // Shape indexes are strings. The line runs (0,1) to (3,1), and the area now starts at
            // x 0 after the saved change.
            Assert.Equal(new object[] { "1", 0, 1, 3, 1, "1", 0, 0, 2, 1 },
                new object[] { line.Index, line.X1, line.Y1, line.X2, line.Y2, rect.Index, rect.X1, rect.Y1, rect.X2, rect.Y2 });
        }

        [Fact]
        public void ObjectsTakeTheirStatisticsFromTheImage()
        {
            string path = IrFile.Write();
            IRPictureBoxLibrary pic = IrFile.Open(path);
            File.Delete(path);

            DrawIRObj.TempObj line = pic.ListLine[0].Tempobj;
            // The line's samples are its pixels in order, so the average is (20 + 25 + 30 + 20) /
            // 4 = 23.75. Eess and Dist repeat the header's 0.95 and 1.5.
            Assert.Equal(new List<float> { 20f, 25f, 30f, 20f }, pic.ListLine[0].TempList);
            Assert.Equal(new[] { 30f, 20f, 23.75f, 0.95f, 1.5f }, new[] { line.MaxTemp, line.MinTemp, line.AvgTemp, line.Eess, line.Dist });
            DrawIRObj.TempObj area = pic.ListRect[0].Tempobj;
            Assert.Equal(new List<float> { 21f, 22.44f, 25f, 30f }, pic.ListRect[0].TempList);
            Assert.Equal(30f, area.MaxTemp);
            Assert.Equal(21f, area.MinTemp);
            // (21 + 22.44 + 25 + 30) / 4 = 24.61, compared to three decimals because the values
            // are floats.
            Assert.Equal(24.61f, area.AvgTemp, 3);
            // A point's average is its single pixel.
            Assert.Equal(25f, pic.ListPoint[0].Tempobj.AvgTemp);
        }

        /// <summary>
        /// As the video dialog reads a camera frame: the frame in the palette over its own range,
        /// its hottest and coldest pixels, a point, and a line's and an area's extremes with their pixels.
        /// </summary>
        [Fact]
        public void CameraFrameGivesItsImageAndTheShapesTemperaturesAndPositions()
        {
            // The frame is 20 °C everywhere, with pixels planted at index y × 640 + x: the hottest
            // at (100,50), the coldest at (600,400), and the extremes for the line and the area.
            float[] temps = Enumerable.Repeat(20f, 640 * 480).ToArray();
            temps[50 * 640 + 100] = 50f;
            temps[400 * 640 + 600] = 5f;
            temps[10 * 640 + 15] = 30f;
            temps[10 * 640 + 12] = 12f;
            temps[207 * 640 + 305] = 40f;
            temps[203 * 640 + 301] = 15f;
            IRPictureBoxLibrary frame = new IRPictureBoxLibrary();
            frame.OpenFrame(640, 480, temps);
            IrImageLibrary lib = frame.IRImageLibrary;

            // RectMaxPoint and RectMinPoint are (x, y) pixels; GetTemp also takes x first.
            Assert.Equal(new object[] { 50f, new Point(100, 50), 5f, new Point(600, 400), 30f },
                new object[] { lib.RectMaxTemp, lib.RectMaxPoint, lib.RectMinTemp, lib.RectMinPoint, lib.GetTemp(15, 10) });
            int[,] palette = lib.ColorArray;
            Bitmap image = (Bitmap)frame.IrImage;
            // The frame is coloured over its own range of 5 to 50, so the hottest pixel gets
            // palette row 255 and the coldest row 0.
            Assert.Equal(Color.FromArgb(palette[255, 0], palette[255, 1], palette[255, 2]), image.GetPixel(100, 50));
            Assert.Equal(Color.FromArgb(palette[0, 0], palette[0, 1], palette[0, 2]), image.GetPixel(600, 400));
            // Along row 10, from x 10 to 20, only x 15 (30) and x 12 (12) differ from 20.
            DrawIRObj.IRLineObj line = new DrawIRObj.IRLineObj { X1 = 10, Y1 = 10, X2 = 20, Y2 = 10 };
            line.Compute(lib);
            // Within x 300–310 and y 200–210, only (305,207) at 40 and (301,203) at 15 differ from
            // 20.
            DrawIRObj.IRRectObj area = new DrawIRObj.IRRectObj { X1 = 300, Y1 = 200, X2 = 310, Y2 = 210 };
            area.Compute(lib);
            Assert.Equal(new object[] { 30f, new Point(15, 10), 12f, new Point(12, 10), 40f, new Point(305, 207), 15f, new Point(301, 203) },
                new object[] { line.Tempobj.MaxTemp, line.MaxPoint, line.Tempobj.MinTemp, line.MinPoint,
                    area.Tempobj.MaxTemp, area.MaxPoint, area.Tempobj.MinTemp, area.MinPoint });
        }

        [Fact]
        public void HistogramAndDisplayRangeFollowTheImage()
        {
            string path = IrFile.Write();
            IrImageLibrary lib = IrFile.Open(path).IRImageLibrary;
            File.Delete(path);

            Dictionary<string, int> counts = lib.AdTempList;
            // Keys are temperatures rounded to one decimal, so 22.44 counts as "22.4". The eight
            // counts add up to the image's 12 pixels.
            Assert.Equal(new[] { 4, 1, 1, 1, 1, 1, 2, 1 }, new[] { "20.0", "21.0", "22.4", "23.0", "25.0", "30.0", "24.0", "40.0" }.Select(k => counts[k]));
            Assert.Equal(8, counts.Count);
            Assert.Equal(4, lib.ColorStatisticsMaxNumber);
            Assert.Equal(4, lib.MaxTempCount);
            Assert.Equal(new[] { 40f, 20f, 40f, 20f }, new[] { lib.RectMaxTemp, lib.RectMinTemp, lib.LevelSpanMaxTemp, lib.LevelSpanMinTemp });
            // The display range starts as the image's 20 to 40. The index is (t − 20) / 20 × 255,
            // truncated, so 30 gives 127; values outside the range are clamped to 0 or 255.
            Assert.Equal(new[] { 0, 0, 127, 255, 255 }, new[] { 10f, 20f, 30f, 40f, 50f }.Select(lib.TempToColorIndex));

            List<float[]> raised = new List<float[]>();
            lib.IrLevelSpanEvent += (handle, name, max, min) => raised.Add(new[] { max, min });
            lib.LevelSpanMinTemp = 30f;
            // With the range now 30 to 40, 35 gives (35 − 30) / 10 × 255 = 127.5, which is
            // truncated to 127.
            Assert.Equal(new[] { 0, 0, 127, 255 }, new[] { 20f, 30f, 35f, 45f }.Select(lib.TempToColorIndex));
            lib.LevelSpanMaxTemp = 30f; // no span left: below it the bottom row, from it on the top row
            Assert.Equal(new[] { 0, 255, 255 }, new[] { 29.9f, 30f, 35f }.Select(lib.TempToColorIndex));
            // Each bound change raises the event once, with the new maximum first: (40, 30), then
            // (30, 30).
            Assert.Equal(new[] { new[] { 40f, 30f }, new[] { 30f, 30f } }, raised);
        }

        [Fact]
        public void IsothermUpdatesRaiseTheirEventAndRecolourTheImage()
        {
            string path = IrFile.Write();
            IRPictureBoxLibrary pic = IrFile.Open(path);
            File.Delete(path);
            IrImageLibrary lib = pic.IRImageLibrary;
            List<EqualTempObj> raised = new List<EqualTempObj>();
            lib.IrEqualTempUpdata += (handle, name, eobj) => raised.Add(eobj);

            // The band's Mode is left at its default; the 24–26 band catches the pixel at 25.
            EqualTempObj band = new EqualTempObj { Enable = true, Temp1 = 24f, Temp2 = 26f, Color = Color.Lime };
            lib.AddEqualTemp(band);
            Bitmap image = (Bitmap)pic.IrImage;
            Assert.Equal(Color.Lime.ToArgb(), image.GetPixel(1, 1).ToArgb()); // 25.0 is in the band
            Assert.NotEqual(Color.Lime.ToArgb(), image.GetPixel(2, 1).ToArgb()); // 30.0 is not

            // Band 0 becomes BIGEQUAL from 30 in red. The pixels at 30 and 40 turn red, and the
            // one at 25 no longer shows the band.
            lib.UpataEqualTemp(0, true, 30f, 0f, Color.Red, EqualTempObj.EqualMode.BIGEQUAL);
            image = (Bitmap)pic.IrImage;
            Assert.Equal(new[] { Color.Red.ToArgb(), Color.Red.ToArgb() }, new[] { image.GetPixel(2, 1).ToArgb(), image.GetPixel(3, 2).ToArgb() });
            Assert.NotEqual(Color.Red.ToArgb(), image.GetPixel(1, 1).ToArgb());

            band.Enable = false;
            // Enable is changed on the object directly, and the no-argument call redraws using it,
            // so the red goes away.
            lib.UpataEqualTemp();
            Assert.NotEqual(Color.Red.ToArgb(), ((Bitmap)pic.IrImage).GetPixel(2, 1).ToArgb());
            // Adding the band and the indexed update each raise the event with the band; the
            // no-argument redraw raises it with null.
            Assert.Equal(new[] { band, band, null }, raised);
            // The indexed update changed the stored band in place instead of adding a new one.
            Assert.Same(band, lib.GetEqualTempObj(0));
            Assert.Equal(1, lib.EqualTempObjCount);
        }

        [Theory]
        [InlineData(25f, 0, "25.0°C")]
        [InlineData(-40f, 1, "-40.0°F")]
        [InlineData(26.85f, 2, "300.0K")]
        public void TempToStringConvertsCelsiusIntoTheUnit(float celsius, int unit, string text)
        {
            Assert.Equal(text, IR_Tools.TempToString(celsius, unit));
        }
    }
}
