/*
 * Checks myGraph's charts on a ZedGraphControl. RectGraph sorts raw values into five bands, with
 * the remainder in the last band, and puts the bars along the temperature span it is given;
 * LineGraph draws one curve of samples that replaces any earlier curve.
 */
using System.Collections.Generic;
using myZedGraph;
using Xunit;
using ZedGraph;

namespace TorreVex.Tests
{
    public class GraphTests
    {
        /// <summary>
        /// A grey palette in which row i is (i, i, i).
        /// </summary>
        static int[,] Grey()
        {
            int[,] palette = new int[256, 3];
            for (int i = 0; i < 256; i++)
                palette[i, 0] = palette[i, 1] = palette[i, 2] = i;
            return palette;
        }

        /// <summary>
        /// Takes the Y of the first point of each of the first five curves as that band's count,
        /// relying on RectGraph drawing the bands as curves in order.
        /// </summary>
        static double[] BandCounts(ZedGraphControl z)
        {
            double[] counts = new double[5];
            for (int i = 0; i < 5; i++)
                counts[i] = z.GraphPane.CurveList[i].Points[0].Y;
            return counts;
        }

        [Fact]
        public void RectGraphCountsFiveBandsWithTheRemainderInTheLast()
        {
            ZedGraphControl z = new ZedGraphControl();
            // min 100, max 213: step 22, bands [100,122) [122,144) [144,166) [166,188) and the rest; bars at 20 + 5 * i.
            List<int> data = new List<int> { 100, 121, 122, 150, 170, 187, 188, 200, 213 };
            myGraph.RectGraph(z, data, 45f, 20f, Grey(), 1);

            // 100 and 121 fall in the first band, 122 in the second, 150 in the third, 170 and 187
            // in the fourth, and 188, 200 and 213 in the last.
            Assert.Equal(new double[] { 2, 1, 1, 2, 3 }, BandCounts(z));
            // The bars sit at equal steps of (45 − 20) / 5 = 5 degrees from the minimum
            // temperature passed in: 20 for the first band, 40 for the fifth.
            Assert.Equal(20.0, z.GraphPane.CurveList[0].Points[0].X, 3);
            Assert.Equal(40.0, z.GraphPane.CurveList[4].Points[0].X, 3);
        }

        [Fact]
        public void RectGraphPutsEveryValueInTheLastBandWhenTheSpreadIsUnderFive()
        {
            ZedGraphControl z = new ZedGraphControl();
            // A spread of 14 − 10 = 4 gives a step of 0, as a spread of 113 gave 22 above, so
            // every value lands in the last band.
            myGraph.RectGraph(z, new List<int> { 10, 11, 14 }, 30f, 29f, Grey(), 2);

            Assert.Equal(new double[] { 0, 0, 0, 0, 3 }, BandCounts(z));
        }

        [Fact]
        public void LineGraphPlotsOnePointPerSampleAndReplacesTheOldCurve()
        {
            ZedGraphControl z = new ZedGraphControl();
            myGraph.LineGraph(z, new List<float> { 1f, 2f }, 1);
            myGraph.LineGraph(z, new List<float> { 20.5f, 21f, 19.5f }, 2);

            // The second call leaves one curve, not two.
            Assert.Single(z.GraphPane.CurveList);
            IPointList points = z.GraphPane.CurveList[0].Points;
            Assert.Equal(3, points.Count);
            // X is the sample's position counted from 0, so the third sample sits at 2.
            Assert.Equal(2.0, points[2].X);
            Assert.Equal(19.5, points[2].Y, 3);
        }
    }
}
