/*
 * Quit confirmation dialog: Yes sets DialogResult true, which closes a window shown with
 * ShowDialog, while No and the close button just close it, so ShowDialog returns false.
 */
using System.Windows;
using System.Windows.Input;

namespace TorreVex
{
    /// <summary>
    /// Quit.xaml 的交互逻辑
    /// </summary>
    public partial class Quit : Window
    {
        public Quit()
        {
            InitializeComponent();
        }

        private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Yes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = true;
        }

        private void No_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
