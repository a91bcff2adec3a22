using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using IRImageView;
using IRMeterLibrary;
using itext_4._2._0;

namespace TorreVex
{
    /// <summary>
    /// The content of one tab: an image opened into its own picture box (IrPic), which the main
    /// window moves between the image and data views, the report view, and the side panel of value
    /// boxes, draw tools and measurement data.
    /// </summary>
    public partial class TabPage : UserControl, IDisposable
    {
        public IRPictureBoxLibrary IrPic;
        /// <summary>
        /// False when the file could not be read; the page is then not shown.
        /// </summary>
        public bool IsOpen;
        /// <summary>
        /// The image's full path.
        /// </summary>
        public string Value;
        /// <summary>
        /// The view shown: 0 image, 1 data, 2 report.
        /// </summary>
        public int Index;
        public picPage PicPage;
        public picPage DataPage;
        public reportPage ReportPage;

        /// <summary>
        /// One row of the measurement data list, temperatures in the current unit.
        /// </summary>
        public class ObjData
        {
            public string Name { get; set; }
            public string Max { get; set; }
            public string Min { get; set; }
            public string Avg { get; set; }
        }

        public TabPage(string path)
        {
            InitializeComponent();
            Value = path;
            IrPic = new IRPictureBoxLibrary();
            PicPage = new picPage();
            DataPage = new picPage();
            ReportPage = new reportPage();
            // Joined before opening, so that the colour bars get the palette and the open events.
            PicPage.colorView11.setIRLibrary(IrPic);
            DataPage.colorView11.setIRLibrary(IrPic);
            IsOpen = IrPic.OpenImage(path);
            if (!IsOpen)
                return;

            xmlConfig xConfig = new xmlConfig();
            IrPic.DrawIRobjColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("UnSelColor"));
            IrPic.DrawIRobjSelectColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("SelectColor"));
            IrPic.MaxTempColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("MaxTempColor"));
            IrPic.MinTempColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("MinTempColor"));
            IrPic.DrawIRRecColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("BorderColor"));
            IrPic.DoubleLock = Convert.ToBoolean(xConfig.ReadConfig("Lock"));
            IrPic.ShowTemp = Convert.ToBoolean(xConfig.ReadConfig("ShowTemp"));
            IrPic.ShowDefaulMaxMin = Convert.ToBoolean(xConfig.ReadConfig("ShowMaxMinTemp"));
            switch (Templates.TempUnit)
            {
                case "°F": IrPic.IrTempType = TempType.TEMP_TYPE_F;
                    break;
                case "K": IrPic.IrTempType = TempType.TEMP_TYPE_K;
                    break;
                default: IrPic.IrTempType = TempType.TEMP_TYPE_C;
                    break;
            }

            IrImageLibrary lib = IrPic.IRImageLibrary;
            lib.AddEqualTemp(NewEqualTemp(lib.RectMinTemp, System.Drawing.Color.Lime));
            lib.AddEqualTemp(NewEqualTemp(lib.RectMinTemp, System.Drawing.Color.Magenta));

            // Each set raises numChange, so the handlers are joined only after the first values.
            // A unit change converts only Num of the first three, so their limits fit every unit.
            float low = Templates.GetTemp(lib.RectMinTemp);
            float high = Templates.GetTemp(lib.RectMaxTemp);
            SetBox(TextNum2, Templates.TempUnit, -100, 2000, Templates.GetTemp(lib.IRHeader.Ref_Temp));
            SetBox(TextNum3, Templates.TempUnit, -100, 2000, Templates.GetTemp(lib.IRHeader.Env));
            SetBox(TextNum5, Templates.LengthUnit, 0, 1000, Templates.GetLength(lib.IRHeader.Dist));
            SetBox(minTemp, Templates.TempUnit, low, high, Templates.GetTemp(lib.LevelSpanMinTemp));
            SetBox(maxTemp, Templates.TempUnit, low, high, Templates.GetTemp(lib.LevelSpanMaxTemp));
            SetBox(minAnalysis1, Templates.TempUnit, low, high, low);
            SetBox(maxAnalysis1, Templates.TempUnit, low, high, low);
            SetBox(minAnalysis2, Templates.TempUnit, low, high, low);
            SetBox(maxAnalysis2, Templates.TempUnit, low, high, low);
            TextNum2.numChange += new LsvTextNum.NumChange(TextNum2_numChange);
            TextNum3.numChange += new LsvTextNum.NumChange(TextNum3_numChange);
            TextNum5.numChange += new LsvTextNum.NumChange(TextNum5_numChange);
            minTemp.numChange += new LsvTextNum.NumChange(minTemp_numChange);
            maxTemp.numChange += new LsvTextNum.NumChange(maxTemp_numChange);
            minAnalysis1.numChange += new LsvTextNum.NumChange(Analysis1_numChange);
            maxAnalysis1.numChange += new LsvTextNum.NumChange(Analysis1_numChange);
            minAnalysis2.numChange += new LsvTextNum.NumChange(Analysis2_numChange);
            maxAnalysis2.numChange += new LsvTextNum.NumChange(Analysis2_numChange);

            lib.IrLevelSpanEvent += new Irimage_data.IrLevelSpanEventHandler(lib_IrLevelSpanEvent);
            PicPage.colorView11.onIrEqualTempUpdata += colorView_onIrEqualTempUpdata;
            DataPage.colorView11.onIrEqualTempUpdata += colorView_onIrEqualTempUpdata;
            IrPic.MouseUp += new System.Windows.Forms.MouseEventHandler(IrPic_MouseUp);
            frame.Navigated += new NavigatedEventHandler(frame_Navigated);

            SetRangeLabels();
            UpdataListViewDataAll();
            irImg.Source = GetImageBrushFrom_PResource(IrPic.IrImage);
        }

        private static EqualTempObj NewEqualTemp(float temp, System.Drawing.Color color)
        {
            EqualTempObj eobj = new EqualTempObj();
            eobj.Mode = EqualTempObj.EqualMode.EQUAL;
            eobj.Temp1 = temp;
            eobj.Temp2 = temp;
            eobj.Color = color;
            return eobj;
        }

        /// <summary>
        /// One decimal, steps of one, the limits and the value in the given unit.
        /// </summary>
        private static void SetBox(LsvTextNum box, string unit, float min, float max, float num)
        {
            box.format = "0.0";
            box.Size = 1;
            box.Unit = unit;
            box.MaxNum = max;
            box.MinNum = min;
            box.Num = num;
        }

        void TextNum2_numChange()
        {
            IR160struct.IR_Header_t header = IrPic.IRImageLibrary.IRHeader;
            header.Ref_Temp = Templates.ToCelsius(TextNum2.Num, TextNum2.Unit);
            IrPic.IRImageLibrary.IRHeader = header;
        }

        void TextNum3_numChange()
        {
            IR160struct.IR_Header_t header = IrPic.IRImageLibrary.IRHeader;
            header.Env = Templates.ToCelsius(TextNum3.Num, TextNum3.Unit);
            IrPic.IRImageLibrary.IRHeader = header;
        }

        void TextNum5_numChange()
        {
            IR160struct.IR_Header_t header = IrPic.IRImageLibrary.IRHeader;
            header.Dist = Templates.ToMetres(TextNum5.Num, TextNum5.Unit);
            IrPic.IRImageLibrary.IRHeader = header;
            IrPic.UpdataDrawObj();
        }

        void minTemp_numChange()
        {
            IrPic.IRImageLibrary.LevelSpanMinTemp = Templates.ToCelsius(minTemp.Num, minTemp.Unit);
        }

        void maxTemp_numChange()
        {
            IrPic.IRImageLibrary.LevelSpanMaxTemp = Templates.ToCelsius(maxTemp.Num, maxTemp.Unit);
        }

        void Analysis1_numChange()
        {
            SetEqualTemp(0, minAnalysis1, maxAnalysis1);
        }

        void Analysis2_numChange()
        {
            SetEqualTemp(1, minAnalysis2, maxAnalysis2);
        }

        /// <summary>
        /// Sets an isotherm from its two boxes; it shows while its top is above its bottom.
        /// </summary>
        private void SetEqualTemp(int index, LsvTextNum min, LsvTextNum max)
        {
            float temp1 = Templates.ToCelsius(min.Num, min.Unit);
            float temp2 = Templates.ToCelsius(max.Num, max.Unit);
            System.Drawing.Color color = IrPic.IRImageLibrary.GetEqualTempObj(index).Color;
            IrPic.IRImageLibrary.UpataEqualTemp(index, temp2 > temp1, temp1, temp2, color, EqualTempObj.EqualMode.EQUAL);
        }

        /// <summary>
        /// An isotherm dragged on a colour bar is written back into its boxes.
        /// </summary>
        void colorView_onIrEqualTempUpdata(uint fileHandle, string fileName, EqualTempObj eobj)
        {
            // Read first: setting the first box already writes both boxes into the isotherm.
            float temp1 = Templates.GetTemp(eobj.Temp1);
            float temp2 = Templates.GetTemp(eobj.Temp2);
            if (eobj == IrPic.IRImageLibrary.GetEqualTempObj(0))
            {
                minAnalysis1.Num = temp1;
                maxAnalysis1.Num = temp2;
            }
            else if (eobj == IrPic.IRImageLibrary.GetEqualTempObj(1))
            {
                minAnalysis2.Num = temp1;
                maxAnalysis2.Num = temp2;
            }
        }

        void lib_IrLevelSpanEvent(uint fileHandle, string fileName, float max, float min)
        {
            SetRangeLabels();
        }

        /// <summary>
        /// Shows the display range beside the palette bar of both views, in the current unit.
        /// </summary>
        private void SetRangeLabels()
        {
            string max = Templates.GetTemp(IrPic.IRImageLibrary.LevelSpanMaxTemp).ToString("0.0") + Templates.TempUnit;
            string min = Templates.GetTemp(IrPic.IRImageLibrary.LevelSpanMinTemp).ToString("0.0") + Templates.TempUnit;
            PicPage.lblMax.Content = max;
            PicPage.lblMin.Content = min;
            DataPage.lblMax.Content = max;
            DataPage.lblMin.Content = min;
        }

        /// <summary>
        /// The picture box has finished a draw or a move when it raises MouseUp.
        /// </summary>
        void IrPic_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            UpdataListViewDataAll();
        }

        /// <summary>
        /// The main window switches the views and moves IrPic with them, so no way back is kept.
        /// </summary>
        void frame_Navigated(object sender, NavigationEventArgs e)
        {
            while (frame.CanGoBack)
                frame.RemoveBackEntry();
        }

        /// <summary>
        /// Refills the measurement data list from the picture box's objects in the current unit.
        /// </summary>
        public void UpdataListViewDataAll()
        {
            List<ObjData> rows = new List<ObjData>();
            AddRows(rows, IrPic.ListPoint);
            AddRows(rows, IrPic.ListLine);
            AddRows(rows, IrPic.ListRect);
            AddRows(rows, IrPic.ListPointToPoint);
            lsvData.ItemsSource = rows;
        }

        private static void AddRows(List<ObjData> rows, IEnumerable<DrawIRObj.IRBaseObj> objs)
        {
            foreach (DrawIRObj.IRBaseObj obj in objs)
            {
                float max = Templates.GetTemp(obj.Tempobj.MaxTemp);
                float min = Templates.GetTemp(obj.Tempobj.MinTemp);
                // A difference holds its start and end; its value is start minus end in this unit.
                float avg = obj is DrawIRObj.IRPointToPointObj ? max - min : Templates.GetTemp(obj.Tempobj.AvgTemp);
                ObjData row = new ObjData();
                row.Name = obj.Name + obj.Index;
                row.Max = max.ToString("0.0") + Templates.TempUnit;
                row.Min = min.ToString("0.0") + Templates.TempUnit;
                row.Avg = avg.ToString("0.0") + Templates.TempUnit;
                rows.Add(row);
            }
        }

        private void btnPoint_Click(object sender, RoutedEventArgs e)
        {
            IrPic.DrawMode = IRImageView.DrawMode.Point;
        }

        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            IrPic.DrawMode = IRImageView.DrawMode.Line;
        }

        private void btnArea_Click(object sender, RoutedEventArgs e)
        {
            IrPic.DrawMode = IRImageView.DrawMode.Rect;
        }

        private void btnDiff_Click(object sender, RoutedEventArgs e)
        {
            IrPic.DrawMode = IRImageView.DrawMode.PointToPoint;
        }

        /// <summary>
        /// A GDI+ image as a WPF image source (null for none), through PNG bytes.
        /// </summary>
        public ImageSource GetImageBrushFrom_PResource(System.Drawing.Image img)
        {
            if (img == null)
                return null;
            using (MemoryStream ms = new MemoryStream())
            {
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // Loaded at once, so the stream can be closed.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = ms;
                bitmap.EndInit();
                return bitmap;
            }
        }

        /// <summary>
        /// Releases the picture box when the tab closes.
        /// </summary>
        public void Dispose()
        {
            IrPic.Dispose();
        }
    }
}
