/*
 * Checks ColorView, the colour bar beside an IR picture. After an image opens, its histogram bars
 * must match the pixel counts and the palette, follow a palette change, and relabel in another
 * unit. A dragged isotherm must move within the scale and be reported once per drag. Each test
 * gets a fresh View from Open, which joins the view to the picture before the file is opened, as
 * ColorViewExample does, and deletes the written file once it has been read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IRColorView;
using IRImageView;
using IRMeterLibrary;
using Xunit;

namespace TorreVex.Tests
{
    // ColorView on the 4 x 3 image of IrFile (20.0 to 40.0, four pixels at 20.0); its bars, plot and labels are
    // private, so they are read by reflection.
    public class ColorViewTests
    {
        /// <summary>
        /// Exposes ColorView's private members through reflection, and its protected mouse handlers
        /// through Drag.
        /// </summary>
        class View : ColorView
        {
            /// <summary>
            /// Looks the field up on typeof(ColorView), not on the runtime type, because reflection
            /// does not return a base class's private fields from a derived type. A misspelt name
            /// makes GetField return null and the call throw.
            /// </summary>
            public T Get<T>(string field) => (T)typeof(ColorView).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);

            /// <summary>
            /// Gives the x pixel of a temperature from the private TempToPoint, rounded to the
            /// nearest whole pixel. The unboxing cast requires that TempToPoint returns exactly a
            /// float.
            /// </summary>
            public int X(float temp) => (int)Math.Round((float)typeof(ColorView).GetMethod("TempToPoint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { temp }));

            // Hover (which selects the band under the pointer), press, move through the points, release.
            public void Drag(params int[] xs)
            {
                // Every event uses y 10, so only the x values passed in decide where the pointer
                // is.
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, xs[0], 10, 0));
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, xs[0], 10, 0));
                foreach (int x in xs.Skip(1))
                    OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, 10, 0));
                // Releases at the last point, so no movement happens between the final move and
                // the release.
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, xs[xs.Length - 1], 10, 0));
            }
        }

        /// <summary>
        /// The view is 400 x 200 pixels; TempToPoint and the bar rectangles are measured against
        /// this size.
        /// </summary>
        static View Open(out IRPictureBoxLibrary pic)
        {
            pic = new IRPictureBoxLibrary();
            View view = new View { Width = 400, Height = 200 };
            view.setIRLibrary(pic);
            string path = IrFile.Write();
            // A file that fails to open stops the test here, before any view state is read.
            Assert.True(pic.OpenImage(path));
            // Deleting the file straight after opening shows that everything after this relies
            // only on what was loaded.
            File.Delete(path);
            return view;
        }

        /// <summary>
        /// Reads a public property by name through the object's own type, since the bar type is not
        /// named in these tests.
        /// </summary>
        static object Prop(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        [Fact]
        public void BarsFollowTheCountsAndThePaletteAndLabelsTheUnit()
        {
            View view = Open(out IRPictureBoxLibrary pic);
            Rectangle plot = view.Get<Rectangle>("drawrRect");
            List<object> bars = view.Get<IList>("colorRectlist").Cast<object>().ToList();
            Func<object, int> count = b => (int)Prop(b, "irADCount");
            Func<object, int> index = b => (int)Prop(b, "irColorIndex");
            Func<object, Rectangle> rect = b => (Rectangle)Prop(b, "IrColorRect");
            Func<object, int> color = b => ((Color)Prop(b, "IrColor")).ToArgb();

            Assert.True(bars.Count > 50);
            // The first bar holds the four pixels at 20.0 and uses palette row 0. As the largest
            // count, it fills the whole plot height from the plot's top-left corner.
            Assert.Equal(new[] { 4, 0, plot.Height, plot.X, plot.Top }, new[] { count(bars[0]), index(bars[0]), rect(bars[0]).Height, rect(bars[0]).X, rect(bars[0]).Y });
            // Bands with one pixel and bands with none both get bars, so empty bands are not
            // dropped.
            Assert.Contains(bars, b => count(b) == 1);
            Assert.Contains(bars, b => count(b) == 0);
            int[,] palette = pic.IRImageLibrary.ColorArray;
            foreach (object bar in bars)
            {
                // Bar heights scale to the largest count, 4, and are truncated: a count of 1 gives
                // (int)(plot.Height / 4.0), a quarter of the plot.
                Assert.Equal((int)(plot.Height / 4.0 * count(bar)), rect(bar).Height);
                Assert.Equal(Color.FromArgb(palette[index(bar), 0], palette[index(bar), 1], palette[index(bar), 2]).ToArgb(), color(bar));
            }
            // The bars run up to almost the top of the 256-row palette.
            Assert.True(index(bars.Last()) > 240);

            pic.ColorType = 2; // grey: row i is (i, i, i)
            // These are the same bar objects captured before the palette change, so the view
            // recolours its bars in place.
            Assert.All(bars, b => Assert.Equal(Color.FromArgb(index(b), index(b), index(b)).ToArgb(), color(b)));

            pic.IrTempType = TempType.TEMP_TYPE_F;
            // 20 °C is 20 × 1.8 + 32 = 68 °F and 40 °C is 104 °F, so the labels for the scale's
            // ends switch to °F with one decimal.
            Assert.Subset(new HashSet<string>(view.Get<List<ColorTextObj>>("textlist").Select(t => t.Text)), new HashSet<string> { "68.0°F", "104.0°F" });
        }

        [Fact]
        public void DraggingAnIsothermMovesItWithinTheScaleAndReportsOncePerDrag()
        {
            View view = Open(out IRPictureBoxLibrary pic);
            EqualTempObj band = new EqualTempObj { Enable = true, Mode = EqualTempObj.EqualMode.EQUAL, Temp1 = 25f, Temp2 = 30f };
            view.AddEqualTemp(band);
            List<EqualTempObj> reported = new List<EqualTempObj>();
            view.onIrEqualTempUpdata += (handle, name, eobj) => reported.Add(eobj);
            // Each drag position is rounded to a whole pixel, so temperatures reached by dragging
            // are checked to within 0.1 degree.
            Action<float, float> near = (expected, actual) => Assert.InRange(actual, expected - 0.1f, expected + 0.1f);

            // The grab at 27.5 is in the middle of the 25–30 band. The moves to 30 and then 32.5
            // shift it by 5 in total, yet the two moves give only one report.
            view.Drag(view.X(27.5f), view.X(30f), view.X(32.5f)); // the body: both edges move by 5 degrees
            near(30f, band.Temp1);
            near(35f, band.Temp2);
            Assert.Single(reported);

            // The band's bottom edge stays near 30 and the top is exactly 40, the image maximum,
            // so the band widens from 5 to 10 degrees rather than shifting.
            view.Drag(view.X(32.5f), view.X(45f)); // past the top of the scale: the top edge stops at 40
            near(30f, band.Temp1);
            Assert.Equal(40f, band.Temp2);

            // Grabbing at 30, the bottom edge, moves only that edge; the top keeps its exact 40.
            view.Drag(view.X(30f), view.X(22f)); // the left edge alone
            near(22f, band.Temp1);
            Assert.Equal(40f, band.Temp2);

            view.Drag(view.X(21f), view.X(23f)); // off the band: nothing moves, nothing is reported
            near(22f, band.Temp1);
            // Four drags give three reports, each of the same band object; the drag at 21, below
            // the band's 22, raises none.
            Assert.Equal(new[] { band, band, band }, reported);
        }
    }
}
