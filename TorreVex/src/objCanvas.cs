/*
 * Keeps an overlay of marked points, lines and rectangles over a 640x480 reference frame that is
 * letterboxed into the control, and draws them with their temperature readings in °C. Mouse
 * handlers create, select, drag and resize the shapes, and they only apply changes that keep the
 * shape inside the frame rectangle held in ValidRectPoint1/2. Delete removes the selected shape
 * and returns its number to a free-index pool. ChangeXY and ReverseXY convert between frame and
 * control coordinates through the shared actuaWidth/actuaHeight fields, so whoever calls them must
 * first set those fields to the right control size. UserData converts every shape back to frame
 * coordinates and packs them into a byte buffer of marshalled structs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace TorreVex
{
    /// <summary>
    /// Canvas subclass that draws its shapes itself in OnRender from Pointlist, Linelist and
    /// Rectlist, and uses mouse overrides to edit them; any state change is shown by calling
    /// InvalidateVisual.
    /// </summary>
    public class objCanvas : Canvas
    {
        //dependency property
        public static readonly DependencyProperty BorderBrushProperty =
           DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(objCanvas),new PropertyMetadata(new SolidColorBrush(Colors.White), objBrushPropertyCallback));

        /// <summary>
        /// Every brush property and SelectObj register objBrushPropertyCallback, so changing any of
        /// them triggers a full redraw. The defaults are white for shapes and the frame border,
        /// yellow for the selected shape, red for maxima and blue for minima.
        /// </summary>
        public static readonly DependencyProperty objBrushProperty =
      DependencyProperty.Register("objBrush", typeof(Brush), typeof(objCanvas), new PropertyMetadata(new SolidColorBrush(Colors.White), objBrushPropertyCallback));

        public static readonly DependencyProperty SelectBrushProperty =
    DependencyProperty.Register("SelectBrush", typeof(Brush), typeof(objCanvas), new PropertyMetadata(new SolidColorBrush(Colors.Yellow), objBrushPropertyCallback));

        public static readonly DependencyProperty MaxBrushProperty =
  DependencyProperty.Register("MaxBrush", typeof(Brush), typeof(objCanvas), new PropertyMetadata(new SolidColorBrush(Colors.Red), objBrushPropertyCallback));

        public static readonly DependencyProperty MinBrushProperty =
DependencyProperty.Register("MinBrush", typeof(Brush), typeof(objCanvas), new PropertyMetadata(new SolidColorBrush(Colors.Blue), objBrushPropertyCallback));

        /// <summary>
        /// Holds the one selected shape, or null. Dragging, resize cursors, SelectBrush
        /// highlighting and Delete all act on it. Because it is a dependency property with the
        /// redraw callback, clearing it also repaints the canvas.
        /// </summary>
        public static readonly DependencyProperty SelectObjProperty =
DependencyProperty.Register("SelectObj", typeof(Baseobj), typeof(objCanvas), new PropertyMetadata(null, objBrushPropertyCallback));

        /// <summary>
        /// The shapes, stored in control coordinates. Hit-testing on press checks points, then
        /// lines, then rectangles, so a point lying over a line or rectangle is picked first.
        /// </summary>
        public List<Pointobj> Pointlist = new List<Pointobj>();
        public List<Lineobj> Linelist = new List<Lineobj>();
        public List<Rectobj> Rectlist = new List<Rectobj>();

        /// <summary>
        /// Pools of free shape numbers. They cap the counts at 10 points, 4 lines and 4 rectangles.
        /// GetIndex takes the smallest free number, and Delete puts it back. For example, after
        /// creating P0, P1 and P2 and deleting P1, the pool is {3..9,1}. The next point is sorted
        /// to the front and gets number 1 again.
        /// </summary>
        public List<int> PointIndex = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        public List<int> LineIndex = new List<int>() { 0, 1, 2, 3 };
        public List<int> RectIndex = new List<int>() { 0, 1, 2, 3 };
        /// <summary>
        /// Overall maximum and minimum readings. OnRender prints them at fixed control positions
        /// near the top and bottom of the right side, with one decimal.
        /// </summary>
        public sPoint MaxTemp ;
        public sPoint MinTemp;

        /// <summary>
        /// Incremented once per OnRender call, and only used in the debug trace.
        /// </summary>
        public int count = 0;

        /// <summary>
        /// Size of the reference image frame. Shapes are kept in control coordinates, but
        /// ChangeXY/ReverseXY and UserData map them to and from this 640x480 space.
        /// </summary>
        public double orginWidth = 640;
        public double orginHeight = 480;

        /// <summary>
        /// The two ratios are recomputed on every ChangeXY/ReverseXY call. actuaWidth/actuaHeight
        /// are shared state: SizeChanged temporarily sets them to the previous size and then to the
        /// new one, so a conversion uses whichever size was written last.
        /// </summary>
        public double orginRatio;
        public double actuaRatio;
        public double actuaWidth;
        public double actuaHeight;

        /// <summary>
        /// True only while a new rectangle is being dragged out. It is set on a DrawRect press
        /// inside the frame and cleared on left button release. While it is true, OnMouseMove
        /// resizes the new rectangle and press hit-testing is skipped.
        /// </summary>
        public bool IsDrawing = false;

        /// <summary>
        /// Pending creation tool. Point and line tools reset to None after a single press, even
        /// when no shape was created. The rectangle tool stays armed until the button is released.
        /// </summary>
        public DrawType drawType = DrawType.None;

        /// <summary>
        /// Control position of the last left press. Drag offsets and the rubber-band rectangle are
        /// measured from it.
        /// </summary>
        public double MouseDownX ;
        public double MouseDownY ;

        /// <summary>
        /// Geometry of the selected shape captured at the press. For a rectangle, X2/Y2 are its
        /// right and bottom edges. Every drag rebuilds positions from this snapshot plus the total
        /// offset, so movement does not accumulate rounding.
        /// </summary>
        public double OrginLocationX1;
        public double OrginLocationY1;
        public double OrginLocationX2;
        public double OrginLocationY2;

        /// <summary>
        /// Total pointer displacement since the press, recomputed on each move.
        /// </summary>
        public double OffsetX;
        public double OffsetY;

        /// <summary>
        /// Cursor chosen by the hover pass in OnMouseMove when no button is held. It resets to
        /// Cross each time and is then overridden by whatever shape lies under the pointer.
        /// </summary>
        public CursorType cursorType;

        /// <summary>
        /// Control-space corners of the letterboxed frame: ChangeXY(0,0) and ChangeXY(640,480).
        /// They are recomputed on every size change, and IsInImageFrame tests points against the
        /// rectangle they span.
        /// </summary>
        public Point ValidRectPoint1;
        public Point ValidRectPoint2;


        public objCanvas()
        {
            // A non-null background makes the whole canvas area hit-testable, so mouse events
            // arrive even where nothing is drawn.
            Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01000000"));
            // Loaded records the initial size. SizeChanged rescales the shapes and recomputes the
            // frame on every resize.
            Loaded += objCanvas_Loaded;
            this.SizeChanged += objCanvas_SizeChanged;

            this.KeyDown += objCanvas_KeyDown;
        }

        private void objCanvas_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Delete is handled, and only when a shape is selected. The canvas receives keys
            // only while it has keyboard focus, which OnMouseLeftButtonDown requests.
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                if (SelectObj != null)
                {
                   // Each case removes the shape from its list, returns its number to the matching
                   // pool so GetIndex can reuse it, then clears the selection. Clearing the
                   // selection also triggers the repaint that removes the shape from view.
                   switch(SelectObj.objType)
                    {
                       case ObjType.PointType:
                           Pointlist.Remove(SelectObj as Pointobj);
                           PointIndex.Add(SelectObj.Index);
                           SelectObj = null;
                           break;
                       case ObjType.LineType:
                           Linelist.Remove(SelectObj as Lineobj);
                           LineIndex.Add(SelectObj.Index);
                           SelectObj = null;
                           break;
                       case ObjType.RectType:
                           Rectlist.Remove(SelectObj as Rectobj);
                           RectIndex.Add(SelectObj.Index);
                           SelectObj = null;
                           break;
                   }
                    
                }
            }

        }

        /// <summary>
        /// Keeps each shape at the same place on the image when the control resizes. Each position
        /// is mapped back to frame coordinates using the previous size, then forward using the new
        /// size. For example, at 800x480 a point at control (80,0) is frame (0,0); after resizing
        /// to 640x600 it lands at (0,60).
        /// </summary>
        private void objCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Shapes are only rescaled after load. The frame corners at the end of the method are
            // still recomputed on every size change.
            if (this.IsLoaded)
            {

                Point point1;
                Point point2;
                // actuaWidth/actuaHeight are swapped to the previous size before ReverseXY and to
                // the new size before ChangeXY. The order of these assignments is what makes the
                // conversion correct.
                foreach (Pointobj point in Pointlist)
                {
                    actuaWidth = e.PreviousSize.Width;
                    actuaHeight = e.PreviousSize.Height;
                    point1 = ReverseXY(point.X, point.Y);

                    actuaHeight = e.NewSize.Height;
                    actuaWidth = e.NewSize.Width;
                    point1 = ChangeXY(point1.X, point1.Y);

                    point.X = point1.X;
                    point.Y = point1.Y;
                }

                foreach (Lineobj line in Linelist)
                {
                    actuaWidth = e.PreviousSize.Width;
                    actuaHeight = e.PreviousSize.Height;
                    point1 = ReverseXY(line.X1, line.Y1);
                    point2 = ReverseXY(line.X2, line.Y2);

                    actuaHeight = e.NewSize.Height;
                    actuaWidth = e.NewSize.Width;

                    point1 = ChangeXY(point1.X, point1.Y);
                    point2 = ChangeXY(point2.X, point2.Y);

                    line.X1 = point1.X;
                    line.Y1 = point1.Y;
                    line.X2 = point2.X;
                    line.Y2 = point2.Y;
                }

                // A rectangle is converted through its two opposite corners, and width and height
                // are rebuilt as their difference. This way the size scales along with the
                // position.
                foreach (Rectobj rect in Rectlist)
                {
                    actuaWidth = e.PreviousSize.Width;
                    actuaHeight = e.PreviousSize.Height;
                    point1 = ReverseXY(rect.X, rect.Y);
                    point2 = ReverseXY(rect.X+rect.Width, rect.Y+rect.Height);

                    actuaHeight = e.NewSize.Height;
                    actuaWidth = e.NewSize.Width;

                    point1 = ChangeXY(point1.X, point1.Y);
                    point2 = ChangeXY(point2.X, point2.Y);

                    rect.X = point1.X;
                    rect.Y = point1.Y;
                    rect.Width = point2.X - point1.X;
                    rect.Height = point2.Y - point1.Y;
                }
            }
            // The new size is written here as well, so the fields are left at the current size for
            // later conversions, such as those in UserData. It also covers the case where no shape
            // loop ran.
            actuaHeight = e.NewSize.Height;
            actuaWidth = e.NewSize.Width;
            ValidRectPoint1 = ChangeXY(0, 0);
            ValidRectPoint2 = ChangeXY(orginWidth, orginHeight);
        }

        /// <summary>
        /// Seeds the shared size fields with the laid-out size before any conversion runs.
        /// </summary>
        private void objCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            actuaWidth = this.ActualWidth;
            actuaHeight = this.ActualHeight;
        }

        public Brush BorderBrush
        {
            get { return (Brush)GetValue(BorderBrushProperty); }
            set { SetValue(BorderBrushProperty, value); }
        }

        public Brush objBrush
        {
            get { return (Brush)GetValue(objBrushProperty); }
            set { SetValue(objBrushProperty, value); }
        }

        /// <summary>
        /// Shared change callback for all brush properties and SelectObj; it only requests a
        /// repaint.
        /// </summary>
        private static void objBrushPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var canvas = d as objCanvas;
            canvas.InvalidateVisual();
        }

        public Brush SelectBrush
        {
            get { return (Brush)GetValue(SelectBrushProperty); }
            set { SetValue(SelectBrushProperty, value); }
        }

        public Brush MaxBrush
        {
            get { return (Brush)GetValue(MaxBrushProperty); }
            set { SetValue(MaxBrushProperty, value); }
        }

        public Brush MinBrush
        {
            get { return (Brush)GetValue(MinBrushProperty); }
            set { SetValue(MinBrushProperty, value); }
        }

        public Baseobj SelectObj
        {
            get { return (Baseobj)GetValue(SelectObjProperty); }
            set { SetValue(SelectObjProperty, value); }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (this.IsLoaded)
            {

            }
            return base.ArrangeOverride(arrangeSize);
        }

        /// <summary>
        /// Redraws everything on each invalidation. It draws the global max/min text, then the
        /// frame outline, then points, lines and rectangles in list order. The selected shape is
        /// drawn with SelectBrush, and the other shapes with objBrush.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // The fixed en-us culture keeps a dot as the decimal separator whatever the system
            // locale is.
            FormattedText MaxText = new FormattedText(MaxTemp.Temp.ToString("0.0") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight, new Typeface("Verdana"), 10, objBrush);
            dc.DrawText(MaxText, new Point(590, 30));

            FormattedText MinText = new FormattedText(MinTemp.Temp.ToString("0.0") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight, new Typeface("Verdana"), 10, objBrush);
            dc.DrawText(MinText, new Point(590, 420));

            // Outline of the valid image frame. Shapes can only be created or moved inside it.
            dc.DrawRectangle(null, new Pen(BorderBrush, 1), new Rect(ValidRectPoint1,ValidRectPoint2));
            System.Diagnostics.Debug.WriteLine(ValidRectPoint2.X.ToString("F0")+","+ValidRectPoint2.Y.ToString("F0"));
            FormattedText formattedText;
            // A point is a circle of the point's radius, with four 5-pixel ticks extending outward
            // from its edge. Its label "P<index>:<temp>°C" is drawn 6 pixels below the center.
            foreach (Pointobj point in Pointlist)
            {
                if (SelectObj != null && SelectObj.objType == ObjType.PointType && point.Index == SelectObj.Index)
                {
                    dc.DrawEllipse(null, new Pen(SelectBrush, 1), new Point(point.X, point.Y), point.radius, point.radius);
                    dc.DrawLine(new Pen(SelectBrush, 1), new Point(point.X - point.radius, point.Y), new Point(point.X - point.radius - 5, point.Y));
                    dc.DrawLine(new Pen(SelectBrush, 1), new Point(point.X + point.radius, point.Y), new Point(point.X + point.radius + 5, point.Y));
                    dc.DrawLine(new Pen(SelectBrush, 1), new Point(point.X, point.Y - point.radius), new Point(point.X, point.Y - point.radius - 5));
                    dc.DrawLine(new Pen(SelectBrush, 1), new Point(point.X, point.Y + point.radius), new Point(point.X, point.Y + point.radius + 5));

                    formattedText = new FormattedText("P" + point.Index + ":" + point.Temp.ToString("F1") + "°C",
                        System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight,
                        new Typeface("Verdana"),
                        10,
                        SelectBrush);
                    dc.DrawText(formattedText, new Point(point.X, point.Y + 6));
                }
                else
                {
                    formattedText = new FormattedText("P" + point.Index + ":" + point.Temp.ToString("F1") + "°C",
        System.Globalization.CultureInfo.GetCultureInfo("en-us"),
        FlowDirection.LeftToRight,
        new Typeface("Verdana"),
        10,
        objBrush);
                    dc.DrawText(formattedText, new Point(point.X, point.Y + 6));
                    dc.DrawEllipse(null, new Pen(objBrush, 1), new Point(point.X, point.Y), point.radius, point.radius);
                    dc.DrawLine(new Pen(objBrush, 1), new Point(point.X - point.radius, point.Y), new Point(point.X - point.radius - 5, point.Y));
                    dc.DrawLine(new Pen(objBrush, 1), new Point(point.X + point.radius, point.Y), new Point(point.X + point.radius + 5, point.Y));
                    dc.DrawLine(new Pen(objBrush, 1), new Point(point.X, point.Y - point.radius), new Point(point.X, point.Y - point.radius - 5));
                    dc.DrawLine(new Pen(objBrush, 1), new Point(point.X, point.Y + point.radius), new Point(point.X, point.Y + point.radius + 5));
                }
            }

            FormattedText MaxForm;
            FormattedText MinForm;

            // A line shows its "L<index>" label next to its first end. Its maximum and minimum
            // readings are marked by 10-pixel crosses in MaxBrush/MinBrush, with text 6 pixels
            // down and right. These markers are drawn whether or not the line is selected.
            foreach (Lineobj line in Linelist)
            {
                if (SelectObj != null && SelectObj.objType == ObjType.LineType && line.Index == (SelectObj.Index))
                {
                    formattedText = new FormattedText("L" + line.Index, System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                   FlowDirection.LeftToRight,
                   new Typeface("Verdana"),
                   10,
                   SelectBrush);
                    dc.DrawText(formattedText, new Point(line.X1 + 6, line.Y1 + 6));

                    // When selected, 8-pixel circles mark both ends, which are the drag handles
                    // for Point1 and Point2.
                    dc.DrawEllipse(null, new Pen(SelectBrush, 1), new Point(line.X1, line.Y1), 8, 8);
                    dc.DrawEllipse(null, new Pen(SelectBrush, 1), new Point(line.X2, line.Y2), 8, 8);
                    dc.DrawLine(new Pen(SelectBrush, 1), new Point(line.X1, line.Y1), new Point(line.X2, line.Y2));


                    MaxForm = new FormattedText(line.MaxTemp.ToString("F1") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight, new Typeface("Verdana"), 10, MaxBrush);
                    dc.DrawText(MaxForm, new Point(line.MaxTempX + 6, line.MaxTempY + 6));

                    MinForm = new FormattedText(line.MinTemp.ToString("F1") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                   FlowDirection.LeftToRight, new Typeface("Verdana"), 10, MinBrush);
                    dc.DrawText(MinForm, new Point(line.MinTempX + 6, line.MinTempY + 6));

                    dc.DrawLine(new Pen(MaxBrush, 1), new Point(line.MaxTempX - 5, line.MaxTempY), new Point(line.MaxTempX + 5, line.MaxTempY));
                    dc.DrawLine(new Pen(MaxBrush, 1), new Point(line.MaxTempX, line.MaxTempY - 5), new Point(line.MaxTempX, line.MaxTempY + 5));
                    dc.DrawLine(new Pen(MinBrush, 1), new Point(line.MinTempX - 5, line.MinTempY), new Point(line.MinTempX + 5, line.MinTempY));
                    dc.DrawLine(new Pen(MinBrush, 1), new Point(line.MinTempX, line.MinTempY - 5), new Point(line.MinTempX, line.MinTempY + 5));
                }
                else
                {
                    formattedText = new FormattedText("L" + line.Index, System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    10,
                    objBrush);
                    dc.DrawText(formattedText, new Point(line.X1 + 6, line.Y1 + 6));

                    dc.DrawLine(new Pen(objBrush, 1), new Point(line.X1, line.Y1), new Point(line.X2, line.Y2));

                    MaxForm = new FormattedText(line.MaxTemp.ToString("F1") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight, new Typeface("Verdana"), 10, MaxBrush);
                    dc.DrawText(MaxForm, new Point(line.MaxTempX + 6, line.MaxTempY + 6));

                    MinForm = new FormattedText(line.MinTemp.ToString("F1") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                   FlowDirection.LeftToRight, new Typeface("Verdana"), 10, MinBrush);
                    dc.DrawText(MinForm, new Point(line.MinTempX + 6, line.MinTempY + 6));

                    dc.DrawLine(new Pen(MaxBrush, 1), new Point(line.MaxTempX - 5, line.MaxTempY), new Point(line.MaxTempX + 5, line.MaxTempY));
                    dc.DrawLine(new Pen(MaxBrush, 1), new Point(line.MaxTempX, line.MaxTempY - 5), new Point(line.MaxTempX, line.MaxTempY + 5));
                    dc.DrawLine(new Pen(MinBrush, 1), new Point(line.MinTempX - 5, line.MinTempY), new Point(line.MinTempX + 5, line.MinTempY));
                    dc.DrawLine(new Pen(MinBrush, 1), new Point(line.MinTempX, line.MinTempY - 5), new Point(line.MinTempX, line.MinTempY + 5));
                }
            }

            // A rectangle is an outline with its "R<index>" label inside the top-left corner, plus
            // the same max/min cross markers as lines.
            foreach (Rectobj rect in Rectlist)
            {
                if (SelectObj != null && SelectObj.objType == ObjType.RectType && rect.Index == SelectObj.Index)
                {
                    formattedText = new FormattedText("R" + rect.Index, System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    10,
                    SelectBrush);
                    dc.DrawText(formattedText, new Point(rect.X + 6, rect.Y + 6));

                    // Selection handles: four squares of rectSize inset at the corners, four
                    // squares centered on the edge midpoints, then the outline. These match the
                    // Point1-4 and PointRec* areas that OnMouseMove resizes.
                    dc.DrawRectangle(null, new Pen(SelectBrush, 1), new Rect(rect.X, rect.Y, rect.rectSize, rect.rectSize));
                    dc.DrawRectangle(null, new Pen(SelectBrush, 1), new Rect(rect.X + rect.Width - rect.rectSize, rect.Y, rect.rectSize, rect.rectSize));
                    dc.DrawRectangle(null, new Pen(SelectBrush, 1), new Rect(rect.X, rect.Y + rect.Height - rect.rectSize, rect.rectSize, rect.rectSize));
                    dc.DrawRectangle(null, new Pen(SelectBrush, 1), new Rect(rect.X + rect.Width - rect.rectSize, rect.Y + rect.Height - rect.rectSize, rect.rectSize, rect.rectSize));
                    dc.DrawRectangle(null, new Pen(SelectBrush, 1), new Rect(rect.X + rect.Width / 2 - rect.rectSize / 2, rect.Y - rect.rectSize / 2, rect.rectSize, rect.rectSize));
                    dc.DrawRectangle(null, new Pen(SelectBrush, 1), new Rect(rect.X - rect.rectSize / 2, rect.Y + rect.Height / 2 - rect.rectSize / 2, rect.rectSize, rect.rectSize));
                    dc.DrawRectangle(null, new Pen(SelectBrush, 1), new Rect(rect.X + rect.Width - rect.rectSize / 2, rect.Y + rect.Height / 2 - rect.rectSize / 2, rect.rectSize, rect.rectSize));
                    dc.DrawRectangle(null, new Pen(SelectBrush, 1), new Rect(rect.X + rect.Width / 2 - rect.rectSize / 2, rect.Y + rect.Height - rect.rectSize / 2, rect.rectSize, rect.rectSize));
                    dc.DrawRectangle(null, new Pen(SelectBrush, 1), new Rect(rect.X, rect.Y, rect.Width, rect.Height));


                    MaxForm = new FormattedText(rect.MaxTemp.ToString("F1") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight, new Typeface("Verdana"), 10, MaxBrush);
                    dc.DrawText(MaxForm, new Point(rect.MaxTempX + 6, rect.MaxTempY + 6));

                    MinForm = new FormattedText(rect.MinTemp.ToString("F1") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                   FlowDirection.LeftToRight, new Typeface("Verdana"), 10, MinBrush);
                    dc.DrawText(MinForm, new Point(rect.MinTempX + 6, rect.MinTempY + 6));

                    dc.DrawLine(new Pen(MaxBrush, 1), new Point(rect.MaxTempX - 5, rect.MaxTempY), new Point(rect.MaxTempX + 5, rect.MaxTempY));
                    dc.DrawLine(new Pen(MaxBrush, 1), new Point(rect.MaxTempX, rect.MaxTempY - 5), new Point(rect.MaxTempX, rect.MaxTempY + 5));
                    dc.DrawLine(new Pen(MinBrush, 1), new Point(rect.MinTempX - 5, rect.MinTempY), new Point(rect.MinTempX + 5, rect.MinTempY));
                    dc.DrawLine(new Pen(MinBrush, 1), new Point(rect.MinTempX, rect.MinTempY - 5), new Point(rect.MinTempX, rect.MinTempY + 5));
                }
                else
                {
                    formattedText = new FormattedText("R" + rect.Index, System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    10,
                    objBrush);
                    dc.DrawText(formattedText, new Point(rect.X + 6, rect.Y + 6));
                    dc.DrawRectangle(null, new Pen(objBrush, 1), new Rect(rect.X, rect.Y, rect.Width, rect.Height));


                    MaxForm = new FormattedText(rect.MaxTemp.ToString("F1") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight, new Typeface("Verdana"), 10, MaxBrush);
                    dc.DrawText(MaxForm, new Point(rect.MaxTempX + 6, rect.MaxTempY + 6));

                    MinForm = new FormattedText(rect.MinTemp.ToString("F1") + "°C", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                   FlowDirection.LeftToRight, new Typeface("Verdana"), 10, MinBrush);
                    dc.DrawText(MinForm, new Point(rect.MinTempX + 6, rect.MinTempY + 6));

                    dc.DrawLine(new Pen(MaxBrush, 1), new Point(rect.MaxTempX - 5, rect.MaxTempY), new Point(rect.MaxTempX + 5, rect.MaxTempY));
                    dc.DrawLine(new Pen(MaxBrush, 1), new Point(rect.MaxTempX, rect.MaxTempY - 5), new Point(rect.MaxTempX, rect.MaxTempY + 5));
                    dc.DrawLine(new Pen(MinBrush, 1), new Point(rect.MinTempX - 5, rect.MinTempY), new Point(rect.MinTempX + 5, rect.MinTempY));
                    dc.DrawLine(new Pen(MinBrush, 1), new Point(rect.MinTempX, rect.MinTempY - 5), new Point(rect.MinTempX, rect.MinTempY + 5));
                }
            }
            // Debug trace of how often the canvas repaints.
            System.Diagnostics.Debug.WriteLine("OnRendCount:" + count++);
        }

        /// <summary>
        /// Three modes. While drawing a rectangle, it stretches the new rectangle. With the left
        /// button held on a selected shape, it moves or resizes it. With the button up, it picks
        /// the cursor for what is under the pointer. A move is ignored whenever the resulting
        /// position would leave the image frame. The canvas is repainted at the end of every call.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point point = e.GetPosition(this);
            Rectobj rect;
            Pointobj pointobj;
            Lineobj line;

            // Moves outside the image frame are ignored while drawing.
            if (IsDrawing && IsInImageFrame(point))
            {
                // Only the rectangle tool uses IsDrawing. Point and line tools finish on the press
                // itself.
                switch (drawType)
                {
                    case DrawType.DrawRect:
                        rect = SelectObj as Rectobj;
                        // Min/Abs normalise the rectangle so it can be dragged in any direction.
                        // For example, a press at (100,100) with the pointer at (60,140) gives
                        // X=60, Y=100, Width=40, Height=40.
                        rect.X = Math.Min(MouseDownX, point.X);
                        rect.Y = Math.Min(MouseDownY, point.Y);
                        rect.Width = Math.Abs(MouseDownX - point.X);
                        rect.Height = Math.Abs(MouseDownY - point.Y);
                        break;
                }
                this.InvalidateVisual();
            }

            else
            {
                // Dragging reaches here whenever IsDrawing is false or the pointer is outside the
                // frame. Positions come from the press snapshot plus the offset.
                if (SelectObj != null &&
                    e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    switch (SelectObj.objType)
                    {
                        case ObjType.PointType:
                            pointobj = SelectObj as Pointobj;
                            // A point moves freely, but only to positions whose center stays
                            // inside the frame.
                            OffsetX = point.X - MouseDownX;
                            OffsetY = point.Y - MouseDownY;
                            if (IsInImageFrame(new Point(OrginLocationX1 + OffsetX, OrginLocationY1 + OffsetY)))
                            {
                                pointobj.X = OrginLocationX1 + OffsetX;
                                pointobj.Y = OrginLocationY1 + OffsetY;
                            }
                            break;
                        case ObjType.LineType:
                            line = SelectObj as Lineobj;
                            OffsetX = point.X - MouseDownX;
                            OffsetY = point.Y - MouseDownY;

                            System.Diagnostics.Debug.WriteLine("OffsetX:" + OffsetX.ToString("F1") + ",OffsetY:" + OffsetY.ToString("F1"));

                            // Dragging one end of a line snaps it to an axis by comparing
                            // horizontal to vertical drag. The other end and the body are handled
                            // by the blocks below, depending on areaType.
                            if (line.areaType == AreaType.Point1)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX1 + OffsetX, OrginLocationY1 + OffsetY)))
                                {
                                    // The ratio is |OffsetX/(OffsetY+1)|. For example, a drag of
                                    // (40,4) gives 40/5 = 8, which is above 3, so the end follows
                                    // X and Y1 is pinned to Y2, making the line horizontal. A drag
                                    // of (2,19) gives 0.1, which is below 0.3, so X1 is pinned to
                                    // X2 and the line becomes vertical.
                                    if (Math.Abs(OffsetX / (OffsetY + 1)) > 3)
                                    {
                                        line.X1 = OrginLocationX1 + OffsetX;
                                        line.Y1 = line.Y2;
                                    }
                                    else if (Math.Abs(OffsetX / (OffsetY + 1)) < 0.3)
                                    {
                                        line.X1 = line.X2;
                                        line.Y1 = OrginLocationY1 + OffsetY;
                                    }
                                    else
                                    {
                                        // For ratios between 0.3 and 3 the line keeps its current
                                        // orientation. If the ends already share X within 1 pixel,
                                        // only Y moves; otherwise only X moves.
                                        if (Math.Abs(line.X1 - line.X2) < 1)
                                        {
                                            line.Y1 = OrginLocationY1 + OffsetY;
                                        }
                                        else
                                        {
                                            line.X1 = OrginLocationX1 + OffsetX;
                                        }
                                    }
                                }

                            }
                            // Mirrors the Point1 logic for the second end, pinning against the
                            // first end instead.
                            if (line.areaType == AreaType.Point2)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX2 + OffsetX, OrginLocationY2 + OffsetY)))
                                {
                                    if (Math.Abs(OffsetX / (OffsetY + 1)) > 3)
                                    {
                                        line.X2 = OrginLocationX2 + OffsetX;
                                        line.Y2 = line.Y1;
                                    }
                                    else if (Math.Abs(OffsetX / (OffsetY + 1)) < 0.3)
                                    {
                                        line.X2 = line.X1;
                                        line.Y2 = OrginLocationY2 + OffsetY;
                                    }
                                    else
                                    {
                                        if (Math.Abs(line.X1 - line.X2) < 1)
                                        {
                                            line.Y2 = OrginLocationY2 + OffsetY;
                                        }
                                        else
                                        {
                                            line.X2 = OrginLocationX2 + OffsetX;
                                        }
                                    }
                                }

                            }
                            // Moving a whole line is allowed only if both translated ends stay
                            // inside the frame, so the line keeps its length and angle.
                            if (line.areaType == AreaType.Move)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX1 + OffsetX, OrginLocationY1 + OffsetY)) &&
                                    IsInImageFrame(new Point(OrginLocationX2 + OffsetX, OrginLocationY2 + OffsetY)))
                                {
                                    line.X1 = OrginLocationX1 + OffsetX;
                                    line.Y1 = OrginLocationY1 + OffsetY;
                                    line.X2 = OrginLocationX2 + OffsetX;
                                    line.Y2 = OrginLocationY2 + OffsetY;
                                }
                            }
                            break;
                        // Each handle moves only the edges it touches. Each test also requires a
                        // positive resulting width and height, so a rectangle can never be flipped
                        // or collapsed by dragging.
                        case ObjType.RectType:
                            rect = SelectObj as Rectobj;
                            OffsetX = point.X - MouseDownX;
                            OffsetY = point.Y - MouseDownY;
                            if (rect.areaType == AreaType.Point1)
                            {
                                // Top-left handle. For example, with an original rectangle from
                                // (100,50) to (200,150), a drag of (30,20) gives X=130, Y=70,
                                // Width=70, Height=80. A drag of (120,0) would make the width -20,
                                // so that move is ignored.
                                if (IsInImageFrame(new Point(OrginLocationX1 + OffsetX, OrginLocationY1 + OffsetY)) &&
                                   ((OrginLocationX2 - OrginLocationX1 - OffsetX) > 0) &&
                                   (OrginLocationY2 - OrginLocationY1 - OffsetY) > 0)
                                {
                                    rect.X = OrginLocationX1 + OffsetX;
                                    rect.Y = OrginLocationY1 + OffsetY;
                                    rect.Width = OrginLocationX2 - OrginLocationX1 - OffsetX;
                                    rect.Height = OrginLocationY2 - OrginLocationY1 - OffsetY;
                                }
                            }
                            // Top-right handle: the top edge and right edge move, and X stays put.
                            if (rect.areaType == AreaType.Point2)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX2 + OffsetX, OrginLocationY1 + OffsetY)) &&
                                    ((OrginLocationX2 - OrginLocationX1 + OffsetX) > 0) &&
                                    (OrginLocationY2 - OrginLocationY1 - OffsetY) > 0)
                                {
                                    rect.Y = OrginLocationY1 + OffsetY;
                                    rect.Width = OrginLocationX2 - OrginLocationX1 + OffsetX;
                                    rect.Height = OrginLocationY2 - OrginLocationY1 - OffsetY;
                                }
                            }
                            // Bottom-left handle: the left edge and bottom edge move, and Y stays
                            // put.
                            if (rect.areaType == AreaType.Point3)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX1 + OffsetX, OrginLocationY2 + OffsetY)) &&
                                    ((OrginLocationX2 - OrginLocationX1 - OffsetX) > 0) &&
                                    (OrginLocationY2 - OrginLocationY1 + OffsetY) > 0)
                                {
                                    rect.X = OrginLocationX1 + OffsetX;
                                    rect.Width = OrginLocationX2 - OrginLocationX1 - OffsetX;
                                    rect.Height = OrginLocationY2 - OrginLocationY1 + OffsetY;
                                }
                            }
                            // Bottom-right handle: only the width and height change.
                            if (rect.areaType == AreaType.Point4)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX2 + OffsetX, OrginLocationY2 + OffsetY)) &&
                                    ((OrginLocationX2 - OrginLocationX1 + OffsetX) > 0) &&
                                    (OrginLocationY2 - OrginLocationY1 + OffsetY) > 0)
                                {
                                    rect.Width = OrginLocationX2 - OrginLocationX1 + OffsetX;
                                    rect.Height = OrginLocationY2 - OrginLocationY1 + OffsetY;
                                }
                            }
                            // Edge handles change one dimension each. Top and left move the edge
                            // and shrink the size to match, while right and bottom only change the
                            // size. The frame test uses just the moved coordinate.
                            if (rect.areaType == AreaType.PointRecTop)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX1, OrginLocationY1 + OffsetY)) &&
                                    ((OrginLocationY2 - OrginLocationY1 - OffsetY) > 0))
                                {
                                    rect.Y = OrginLocationY1 + OffsetY;
                                    rect.Height = OrginLocationY2 - OrginLocationY1 - OffsetY;
                                }
                            }
                            if (rect.areaType == AreaType.PointRecLeft)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX1 + OffsetX, OrginLocationY1)) &&
                                    ((OrginLocationX2 - OrginLocationX1 - OffsetX) > 0))
                                {
                                    rect.X = OrginLocationX1 + OffsetX;
                                    rect.Width = OrginLocationX2 - OrginLocationX1 - OffsetX;
                                }
                            }
                            if (rect.areaType == AreaType.PointRecRight)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX2 + OffsetX, OrginLocationY2)) &&
                                    ((OrginLocationX2 - OrginLocationX1 + OffsetX) > 0))
                                {
                                    rect.Width = OrginLocationX2 - OrginLocationX1 + OffsetX;
                                }
                            }
                            if (rect.areaType == AreaType.PointRecBottom)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX2, OrginLocationY2 + OffsetY)) &&
                                    ((OrginLocationY2 - OrginLocationY1 + OffsetY) > 0))
                                {
                                    rect.Height = OrginLocationY2 - OrginLocationY1 + OffsetY;
                                }
                            }
                            // Moving requires both the translated top-left and bottom-right
                            // corners to stay inside the frame. Width and height are left
                            // untouched.
                            if (rect.areaType == AreaType.Move)
                            {
                                if (IsInImageFrame(new Point(OrginLocationX1 + OffsetX, OrginLocationY1 + OffsetY)) &&
                                    IsInImageFrame(new Point(OrginLocationX2 + OffsetX, OrginLocationY2 + OffsetY)))
                                {
                                    rect.X = OrginLocationX1 + OffsetX;
                                    rect.Y = OrginLocationY1 + OffsetY;
                                }
                            }

                            break;
                    }
                }

                // Hover pass. Rectangles are checked, then lines, then points, each stopping at
                // its first hit. A later list overrides an earlier one, so a point under the
                // pointer wins over a line, and a line wins over a rectangle.
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Released)
                {
                    cursorType = CursorType.Cross;
                    foreach (Rectobj recttemp in Rectlist)
                    {

                        if (recttemp.IsContainPoint(point))
                        {

                            // Resize cursors appear only over handles of the currently selected
                            // rectangle. Over an unselected rectangle's handle area the cursor
                            // stays Cross.
                            switch (recttemp.areaType)
                            {
                                case AreaType.Point1:
                                case AreaType.Point4:

                                    if (SelectObj != null && SelectObj.objType == ObjType.RectType && SelectObj.Index == recttemp.Index)
                                    {

                                        cursorType = CursorType.SizeNWSE;
                                    }
                                    break;

                                case AreaType.Point2:
                                case AreaType.Point3:
                                    if (SelectObj != null && SelectObj.objType == ObjType.RectType && SelectObj.Index == recttemp.Index)
                                    {

                                        cursorType = CursorType.SizeNESW;
                                    }
                                    break;
                                case AreaType.PointRecTop:
                                case AreaType.PointRecBottom:
                                    if (SelectObj != null && SelectObj.objType == ObjType.RectType && SelectObj.Index == recttemp.Index)
                                    {
                                        cursorType = CursorType.SizeNS;
                                    }
                                    break;
                                case AreaType.PointRecLeft:
                                case AreaType.PointRecRight:
                                    if (SelectObj != null && SelectObj.objType == ObjType.RectType && SelectObj.Index == recttemp.Index)
                                    {
                                        cursorType = CursorType.SizeWE;
                                    }
                                    break;
                                // The body of any rectangle shows the move cursor, whether or not
                                // it is selected.
                                case AreaType.Move:
                                    cursorType = CursorType.SizeAll;
                                    break;
                            }
                            break;
                        }
                    }
                    // Line ends show an arrow only when that line is selected. The body of any
                    // line shows the move cursor.
                    foreach (Lineobj linetemp in Linelist)
                    {
                        if (linetemp.IsContainPoint(point))
                        {
                            switch (linetemp.areaType)
                            {
                                case AreaType.Point1:
                                case AreaType.Point2:
                                    if (SelectObj != null && SelectObj.objType == ObjType.LineType && SelectObj.Index == linetemp.Index)
                                    {
                                        cursorType = CursorType.Arrow;
                                    }
                                    break;
                                case AreaType.Move:
                                    cursorType = CursorType.SizeAll;
                                    break;
                            }
                            break;
                        }
                    }
                    // Any point under the pointer shows the move cursor.
                    foreach (Pointobj point1temp in Pointlist)
                        if (point1temp.IsContainPoint(point))
                        {
                            cursorType = CursorType.SizeAll;
                            break;
                        }

                    // Maps the chosen CursorType to the matching system cursor.
                    switch(cursorType)
                    {
                        case CursorType.Arrow:
                            this.Cursor = System.Windows.Input.Cursors.Arrow;
                            break;
                         case CursorType.Cross:
                            this.Cursor = System.Windows.Input.Cursors.Cross;
                            break;
                        case CursorType.SizeAll:
                            this.Cursor = System.Windows.Input.Cursors.SizeAll;
                            break;
                        case CursorType.SizeNESW:
                            this.Cursor = System.Windows.Input.Cursors.SizeNESW;
                            break;
                        case CursorType.SizeNS:
                            this.Cursor = System.Windows.Input.Cursors.SizeNS;
                            break;
                        case CursorType.SizeNWSE:
                            this.Cursor = System.Windows.Input.Cursors.SizeNWSE;
                            break;
                        case CursorType.SizeWE:
                            this.Cursor = System.Windows.Input.Cursors.SizeWE;
                            break;
                    }
                        

                }
            }
            // The canvas is repainted on every mouse move, including plain hovering.
            this.InvalidateVisual();

            System.Diagnostics.Debug.WriteLine("OnMouseMove");
        }

        /// <summary>
        /// Records the press position, then lets an armed tool create a shape at it. Unless a
        /// rectangle is now being drawn, it selects the first shape under the pointer and snapshots
        /// that shape's geometry for the drag that follows.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Focus is requested so the Delete handling in objCanvas_KeyDown can receive key
            // presses.
            this.Focus();


            Point point = e.GetPosition(this);
            MouseDownX = point.X;
            MouseDownY = point.Y;
           
            // Creation needs a free number from GetIndex and a press inside the frame. If the pool
            // is empty, no shape is added.
            switch (drawType)
            {
                case DrawType.None:
                    break;
                case DrawType.DrawPoint:
                    // The new point becomes the selection at once, so it is highlighted.
                    int? index = GetIndex(ObjType.PointType);
                    if (index != null && IsInImageFrame(point))
                    {
                        Pointobj pointobj = new Pointobj((int)index, point.X, point.Y);
                        SelectObj = pointobj;
                        Pointlist.Add(pointobj);
                    }
                    // The point tool is one-shot: it disarms even when no point was created.
                    drawType = DrawType.None;
                    break;
                case DrawType.DrawLine:
                    index = GetIndex(ObjType.LineType);
                    if (index != null && IsInImageFrame(point))
                    {
                        // A line starts with zero length, both ends at the press, and is marked as
                        // the Point2 end.
                        Lineobj line = new Lineobj((int)index, point.X, point.Y, point.X, point.Y);
                        line.areaType = AreaType.Point2;
                        SelectObj = line;
                        Linelist.Add(line);
                    }
                    drawType = DrawType.None;
                    break;
                case DrawType.DrawRect:
                    index = GetIndex(ObjType.RectType);
                    if (index != null && IsInImageFrame(point))
                    {
                        // The rectangle starts at 1x1 and IsDrawing is set, so later moves stretch
                        // it and the hit-test below is skipped. It stays in that mode until
                        // release.
                        Rectobj rect = new Rectobj((int)index, point.X, point.Y, 1, 1);
                        rect.areaType = AreaType.None;
                        SelectObj = rect;
                        Rectlist.Add(rect);
                        IsDrawing = true;
                    }
                    break;
                    
            }

            // The first hit wins and the method returns. That shape becomes the selection, and its
            // current geometry is snapshotted into OrginLocation*.
            if (!IsDrawing)
            {
                foreach (Pointobj pointobj in Pointlist)
                {

                    if (pointobj.IsContainPoint(point))
                    {
                        SelectObj = pointobj;
                        OrginLocationX1 = pointobj.X;
                        OrginLocationY1 = pointobj.Y;

                        return;
                    }
                }

                foreach (Lineobj line in Linelist)
                {
                    if (line.IsContainPoint(point))
                    {
                        SelectObj = line;

                        OrginLocationX1 = line.X1;
                        OrginLocationY1 = line.Y1;
                        OrginLocationX2 = line.X2;
                        OrginLocationY2 = line.Y2;

                        return;
                    }

                }
                // For rectangles, the snapshot stores the right and bottom edges, not the width
                // and height.
                foreach (Rectobj rectobj in Rectlist)
                {

                    if (rectobj.IsContainPoint(point))
                    {
                        SelectObj = rectobj;
                        OrginLocationX1 = rectobj.X;
                        OrginLocationY1 = rectobj.Y;
                        OrginLocationX2 = rectobj.X + rectobj.Width;
                        OrginLocationY2 = rectobj.Y + rectobj.Height;
                        return;
                    }

                }
                // A press on no shape clears the selection, so a drag moves nothing.
                SelectObj = null;
            }
        }

        /// <summary>
        /// Release ends any rectangle drawing and disarms every tool.
        /// </summary>
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            drawType = DrawType.None;
            IsDrawing = false;
        }

        /// <summary>
        /// Maps a frame coordinate (0..640, 0..480) into the control, scaling uniformly and
        /// centering along the spare axis. For example, at 800x480 the control is wider than 4:3: Y
        /// is scaled by 480/480, the image width is 480*4/3 = 640, and X gets a left margin of
        /// (800-640)/2 = 80. So (640,480) maps to (720,480).
        /// </summary>
        public Point ChangeXY(double pointX, double pointY)
        {
            Point point = default(Point);

            //计算原始图像比例值
            orginRatio = orginWidth / orginHeight;
            //计算实时图像比例值
            actuaRatio = actuaWidth / actuaHeight;
            // If the control is relatively wider than the frame, height fits and the horizontal
            // margin is split evenly. Otherwise width fits, and the vertical margin is split
            // instead.
            if (orginRatio <= actuaRatio)
            {
                point.Y = pointY * actuaHeight / orginHeight;

                double actuaWidth1 = actuaHeight * orginRatio;

                point.X = pointX * actuaWidth1 / orginWidth + (actuaWidth - actuaWidth1) / 2;
            }
            else
            {
                point.X = pointX * actuaWidth / orginWidth;

                double actuaHeight1 = actuaWidth / orginRatio;

                point.Y = pointY * actuaHeight1 / orginHeight + (actuaHeight - actuaHeight1) / 2;
            }

            return point;
        }

        /// <summary>
        /// Inverse of ChangeXY for the size currently held in actuaWidth/actuaHeight. It subtracts
        /// the centering margin, then undoes the scale. For example, at 800x480 the point (720,480)
        /// gives Y = 480 and X = (720-80)*640/640 = 640. Points in the margins map outside 0..640
        /// or 0..480.
        /// </summary>
        public Point ReverseXY(double pointX, double pointY)
        {
            Point point = default(Point);

            //计算原始图像比例值
            orginRatio = orginWidth / orginHeight;
            //计算实时图像比例值
            actuaRatio = actuaWidth / actuaHeight;
            if (orginRatio <= actuaRatio)
            {
                point.Y = pointY * orginHeight / actuaHeight;

                double actuaWidth1 = actuaHeight * orginRatio;

                point.X = (pointX - (actuaWidth - actuaWidth1) / 2) * orginWidth / actuaWidth1;
            }
            else
            {
                point.X = pointX * orginWidth / actuaWidth;

                double actuaHeight1 = actuaWidth / orginRatio;

                point.Y = (pointY - (actuaHeight - actuaHeight1) / 2) * orginHeight / actuaHeight1;
            }

            return point;
        }

        /// <summary>
        /// Hands out the smallest free number for the shape type and removes it from the pool,
        /// returning null once the pool is empty. Sorting first is what makes deleted numbers get
        /// reused lowest-first.
        /// </summary>
        public int? GetIndex(ObjType Type)
        {
            int? result = null;
            switch (Type)
            {
                case ObjType.PointType:
                    if (PointIndex.Count != 0)
                    {
                        PointIndex.Sort();
                        result = PointIndex[0];
                        PointIndex.Remove((int)result);
                    }

                    break;
                case ObjType.LineType:
                    if (LineIndex.Count != 0)
                    {
                        LineIndex.Sort();
                        result = LineIndex[0];
                        LineIndex.Remove((int)result);
                    }

                    break;
                case ObjType.RectType:
                    if (RectIndex.Count != 0)
                    {
                        RectIndex.Sort();
                        result = RectIndex[0];
                        RectIndex.Remove((int)result);
                    }

                    break;
                
            }
            return result;
        }

        /// <summary>
        /// The Rect constructor normalises the two corners. Contains includes the edges, so a point
        /// exactly on the frame border counts as inside.
        /// </summary>
        public bool IsInImageFrame(Point point)
        {
            Rect rect = new Rect(ValidRectPoint1, ValidRectPoint2);
           
            return rect.Contains(point);

        }

        /// <summary>
        /// Restores full index pools along with the empty lists, so numbering starts from 0 again.
        /// The selection is cleared with them.
        /// </summary>
        public void ClearAllObj()
        {
            SelectObj = null;
            Pointlist.Clear();
            Linelist.Clear();
            Rectlist.Clear();
            // The pools are replaced by new lists rather than cleared, which restores every
            // number.
            PointIndex = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            LineIndex = new List<int>() { 0, 1, 2, 3 };
            RectIndex = new List<int>() { 0, 1, 2, 3 };
        }

        /// <summary>
        /// Builds the export buffer. It starts with a 4-byte int, written in the machine's byte
        /// order, that holds the BaseInfo size. Then come BaseInfo, one UserData header for each
        /// non-empty list (points, lines, rectangles in that order), and finally all uPoint, uLine
        /// and uRect records. The header pointers are byte offsets into this buffer.
        /// </summary>
        public byte[] UserData()
        {
            byte[] DataBuffer;
            int pTaskAddr;

            // Marshalled sizes of each record type; they size both the offsets and the byte
            // copies.
            int szPtObj = System.Runtime.InteropServices.Marshal.SizeOf(typeof(uPoint));
            int szUserData = System.Runtime.InteropServices.Marshal.SizeOf(typeof(UserData));
            int szLine = System.Runtime.InteropServices.Marshal.SizeOf(typeof(uLine));
            int szRect = System.Runtime.InteropServices.Marshal.SizeOf(typeof(uRect));

            int udataIndex = System.Runtime.InteropServices.Marshal.SizeOf(typeof(BaseInfo));
            List<byte> dataByte = new List<byte>();

            pTaskAddr = udataIndex;
            dataByte.AddRange(BitConverter.GetBytes(pTaskAddr));

            BaseInfo baseInfo = default(BaseInfo);
            // 有效数据的个数
            baseInfo.point = udataIndex;
            // Count is the number of non-empty shape lists (0 to 3), which is also the number of
            // headers written after BaseInfo.
            baseInfo.Count = 0;
            if (Pointlist.Count != 0)
                baseInfo.Count++;
            if (Linelist.Count != 0)
                baseInfo.Count++;
            if (Rectlist.Count != 0)
                baseInfo.Count++;
            baseInfo.versionCode = 1;

            DataBuffer = StructToBytes(baseInfo, udataIndex);
            dataByte.AddRange(DataBuffer);


            if (Pointlist.Count != 0)
            {
                // Point records start right after the 4-byte int, BaseInfo and all headers. For
                // example, with points and rectangles but no lines, Count is 2 and this pointer is
                // udataIndex + 4 + 2*szUserData. The rectangle pointer then adds 2... no: it adds
                // Pointlist.Count*szPtObj, since the line term is zero.
                UserData pstTaskHead = new UserData()
                {
                    pointer = udataIndex + 4 + baseInfo.Count * szUserData,
                    Type = 0,
                    Count = Convert.ToByte(Pointlist.Count),
                    Size = szPtObj
                };
                DataBuffer = StructToBytes(pstTaskHead, szUserData);
                dataByte.AddRange(DataBuffer);
            }

            if (Linelist.Count != 0)
            {
                // Line records follow all point records, so the offset skips the point block.
                UserData pstTaskHead = new UserData()
                {
                    pointer = udataIndex + 4 + baseInfo.Count * szUserData + Pointlist.Count * szPtObj,
                    Type = 1,
                    Count = Convert.ToByte(Linelist.Count),
                    Size = szLine
                };
                DataBuffer = StructToBytes(pstTaskHead, szUserData);
                dataByte.AddRange(DataBuffer);
            }

            if (Rectlist.Count != 0)
            {
                // Rectangle records follow the point and line blocks. Type 0, 1 and 2 identify
                // points, lines and rectangles respectively.
                UserData pstTaskHead = new UserData()
                {
                    pointer = udataIndex + 4 + baseInfo.Count * szUserData + Pointlist.Count * szPtObj +
                        Linelist.Count * szLine,
                    Type = 2,
                    Count = Convert.ToByte(Rectlist.Count),
                    Size = szRect,
                };
                DataBuffer = StructToBytes(pstTaskHead, szUserData);
                dataByte.AddRange(DataBuffer);
            }


            uPoint uPointtemp;
            Point pointtemp1;

            // Records are written in list order, each carrying its display number as id.
            foreach (Pointobj point in Pointlist)
            {
                uPointtemp = default(uPoint);

                uPointtemp.id = (short)point.Index;
                uPointtemp.showPoint = 1;

                // Control coordinates go back to the 640x480 frame through ReverseXY, which uses
                // the current size fields. The constant shift and divisor shown are then applied
                // before the result is stored as float.
                pointtemp1 = ReverseXY(point.X, point.Y);
                uPointtemp.pointX = (float)pointtemp1.X / 8;
                uPointtemp.pointY = (float)(pointtemp1.Y + 80) / 8;

                uPointtemp.Temp = (float)point.Temp;

                uPointtemp.Eess = 95;
                uPointtemp.Dist = 5;



                DataBuffer = StructToBytes(uPointtemp, szPtObj);
                dataByte.AddRange(DataBuffer);
            }

            uLine lineTemp;
            Point pTemp1;
            Point pTemp2;

            foreach (Lineobj line in Linelist)
            {
                lineTemp = default(uLine);

                lineTemp.id = (short)line.Index;

                // Both ends of each line are converted the same way as points.
                pTemp1 = ReverseXY(line.X1, line.Y1);
                pTemp2 = ReverseXY(line.X2, line.Y2);

                lineTemp.startPointX = (float)pTemp1.X / 8;
                lineTemp.startPointY = (float)(pTemp1.Y + 80) / 8;
                lineTemp.endPointX = (float)pTemp2.X / 8;
                lineTemp.endPointY = (float)(pTemp2.Y + 80) / 8;

                lineTemp.showMax = 1;
                lineTemp.showMin = 1;
                lineTemp.showMark = 1;

                lineTemp.Eess = 95;
                lineTemp.Dist = 5;

                DataBuffer = StructToBytes(lineTemp, szLine);
                dataByte.AddRange(DataBuffer);
            }

            uRect rectTemp;
            foreach (Rectobj rect in Rectlist)
            {
                rectTemp = default(uRect);
                rectTemp.id = (short)rect.Index;

                // A rectangle is exported as its top-left and bottom-right corners, each converted
                // like a point.
                pTemp1 = ReverseXY(rect.X, rect.Y);
                pTemp2 = ReverseXY(rect.X + rect.Width, rect.Y + rect.Height);
                rectTemp.left = (float)pTemp1.X / 8;
                rectTemp.top = (float)(pTemp1.Y + 80) / 8;
                rectTemp.right = (float)pTemp2.X / 8;
                rectTemp.bottom = (float)(pTemp2.Y + 80) / 8;

                rectTemp.Eess = 95;
                rectTemp.Dist = 5;
                rectTemp.showMax = 1;
                rectTemp.showMin = 1;
                rectTemp.showMark = 1;
                rectTemp.showAvg = 1;

                DataBuffer = StructToBytes(rectTemp, szRect);
                dataByte.AddRange(DataBuffer);
            }

            // The buffer's length is the int, plus BaseInfo, plus the headers, plus the records.
            return dataByte.ToArray();
        }

        /// <summary>
        /// 结构体转换成byte[]
        /// </summary>
        /// <param name="structObj">要转换的结构体</param>
        /// <param name="size">缓存长度</param>
        /// <returns></returns>
        public static byte[] StructToBytes(object structObj, int size)
        {
            // Copies a struct's marshalled layout into a new byte array through a temporary
            // unmanaged buffer, which is freed before returning. Callers pass Marshal.SizeOf of
            // the same struct type as size. StructureToPtr is called with fDeleteOld false because
            // the freshly allocated memory has no earlier contents to release.
            byte[] bytes = new byte[size];
            IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            //将结构体拷到分配好的内存空间  
            System.Runtime.InteropServices.Marshal.StructureToPtr(structObj, structPtr, false);
            //从内存空间拷到byte数组  
            System.Runtime.InteropServices.Marshal.Copy(structPtr, bytes, 0, size);
            //释放内存空间  
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structPtr);
            //返回byte数组  
            return bytes;
        }
    }
}
