/*
 * Shows an about window that closes when a mouse button is pressed over it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TorreVex
{
    /// <summary>
    /// about.xaml 的交互逻辑
    /// </summary>
    public partial class about : Window
    { 
        public about()
        {
            InitializeComponent();
        }

        private void Window_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            // No button check is made, so a right or middle click also dismisses it.
            this.Close();
        }
    }
}
