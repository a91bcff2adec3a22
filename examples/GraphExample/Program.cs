using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using IRImageView;
using myZedGraph;
using ZedGraph;

namespace GraphExample
{
    /// <summary>
    /// Draws the first measurement line and the first area of the IR file given on the command line as the
    /// report's charts and saves them as line.png and area.png in the current folder.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            IRPictureBoxLibrary picture = new IRPictureBoxLibrary();
            if (!picture.OpenImage(args[0]))
            {
                Console.WriteLine("Cannot read " + args[0]);
                return;
            }
            ZedGraphControl graph = new ZedGraphControl { Width = 1200, Height = 800 };

            DrawIRObj.IRLineObj line = picture.ListLine[0];
            myGraph.LineGraph(graph, line.TempList, Convert.ToInt32(line.Index));
            graph.GetImage().Save("line.png", ImageFormat.Png);

            // RectGraph counts ushort values, so the area's temperatures go in as tenths of a degree above
            // the image's minimum.
            DrawIRObj.IRRectObj area = picture.ListRect[0];
            List<int> values = new List<int>();
            foreach (float temp in area.TempList)
                values.Add((int)Math.Round((temp - picture.IRImageLibrary.RectMinTemp) * 10));
            myGraph.RectGraph(graph, values, area.Tempobj.MaxTemp, area.Tempobj.MinTemp, picture.IRImageLibrary.ColorArray, Convert.ToInt32(area.Index));
            graph.GetImage().Save("area.png", ImageFormat.Png);
            Console.WriteLine("line.png, area.png");
        }
    }
}
