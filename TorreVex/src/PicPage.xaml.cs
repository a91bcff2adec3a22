/*
 * Page showing an infrared image hosted in wifIR, with a colour-scale bar. Setting ColorType
 * pushes the palette to the hosted IRPictureBoxLibrary and repaints the bar from that library's
 * colour table. The slider sets either the overlay transparency or the display type, and a
 * WinForms context menu on colorView11 saves that view as a JPEG.
 */
using IRColorView;
using IRMeterLibrary;
using IRImageView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TorreVex
{
    /// <summary>
    /// PicPage.xaml 的交互逻辑
    /// </summary>
    public partial class picPage : Page
    {
        public static readonly DependencyProperty ColorTypeProperty = DependencyProperty
             .Register("ColorType", typeof(int), typeof(picPage), new UIPropertyMetadata(0));
        /// <summary>
        /// Re-read from wifIR.Child in ApplyColorType and slider_ValueChanged_1 before each use.
        /// </summary>
        public IRPictureBoxLibrary irPic;
        public picPage()
        {
            this.InitializeComponent();
            // colorView11 takes a WinForms ContextMenu, so the menu is built from WinForms types;
            // its single item "Save" runs saveImg.
            System.Windows.Forms.ContextMenu contextMenu = new System.Windows.Forms.ContextMenu();
            contextMenu.MenuItems.Add("Save");
            contextMenu.MenuItems[0].Click += saveImg;
            colorView11.ContextMenu = contextMenu;
        }
        public int ColorType
        {
            get { return (int)GetValue(ColorTypeProperty); }
            set
            {
                SetValue(ColorTypeProperty, value);
                ApplyColorType();
            }
        }
        public void ApplyColorType()
        {
            // The cast throws if the hosted child is another type; a null child skips the update.
            irPic = (IRPictureBoxLibrary)(wifIR.Child);
            if (irPic != null)
            {
                irPic.ColorType = ColorType;
                SetLabelColor();
            }
        }
        public void SetLabelColor()
        {
            // Reads the colour table in reverse, so col[0] is row 255 and col[255] is row 0. The
            // table needs at least 256 rows, with components from 0 to 255 for Convert.ToByte.
            int[,] color1 = irPic.IRImageLibrary.ColorArray;

            List<System.Windows.Media.Color> col = new List<System.Windows.Media.Color>();
            for (int i = 0; i < color1.GetLength(0); i++)
            {
                col.Add(System.Windows.Media.Color.FromRgb(Convert.ToByte(color1[255 - i, 0]), Convert.ToByte(color1[255 - i, 1]), Convert.ToByte(color1[255 - i, 2])));
            }
            //定义一个GradientStopCollection（表示GradientStop对象的集合）
            GradientStopCollection c = new GradientStopCollection();
            // The first 254 colours get stops at i * 0.00392, e.g. i = 100 at 0.392, and col[255]
            // is pinned at offset 1. With angle 90 the gradient runs top to bottom, so the top of
            // the bar shows row 255 of the table.
            for (int i = 0; i < 254; i++)
            {
                //在指定的offset处创建与此颜色对应的新GradientStop。
                c.Add(new GradientStop(col[i], i * 0.00392));
            }
            c.Add(new GradientStop(col[255], 1));
            //实现线性渐变画笔。
            Brush b = new LinearGradientBrush(c, 90);
            //为矩形设置背景色。
            color.Background = b;
        }
        /// <summary>
        /// The slider is read inverted, as Maximum - Value. In merge mode that number is the IR
        /// transparency. Otherwise, above 127 selects ImageShowType 0 and up to 127 selects 1:
        /// Maximum 255 and Value 100 give 155, so type 0.
        /// </summary>
        private void slider_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            irPic = (IRPictureBoxLibrary)(wifIR.Child);
            if (irPic.IsMerge)
            {
                irPic.IrTransparency = (int)(slider.Maximum - slider.Value);
            }
            else
            {
                if ((int)(slider.Maximum - slider.Value) > 127)
                {
                    irPic.ImageShowType = 0;
                }
                else
                {
                    irPic.ImageShowType = 1;
                }
            }
        }
        /// <summary>
        /// Draws colorView11 at its current size into a bitmap and saves it as JPEG to the chosen
        /// path; the using block disposes the bitmap.
        /// </summary>
        private void saveImg(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "*.jpg|*.jpg";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (System.Drawing.Bitmap tempB = new System.Drawing.Bitmap(colorView11.Width, colorView11.Height))
                {
                    colorView11.DrawToBitmap(tempB, new System.Drawing.Rectangle(0, 0, colorView11.Width, colorView11.Height));
                    tempB.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
        }
    }
}
