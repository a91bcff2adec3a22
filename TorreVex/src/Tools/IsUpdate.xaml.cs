using System.Windows;

namespace TorreVex.Tools
{
    /// <summary>
    /// Tells that a newer version is out: its number and what it brings.
    /// </summary>
    public partial class IsUpdate : Window
    {
        public IsUpdate()
        {
            InitializeComponent();
        }
    }
}
