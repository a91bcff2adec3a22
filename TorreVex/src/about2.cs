/*
 * Shows a second about window that closes through a click handler and, once loaded, writes the
 * running assembly's version into a label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Reflection;

namespace TorreVex
{
    /// <summary>
    /// about2.xaml 的交互逻辑
    /// </summary>
    public partial class about2 : Window
    {
        public about2()
        {
            InitializeComponent();
        }

        private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            lblLanguage.Content = "V"+Assembly.GetExecutingAssembly().GetName().Version.ToString();
           
        }

     

    }
}
