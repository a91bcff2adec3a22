using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using IRImageView;
using IRMeterLibrary;

namespace TorreVex.IRVideo
{
    /// <summary>
    /// Live image dialog: the camera's frames in the IR palette under an objCanvas, with buttons
    /// that arm its draw types. Each frame sets the temperatures the canvas draws; each change of
    /// the shapes sends them to the camera.
    /// </summary>
    public partial class VideoDialog : Window
    {
        private IRCamera.Camera camera = new IRCamera.Camera();
        // Renders the frames and reads their temperatures; it is never shown.
        private IRPictureBoxLibrary frame = new IRPictureBoxLibrary();
        private DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(333) };

        public VideoDialog()
        {
            InitializeComponent();
            timer.Tick += timer_Tick;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (camera.Connect())
                timer.Start();
            else
                txtState.Text = "The camera is not connected.";
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            timer.Stop();
            camera.Disconnect();
            frame.Dispose();
        }

        /// <summary>
        /// Shows the camera's frame and sets the frame's, the points', the lines' and the areas'
        /// temperatures; positions go between the canvas and the frame by ChangeXY and ReverseXY.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            frame.OpenFrame((int)canvas.orginWidth, (int)canvas.orginHeight, camera.GetFrame());
            image.Source = MainWindow.BitmapToImageSource((System.Drawing.Bitmap)frame.IrImage);
            IrImageLibrary lib = frame.IRImageLibrary;

            Point p = ToCanvas(lib.RectMaxPoint);
            canvas.MaxTemp = new sPoint { X = p.X, Y = p.Y, Temp = lib.RectMaxTemp };
            p = ToCanvas(lib.RectMinPoint);
            canvas.MinTemp = new sPoint { X = p.X, Y = p.Y, Temp = lib.RectMinTemp };

            foreach (Pointobj point in canvas.Pointlist)
            {
                p = canvas.ReverseXY(point.X, point.Y);
                point.Temp = lib.GetTemp((int)p.X, (int)p.Y);
            }
            foreach (Lineobj line in canvas.Linelist)
                Measure(new DrawIRObj.IRLineObj(), line.X1, line.Y1, line.X2, line.Y2, out line.MaxTemp,
                    out line.MaxTempX, out line.MaxTempY, out line.MinTemp, out line.MinTempX, out line.MinTempY);
            foreach (Rectobj rect in canvas.Rectlist)
                Measure(new DrawIRObj.IRRectObj(), rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height, out rect.MaxTemp,
                    out rect.MaxTempX, out rect.MaxTempY, out rect.MinTemp, out rect.MinTempX, out rect.MinTempY);
            canvas.InvalidateVisual();
        }

        /// <summary>
        /// Reads an object between two canvas points from the frame; gives back its highest and
        /// lowest temperature, each with its pixel in canvas coordinates.
        /// </summary>
        private void Measure(DrawIRObj.IRBaseObj obj, double x1, double y1, double x2, double y2, out double maxTemp,
            out double maxX, out double maxY, out double minTemp, out double minX, out double minY)
        {
            Point p1 = canvas.ReverseXY(x1, y1);
            Point p2 = canvas.ReverseXY(x2, y2);
            obj.X1 = (int)p1.X;
            obj.Y1 = (int)p1.Y;
            obj.X2 = (int)p2.X;
            obj.Y2 = (int)p2.Y;
            obj.Compute(frame.IRImageLibrary);
            maxTemp = obj.Tempobj.MaxTemp;
            Point p = ToCanvas(obj.MaxPoint);
            maxX = p.X;
            maxY = p.Y;
            minTemp = obj.Tempobj.MinTemp;
            p = ToCanvas(obj.MinPoint);
            minX = p.X;
            minY = p.Y;
        }

        /// <summary>
        /// The centre of a frame pixel on the canvas.
        /// </summary>
        private Point ToCanvas(System.Drawing.Point pixel)
        {
            return canvas.ChangeXY(pixel.X + 0.5, pixel.Y + 0.5);
        }

        /// <summary>
        /// A press and release has drawn, moved, resized or selected a shape: the camera gets the
        /// shapes as they are now.
        /// </summary>
        private void canvas_Changed(object sender, MouseButtonEventArgs e)
        {
            camera.SetUserData(canvas.UserData());
        }

        /// <summary>
        /// Runs after objCanvas's own KeyDown handler, so a shape deleted there is gone.
        /// </summary>
        private void canvas_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
                camera.SetUserData(canvas.UserData());
        }

        private void btnPoint_Click(object sender, RoutedEventArgs e)
        {
            canvas.drawType = DrawType.DrawPoint;
        }

        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            canvas.drawType = DrawType.DrawLine;
        }

        private void btnRect_Click(object sender, RoutedEventArgs e)
        {
            canvas.drawType = DrawType.DrawRect;
        }
    }
}
