using System.Windows;

namespace TorreVex.IRVideo
{
    /// <summary>
    /// Live image dialog: an objCanvas over the image, with buttons that arm its draw types.
    /// </summary>
    public partial class VideoDialog : Window
    {
        public VideoDialog()
        {
            InitializeComponent();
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
