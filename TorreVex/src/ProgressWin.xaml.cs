/*
 * Progress window with no behaviour beyond loading its XAML.
 */
using System.Windows;

namespace TorreVex
{
    /// <summary>
    /// ProgressWin.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressWin : Window
    {
        public ProgressWin()
        {
            InitializeComponent();
        }
    }
}
