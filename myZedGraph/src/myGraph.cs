/*
 * Draws two kinds of ZedGraph charts into a control passed in by the caller: a line plot of a
 * float series, and a five-bar histogram of integer pixel values. Both static methods follow the
 * same path. They clear the pane's curves and text objects, build point lists, restyle the shared
 * GraphPane, add a bold corner caption carrying the index, and then call AxisChange followed by
 * Refresh. The class keeps no state of its own; everything lives in the control's pane, so each
 * call replaces what the previous one drew.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZedGraph;

namespace myZedGraph
{
    public class myGraph
    {
        public static void LineGraph(ZedGraphControl zedGraphControl, List<float> DataList, int index)
        {
            // Clearing both lists first makes repeated calls replace the previous drawing instead
            // of stacking curves and captions on top of it.
            zedGraphControl.GraphPane.CurveList.Clear();
            zedGraphControl.GraphPane.GraphObjList.Clear();

            PointPairList pointsPair = new PointPairList();

            // The x value is the list position, so the first point is (0, DataList[0]); an empty
            // list yields a curve with no points.
            for (int i = 0; i < DataList.Count; i++)
                pointsPair.Add(i, DataList[i]);

            GraphPane Pane = zedGraphControl.GraphPane;

            Pane.Chart.Fill.IsVisible = false;
            Pane.Legend.IsVisible = false;
            Pane.XAxis.Title.Text = "Graph from the starting point to end";
            //X축 폰트 크기
            Pane.XAxis.Title.FontSpec.Size = 26;
            Pane.XAxis.Title.FontSpec.IsAntiAlias = true;
            Pane.XAxis.Title.FontSpec.IsBold = false;

            Pane.YAxis.Title.Text = "Temp( °C )";
            //Y축 폰트 크기
            Pane.XAxis.Scale.FontSpec.Size = 26;
            Pane.YAxis.Scale.FontSpec.Size = 26;

            Pane.Title.Text = "  ";
            Pane.YAxis.MajorGrid.IsVisible = true;
            Pane.YAxis.Title.FontSpec.Size = 26;
            Pane.YAxis.Title.FontSpec.IsAntiAlias = true;
            // The axis type is set on every call because RectGraph switches the same pane's x axis
            // to Linear.
            Pane.XAxis.Type = AxisType.Text;

            LineItem myCurve = zedGraphControl.GraphPane.AddCurve("My Curve", pointsPair, Color.Yellow);
            myCurve.Symbol = new Symbol(SymbolType.Diamond, Color.Yellow);
            Pane.Fill = new Fill(Color.White, Color.Gray, 45.0F);

            // The caption is placed at chart fractions (0.08, 0.89), counted from the chart's
            // top-left corner, which puts it near the bottom-left. A fill with alpha 0 keeps its
            // background transparent.
            TextObj txtObj = new TextObj();
            txtObj.Text = "Line " + index.ToString();
            txtObj.FontSpec.Size = 24;
            txtObj.FontSpec.IsBold = true;
            txtObj.FontSpec.Border.IsVisible = false;
            txtObj.FontSpec.Fill = new Fill(Color.FromArgb(0, 225, 225, 225));
            txtObj.Location = new Location(0.08, 0.89, CoordType.ChartFraction);
            Pane.GraphObjList.Add(txtObj);

            // AxisChange recomputes the scale ranges from the new points, and it must run before
            // Refresh repaints, or the old ranges are drawn.
            zedGraphControl.AxisChange();
            zedGraphControl.Refresh();
        }

        /// <summary>
        /// Splits the pixel values into five equal-width ranges, counts how many values fall into
        /// each, and draws each count as one bar at the temperature minTemp + step*i.
        /// </summary>
        public static void RectGraph(ZedGraphControl zedGraphControl, List<int> DataList, float maxTemp, float minTemp, int[,] colorArray, int index)
        {
            zedGraphControl.GraphPane.CurveList.Clear();
            zedGraphControl.GraphPane.GraphObjList.Clear();

            PointPairList pointsPair = new PointPairList();
            PointPairList pointsPair2 = new PointPairList();
            PointPairList pointsPair3 = new PointPairList();
            PointPairList pointsPair4 = new PointPairList();
            PointPairList pointsPair5 = new PointPairList();

            List<Color> imageColor = new List<Color>();
            // Each row of colorArray holds R, G and B in columns 0 to 2. The fills further down
            // read rows up to index 255, so the array needs at least 256 rows.
            for(int a = 0; a < colorArray.GetLength(0); a++)
            {
                imageColor.Add(Color.FromArgb(colorArray[a,0], colorArray[a,1], colorArray[a,2]));
            }

            // The temperature step is a float. For example, 20.0 to 45.0 gives 5.0 per band, and
            // the bars sit at 20, 25, 30, 35 and 40.
            float inputQTemp = (maxTemp - minTemp) / 5;

            // LINQ Max and Min throw on an empty list, so DataList must hold at least one value.
            int maxPixel = DataList.Max();
            int minPixel = DataList.Min();
            // Integer division drops the remainder. For example, min 100 and max 612 give a step
            // of 102, which makes the bands [100,202), [202,304), [304,406), [406,508), and
            // everything from 508 to 612.
            int pixelQ = (maxPixel - minPixel) / 5;

            int bandCount1 = 0, bandCount2 = 0, bandCount3 = 0, bandCount4 = 0, bandCount5 = 0;

            // The last band is an open else, so it takes the division remainder and the maximum
            // value. If the step is 0, every earlier range is empty and all values are counted in
            // band five.
            foreach (ushort pixel in DataList)
            {
                if((minPixel <= pixel) && (pixel < minPixel + pixelQ))
                {
                    bandCount1++;
                }
                else if ((minPixel+pixelQ <= pixel) && (pixel < minPixel + pixelQ*2))
                {
                    bandCount2++;
                }
                else if ((minPixel + pixelQ*2 <= pixel) && (pixel < minPixel + pixelQ*3))
                {
                    bandCount3++;
                }
                else if ((minPixel + pixelQ * 3 <= pixel) && (pixel < minPixel + pixelQ*4))
                {
                    bandCount4++;
                }
                else
                {
                    bandCount5++;
                }
            }

            // Each band gets its own point list, so that each one becomes a separate BarItem with
            // its own fill.
            pointsPair.Add(minTemp, bandCount1);
            pointsPair2.Add(minTemp+ inputQTemp, bandCount2);
            pointsPair3.Add(minTemp+ inputQTemp*2, bandCount3);
            pointsPair4.Add(minTemp + inputQTemp*3, bandCount4);
            pointsPair5.Add(minTemp + inputQTemp*4, bandCount5);

            GraphPane Pane = zedGraphControl.GraphPane;
            Pane.Chart.Fill.IsVisible = false;
            Pane.Legend.IsVisible = false;

            Pane.XAxis.Title.Text = "Statistical graph of regional temperature";
            Pane.XAxis.Title.FontSpec.Size = 26;
            Pane.XAxis.Title.FontSpec.IsAntiAlias = true;
            Pane.XAxis.Title.FontSpec.IsBold = false;

            Pane.YAxis.Title.IsVisible = false;
            Pane.XAxis.Scale.FontSpec.Size = 26;
            Pane.YAxis.Scale.FontSpec.Size = 26;

            Pane.Title.Text = "  ";
            Pane.YAxis.MajorGrid.IsVisible = true;
            Pane.XAxis.Type = AxisType.Linear;

            // Cluster mode sets the five single-point bar series side by side wherever their x
            // positions would otherwise overlap.
            Pane.BarSettings.Type = BarType.Cluster;

            //온도 범위 text 설정
            TextObj[] txtObj = new TextObj[5];
            // Five labels, min + step*i, each placed at its bar's temperature on the x scale, low
            // in the chart.
            for (int i = 0; i < 5; i++)
            {
                txtObj[i] = new TextObj();
                txtObj[i].Text = (minTemp+inputQTemp*i).ToString("0.0");
                txtObj[i].FontSpec.Size = 24;
                txtObj[i].FontSpec.Border.IsVisible = false;
                txtObj[i].FontSpec.Fill = new Fill(Color.FromArgb(0, 225, 225, 225));
                // XScaleYChartFraction gives x in temperature units, so each label sits under its
                // bar, while y is a fraction of chart height.
                txtObj[i].Location = new Location(minTemp + inputQTemp * i, 0.82, CoordType.XScaleYChartFraction);
                Pane.GraphObjList.Add(txtObj[i]);
            }

            BarItem myCurve = Pane.AddBar("My Curve", pointsPair, System.Drawing.Color.Red);
            // Each bar gets a gradient of three table colours taken from its own slice of the
            // 256-row table, so the five bars step through the table from row 0 to row 255.
            myCurve.Bar.Fill = new Fill(imageColor[0], imageColor[21], imageColor[43]);
            BarItem myCurve2 = Pane.AddBar("My Curve2", pointsPair2, System.Drawing.Color.Red);
            myCurve2.Bar.Fill = new Fill(imageColor[44], imageColor[66], imageColor[86]);
            BarItem myCurve3 = Pane.AddBar("My Curve3", pointsPair3, System.Drawing.Color.GreenYellow);
            myCurve3.Bar.Fill = new Fill(imageColor[87], imageColor[106], imageColor[126]);
            BarItem myCurve4 = Pane.AddBar("My Curve4", pointsPair4, System.Drawing.Color.Gray);
            myCurve4.Bar.Fill = new Fill(imageColor[127], imageColor[149], imageColor[169]);
            BarItem myCurve5 = Pane.AddBar("My Curve5", pointsPair5, System.Drawing.Color.Green);
            myCurve5.Bar.Fill = new Fill(imageColor[170], imageColor[192], imageColor[255]);

            Pane.Fill = new Fill(Color.White, Color.Gray, 45.0F);

            TextObj txtObj2 = new TextObj();
            txtObj2.Text = "Rect " + index.ToString();
            txtObj2.FontSpec.Size = 24;
            txtObj2.FontSpec.IsBold = true;
            txtObj2.FontSpec.Border.IsVisible = false;
            txtObj2.FontSpec.Fill = new Fill(Color.FromArgb(0, 225, 225, 225));
            txtObj2.Location = new Location(0.08, 0.89, CoordType.ChartFraction);
            Pane.GraphObjList.Add(txtObj2);

            //그래프 새로고침
            zedGraphControl.AxisChange();
            // Refresh comes after AxisChange so the Linear scale fits the bar temperatures and
            // counts before the repaint.
            zedGraphControl.Refresh();
        }
    }
}
