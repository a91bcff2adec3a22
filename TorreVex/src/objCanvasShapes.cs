using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace TorreVex
{
    /// <summary>
    /// What the next press on objCanvas draws.
    /// </summary>
    public enum DrawType
    {
        None,
        DrawPoint,
        DrawLine,
        DrawRect,
    }

    /// <summary>
    /// Kind of a shape; indices are counted per kind.
    /// </summary>
    public enum ObjType
    {
        PointType,
        LineType,
        RectType,
    }

    /// <summary>
    /// Part of a shape under the mouse: a line end or rectangle corner (Point1 to Point4, corners
    /// in the order top-left, top-right, bottom-left, bottom-right), a rectangle edge grip, or the
    /// body (Move).
    /// </summary>
    public enum AreaType
    {
        None,
        Point1,
        Point2,
        Point3,
        Point4,
        PointRecTop,
        PointRecLeft,
        PointRecRight,
        PointRecBottom,
        Move,
    }

    /// <summary>
    /// Cursor objCanvas shows while hovering.
    /// </summary>
    public enum CursorType
    {
        Arrow,
        Cross,
        SizeAll,
        SizeNESW,
        SizeNS,
        SizeNWSE,
        SizeWE,
    }

    /// <summary>
    /// A temperature of the live image (the overall maximum or minimum) and where it lies, in
    /// canvas pixels.
    /// </summary>
    public struct sPoint
    {
        public double X;
        public double Y;
        public double Temp;
    }

    /// <summary>
    /// A shape on objCanvas, in canvas pixels.
    /// </summary>
    public abstract class Baseobj
    {
        public int Index;
        public ObjType objType;
        public AreaType areaType = AreaType.None;

        /// <summary>
        /// True when the point hits the shape; areaType then tells which part was hit.
        /// </summary>
        public abstract bool IsContainPoint(Point point);
    }

    /// <summary>
    /// A measurement point: a circle of radius around X, Y and its temperature.
    /// </summary>
    public class Pointobj : Baseobj
    {
        public double X;
        public double Y;
        public double radius = 6;
        public double Temp;

        public Pointobj(int index, double x, double y)
        {
            Index = index;
            objType = ObjType.PointType;
            X = x;
            Y = y;
        }

        public override bool IsContainPoint(Point point)
        {
            if ((point - new Point(X, Y)).Length > radius)
                return false;
            areaType = AreaType.Move;
            return true;
        }
    }

    /// <summary>
    /// A measurement line from X1, Y1 to X2, Y2 with the positions of its hottest and coldest
    /// pixels.
    /// </summary>
    public class Lineobj : Baseobj
    {
        public double X1;
        public double Y1;
        public double X2;
        public double Y2;
        public double MaxTemp;
        public double MaxTempX;
        public double MaxTempY;
        public double MinTemp;
        public double MinTempX;
        public double MinTempY;

        public Lineobj(int index, double x1, double y1, double x2, double y2)
        {
            Index = index;
            objType = ObjType.LineType;
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        /// <summary>
        /// The ends are the 8-pixel circles drawn on a selected line; the second end is tested
        /// first, so a line just drawn (both ends on one point) keeps its second end active.
        /// Within 4 pixels of the segment is Move.
        /// </summary>
        public override bool IsContainPoint(Point point)
        {
            Point p1 = new Point(X1, Y1);
            Point p2 = new Point(X2, Y2);
            if ((point - p2).Length <= 8)
                areaType = AreaType.Point2;
            else if ((point - p1).Length <= 8)
                areaType = AreaType.Point1;
            else
            {
                Vector line = p2 - p1;
                // The nearest point of the segment lies at fraction t along it.
                double t = line.LengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, Vector.Multiply(point - p1, line) / line.LengthSquared));
                if ((point - (p1 + t * line)).Length > 4)
                    return false;
                areaType = AreaType.Move;
            }
            return true;
        }
    }

    /// <summary>
    /// A measurement area at X, Y of Width by Height, with grips of rectSize and the positions of
    /// its hottest and coldest pixels.
    /// </summary>
    public class Rectobj : Baseobj
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;
        public double rectSize = 8;
        public double MaxTemp;
        public double MaxTempX;
        public double MaxTempY;
        public double MinTemp;
        public double MinTempX;
        public double MinTempY;

        public Rectobj(int index, double x, double y, double width, double height)
        {
            Index = index;
            objType = ObjType.RectType;
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Tests the grips where OnRender draws them (corners inside the rectangle, edge grips
        /// centred on the edge midpoints), then the inside (Move).
        /// </summary>
        public override bool IsContainPoint(Point point)
        {
            double s = rectSize;
            if (new Rect(X, Y, s, s).Contains(point))
                areaType = AreaType.Point1;
            else if (new Rect(X + Width - s, Y, s, s).Contains(point))
                areaType = AreaType.Point2;
            else if (new Rect(X, Y + Height - s, s, s).Contains(point))
                areaType = AreaType.Point3;
            else if (new Rect(X + Width - s, Y + Height - s, s, s).Contains(point))
                areaType = AreaType.Point4;
            else if (new Rect(X + Width / 2 - s / 2, Y - s / 2, s, s).Contains(point))
                areaType = AreaType.PointRecTop;
            else if (new Rect(X - s / 2, Y + Height / 2 - s / 2, s, s).Contains(point))
                areaType = AreaType.PointRecLeft;
            else if (new Rect(X + Width - s / 2, Y + Height / 2 - s / 2, s, s).Contains(point))
                areaType = AreaType.PointRecRight;
            else if (new Rect(X + Width / 2 - s / 2, Y + Height - s / 2, s, s).Contains(point))
                areaType = AreaType.PointRecBottom;
            else if (new Rect(X, Y, Width, Height).Contains(point))
                areaType = AreaType.Move;
            else
                return false;
            return true;
        }
    }

    /// <summary>
    /// Head of the camera block: where the shape headers start, how many kinds follow, and the
    /// layout version.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BaseInfo
    {
        public int point;
        public int Count;
        public int versionCode;
    }

    /// <summary>
    /// Header of one shape kind in the camera block: offset of its first record, kind (0 points,
    /// 1 lines, 2 rects), number of records and record size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UserData
    {
        public int pointer;
        public short Type;
        public short Count;
        public int Size;
    }

    /// <summary>
    /// A point for the camera, in its coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct uPoint
    {
        public short id;
        public byte showPoint;
        public float pointX;
        public float pointY;
        public float Temp;
        public float Eess;
        public float Dist;
    }

    /// <summary>
    /// A line for the camera, in its coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct uLine
    {
        public short id;
        public float startPointX;
        public float startPointY;
        public float endPointX;
        public float endPointY;
        public byte showMax;
        public byte showMin;
        public byte showMark;
        public float Eess;
        public float Dist;
    }

    /// <summary>
    /// An area for the camera, in its coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct uRect
    {
        public short id;
        public float left;
        public float top;
        public float right;
        public float bottom;
        public byte showMax;
        public byte showMin;
        public byte showMark;
        public byte showAvg;
        public float Eess;
        public float Dist;
    }
}
