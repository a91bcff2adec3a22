/*
 * Code-behind for a WPF report page with txtCom, txtCus and txtData text boxes, comment and
 * measure boxes, and a logo image. Pressing Enter moves focus to the next field. A double click
 * parks focus on a label. The logo is loaded from a chosen JPEG, and Clear empties the text boxes
 * for a new report.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using itext_4._2._0;
namespace TorreVex
{
    /// <summary>
    /// reportpage.xaml 的交互逻辑
    /// </summary>
    public partial class reportPage : Page
    {
        public bool isFirstOpen = true;
   
        public reportPage()
        {
            InitializeComponent();            
        }

        private void txtData1_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            // Focus() succeeds only on a focusable element, so lbl1 is made focusable just long
            // enough to take keyboard focus away from the text box.
            lbl1.Focusable = true;
            lbl1.Focus();
            lbl1.Focusable = false;
        }

        private void txtData1_KeyDown_1(object sender, KeyEventArgs e)
        {
            try 
	        {	        
                // Enter acts like Tab: focus moves to the next element in tab order, starting from
                // whatever currently holds keyboard focus.
                if (e.Key == Key.Return)
                {                                        
                    TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                    UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
                    if (elementWithFocus != null)
                    {
                        elementWithFocus.MoveFocus(request);
                    }
                    // Marking the key handled stops Enter from going on to later handlers. Any
                    // exception in this block is swallowed, so a key press never ends the page.
                    e.Handled = true;
                }
	        }
	        catch (Exception)
	        {
	        }
        }

        private void btnLogo_Click_1(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "*.jpg|*.jpg";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen path becomes an absolute file URI. Cancelling the dialog leaves the
                // current logo as it was.
                ImgLogo.Source = new BitmapImage(new Uri(dialog.FileName));
            }
        }

        public void Clear()
        {
            txtCom1.Text = "";
            txtCom2.Text = "";
            txtCom3.Text = "";
            txtCom4.Text = "";
            txtCom5.Text = "";

            txtCus1.Text = "";
            txtCus2.Text = "";
            txtCus3.Text = "";
            txtCus4.Text = "";
            txtCus5.Text = "";
            txtCus6.Text = "";

            txtData1.Text = "";
            txtData3.Text = "";

            txtComment.Text = "";
            txtMeasure.Text = "";

        }
    }
}
