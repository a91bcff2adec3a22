using System;
using System.Collections.Generic;
using System.Drawing;
using IRMeterLibrary;

namespace IRImageView
{
    /// <summary>
    /// Which measurement object a press on the picture box starts.
    /// </summary>
    public enum DrawMode
    {
        None = 0,
        Point,
        Line,
        Rect,
        PointToPoint,
    }

    /// <summary>
    /// The measurement objects of the picture box. Coordinates are image pixels; Index is the
    /// object's number as text, counted per kind from 1.
    /// </summary>
    public class DrawIRObj
    {
        /// <summary>
        /// Temperatures of one object in degrees Celsius, with the emissivity and distance they were
        /// measured with and which values a report shows.
        /// </summary>
        public class TempObj
        {
            public float MaxTemp;
            public float MinTemp;
            public float AvgTemp;
            public bool ShowMaxTemp = true;
            public bool ShowMinTemp = true;
            public bool ShowAvgTemp = true;
            public float Eess;
            public float Dist;
        }

        public abstract class IRBaseObj
        {
            public string Index;
            public int X1;
            public int Y1;
            public int X2;
            public int Y2;
            public TempObj Tempobj = new TempObj();

            /// <summary>
            /// The temperatures the object covers: along a line, inside an area, or its points.
            /// </summary>
            public List<float> TempList = new List<float>();

            /// <summary>
            /// Image pixels of the first hottest and the first coldest temperature in TempList.
            /// </summary>
            public Point MaxPoint;
            public Point MinPoint;

            /// <summary>
            /// File record type: 0 point, 1 line, 2 area, 3 point-to-point.
            /// </summary>
            public abstract byte Type { get; }

            /// <summary>
            /// Letter in front of the number on the picture.
            /// </summary>
            public abstract string Name { get; }

            /// <summary>
            /// The image pixels the object covers: along a line, inside an area, or its points.
            /// </summary>
            protected abstract List<Point> ReadPixels();

            /// <summary>
            /// Reads the temperatures under the object and its statistics from the image.
            /// </summary>
            public virtual void Compute(IrImageLibrary lib)
            {
                TempList = new List<float>();
                float sum = 0;
                Tempobj.MaxTemp = float.MinValue;
                Tempobj.MinTemp = float.MaxValue;
                foreach (Point p in ReadPixels())
                {
                    float temp = lib.GetTemp(p.X, p.Y);
                    TempList.Add(temp);
                    if (temp > Tempobj.MaxTemp)
                    {
                        Tempobj.MaxTemp = temp;
                        MaxPoint = p;
                    }
                    if (temp < Tempobj.MinTemp)
                    {
                        Tempobj.MinTemp = temp;
                        MinPoint = p;
                    }
                    sum += temp;
                }
                Tempobj.AvgTemp = sum / TempList.Count;
                Tempobj.Eess = lib.IRHeader.Emiss;
                Tempobj.Dist = lib.IRHeader.Dist;
            }

            /// <summary>
            /// Distance in image pixels from the object to a point, 0 when the point is inside it.
            /// </summary>
            public abstract double Distance(PointF p);

            public abstract void Draw(Graphics g, Pen pen, Brush brush, Font font, Func<float, float, PointF> map, string text);

            /// <summary>
            /// The label drawn beside the object when temperatures are shown.
            /// </summary>
            public virtual string Label(int tempType)
            {
                return string.Format("{0}{1} {2}/{3}", Name, Index,
                    IR_Tools.TempToString(Tempobj.MaxTemp, tempType), IR_Tools.TempToString(Tempobj.MinTemp, tempType));
            }

            public IR160struct.IR_Obj_t ToRecord()
            {
                IR160struct.IR_Obj_t rec = new IR160struct.IR_Obj_t();
                rec.Type = Type;
                rec.Index = Convert.ToInt16(Index);
                rec.X1 = (short)X1;
                rec.Y1 = (short)Y1;
                rec.X2 = (short)X2;
                rec.Y2 = (short)Y2;
                return rec;
            }

            protected static double SegmentDistance(PointF p, int x1, int y1, int x2, int y2)
            {
                double dx = x2 - x1, dy = y2 - y1;
                double len = dx * dx + dy * dy;
                double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - x1) * dx + (p.Y - y1) * dy) / len));
                double ex = x1 + t * dx - p.X, ey = y1 + t * dy - p.Y;
                return Math.Sqrt(ex * ex + ey * ey);
            }

            /// <summary>
            /// One pixel per step from (x1, y1) to (x2, y2), both ends included.
            /// </summary>
            protected static List<Point> LinePixels(int x1, int y1, int x2, int y2)
            {
                List<Point> pixels = new List<Point>();
                int steps = Math.Max(Math.Abs(x2 - x1), Math.Abs(y2 - y1));
                for (int i = 0; i <= steps; i++)
                {
                    double t = steps == 0 ? 0 : (double)i / steps;
                    pixels.Add(new Point((int)Math.Round(x1 + (x2 - x1) * t), (int)Math.Round(y1 + (y2 - y1) * t)));
                }
                return pixels;
            }
        }

        public class IRPointObj : IRBaseObj
        {
            public override byte Type { get { return 0; } }
            public override string Name { get { return "P"; } }

            protected override List<Point> ReadPixels()
            {
                return new List<Point> { new Point(X1, Y1) };
            }

            public override double Distance(PointF p)
            {
                return SegmentDistance(p, X1, Y1, X1, Y1);
            }

            public override void Draw(Graphics g, Pen pen, Brush brush, Font font, Func<float, float, PointF> map, string text)
            {
                PointF c = map(X1 + 0.5f, Y1 + 0.5f);
                g.DrawEllipse(pen, c.X - 4, c.Y - 4, 8, 8);
                g.DrawLine(pen, c.X - 8, c.Y, c.X + 8, c.Y);
                g.DrawLine(pen, c.X, c.Y - 8, c.X, c.Y + 8);
                g.DrawString(text, font, brush, c.X + 5, c.Y + 5);
            }

            public override string Label(int tempType)
            {
                return string.Format("{0}{1} {2}", Name, Index, IR_Tools.TempToString(Tempobj.AvgTemp, tempType));
            }
        }

        public class IRLineObj : IRBaseObj
        {
            public override byte Type { get { return 1; } }
            public override string Name { get { return "L"; } }

            protected override List<Point> ReadPixels()
            {
                return LinePixels(X1, Y1, X2, Y2);
            }

            public override double Distance(PointF p)
            {
                return SegmentDistance(p, X1, Y1, X2, Y2);
            }

            public override void Draw(Graphics g, Pen pen, Brush brush, Font font, Func<float, float, PointF> map, string text)
            {
                PointF a = map(X1 + 0.5f, Y1 + 0.5f);
                PointF b = map(X2 + 0.5f, Y2 + 0.5f);
                g.DrawLine(pen, a, b);
                g.DrawString(text, font, brush, a.X + 5, a.Y + 5);
            }
        }

        public class IRRectObj : IRBaseObj
        {
            public override byte Type { get { return 2; } }
            public override string Name { get { return "A"; } }

            protected override List<Point> ReadPixels()
            {
                List<Point> pixels = new List<Point>();
                for (int y = Math.Min(Y1, Y2); y <= Math.Max(Y1, Y2); y++)
                    for (int x = Math.Min(X1, X2); x <= Math.Max(X1, X2); x++)
                        pixels.Add(new Point(x, y));
                return pixels;
            }

            public override double Distance(PointF p)
            {
                double dx = Math.Max(Math.Max(Math.Min(X1, X2) - p.X, p.X - Math.Max(X1, X2) - 1), 0);
                double dy = Math.Max(Math.Max(Math.Min(Y1, Y2) - p.Y, p.Y - Math.Max(Y1, Y2) - 1), 0);
                return Math.Sqrt(dx * dx + dy * dy);
            }

            public override void Draw(Graphics g, Pen pen, Brush brush, Font font, Func<float, float, PointF> map, string text)
            {
                PointF a = map(Math.Min(X1, X2), Math.Min(Y1, Y2));
                PointF b = map(Math.Max(X1, X2) + 1, Math.Max(Y1, Y2) + 1);
                g.DrawRectangle(pen, a.X, a.Y, b.X - a.X, b.Y - a.Y);
                g.DrawString(text, font, brush, a.X + 3, a.Y + 3);
            }
        }

        /// <summary>
        /// Temperature difference between two points: MaxTemp holds the start, MinTemp the end and
        /// AvgTemp the start minus the end.
        /// </summary>
        public class IRPointToPointObj : IRBaseObj
        {
            public override byte Type { get { return 3; } }
            public override string Name { get { return "D"; } }

            protected override List<Point> ReadPixels()
            {
                return new List<Point> { new Point(X1, Y1), new Point(X2, Y2) };
            }

            public override void Compute(IrImageLibrary lib)
            {
                base.Compute(lib);
                Tempobj.MaxTemp = TempList[0];
                Tempobj.MinTemp = TempList[1];
                Tempobj.AvgTemp = TempList[0] - TempList[1];
            }

            public override double Distance(PointF p)
            {
                return SegmentDistance(p, X1, Y1, X2, Y2);
            }

            public override void Draw(Graphics g, Pen pen, Brush brush, Font font, Func<float, float, PointF> map, string text)
            {
                PointF a = map(X1 + 0.5f, Y1 + 0.5f);
                PointF b = map(X2 + 0.5f, Y2 + 0.5f);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                g.DrawLine(pen, a, b);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                g.DrawEllipse(pen, a.X - 3, a.Y - 3, 6, 6);
                g.DrawEllipse(pen, b.X - 3, b.Y - 3, 6, 6);
                g.DrawString(text, font, brush, b.X + 5, b.Y + 5);
            }

            public override string Label(int tempType)
            {
                float diff = IR_Tools.ConvertTemp(Tempobj.MaxTemp, tempType) - IR_Tools.ConvertTemp(Tempobj.MinTemp, tempType);
                return string.Format("{0}{1} {2}{3}", Name, Index, diff.ToString("0.0"), IR_Tools.TempUnit(tempType));
            }
        }
    }
}
