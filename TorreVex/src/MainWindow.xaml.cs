/*
 * Runs the main window of an infrared image viewer, where each opened image file gets a closable
 * tab whose TabPage holds an image view, a data view and a report view. The toolbar handlers move
 * the page's single IrPic viewer between those views and record the current view in page.Index,
 * which Tabcontrol_SelectionChanged reads back when tabs switch. Settings come from the xmlConfig
 * store and are pushed into every open tab after the settings dialog closes. Report export and
 * report reopening pass their data through the static Templates class, so setinfo must fill it
 * before RTFheard writes a PDF or RTF. Files chosen in the open dialog load on a worker thread
 * that reaches the UI only through Dispatcher.Invoke, with the pro progress window shared between
 * the two threads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;
using TorreVex.Tools;
using System.Drawing.Imaging;
using Wpf.Controls;
using System.Windows.Media.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using IRImageView;
using IRMeterLibrary;
using System.Threading;
using itext_4._2._0;
namespace TorreVex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Window bounds saved by btnMax_Click_1 before it maximises by hand, and put back on the
        /// next click; the value only matters while isNormalSize is false.
        /// </summary>
        private System.Windows.Rect rcnormal;
        /// <summary>
        /// Paths passed to the second constructor; mainWindow_Loaded_1 opens them as tabs once the
        /// window has loaded.
        /// </summary>
        private string[] openPath;
        /// <summary>
        /// Progress window of the latest multi-file open. It is created on the UI thread before the
        /// loader thread starts, and that thread touches it only inside Dispatcher.Invoke, since
        /// the window belongs to the UI thread.
        /// </summary>
        ProgressWin pro = null;
        /// <summary>
        /// Releases a GDI object handle. BitmapToImageSource needs it because handles made by
        /// Bitmap.GetHbitmap are not freed by the garbage collector.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        List<Wpf.Controls.TabItem> listTab;
        /// <summary>
        /// True while the window has its normal bounds; btnMax_Click_1 reads it to choose between
        /// maximising and restoring, then flips it.
        /// </summary>
        bool isNormalSize = true;
        public MainWindow()
        {

            InitializeComponent();
            listTab = new List<Wpf.Controls.TabItem>();
            // Hooks the tab events and loads the unit settings into Templates before any tab
            // exists, because the unit conversions and the report code read those statics.
            MainWindowInit();
            // The update check starts only after the window is shown, so downloading the list
            // doesn't delay the first paint.
            mainWindow.Loaded += new System.Windows.RoutedEventHandler(MainWindow_Loaded);

        }
        void MainWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The thread is a foreground thread because IsBackground is not set; Environment.Exit
            // in btnClose_Click_1 still ends the process while it runs.
            System.Threading.Thread th = new Thread(ThreadUpdate);
            th.Start();
        }
        /// <summary>
        /// Adds one image as a new tab. The file is first test-opened with a throwaway
        /// IRPictureBoxLibrary so that an unreadable file adds no tab; TabPage then opens the path
        /// itself. Unlike uiUpdata, this makes no check for a path that is already open.
        /// </summary>
        public void MainWindow_addPic(string pic)
        {
            IRPictureBoxLibrary irPic = new IRPictureBoxLibrary();
            if (irPic.OpenImage(pic))
            {
                Wpf.Controls.TabItem tab = new Wpf.Controls.TabItem();
                // Value holds the full path, which uiUpdata and btnReportOpen_Click_1 compare as a
                // string to find an open file; the header shows only the file name, cut with an
                // ellipsis when space is short.
                tab.Value = pic;
                TextBlock txt = new TextBlock();
                txt.Text = System.IO.Path.GetFileName(tab.Value.ToString());
                txt.TextTrimming = TextTrimming.CharacterEllipsis;
                txt.TextWrapping = TextWrapping.NoWrap;
                tab.Header = txt;
                tab.Content = new TabPage(tab.Value.ToString());
                Tabcontrol.Items.Add(tab);
                // btnImg_Click_1 works on Tabcontrol.SelectedContent, and checking btnImg keeps
                // the toolbar in step with the image view it shows.
                btnImg_Click_1(null, new System.Windows.RoutedEventArgs());
                btnImg.IsChecked = true;
            }
        }
        /// <summary>
        /// Background update check: it reads the server URL and the product name from
        /// configuration, has AppUpdater download the update list into a folder under the user's
        /// Temp directory, and asks whether that list offers an update. Download errors are
        /// swallowed, and a missing list ends the check without a message. On a positive result the
        /// notice window is built through Dispatcher.Invoke, because WPF windows must be created on
        /// the thread that owns their Owner.
        /// </summary>
        public void ThreadUpdate()
        {
            bool result = false;
            string Url = string.Empty;
            string surl = string.Empty;
            string serverXmlFile = string.Empty;
            xmlConfig xConfig = new xmlConfig();
            Url = xConfig.ReadConfig("Url");
            AppUpdater _au = new AppUpdater();
            _au.UpdaterUrl = Url + "/UpdateList.xml";
            //downloader autoupdater           
            try
            {
               // Example: a Temp folder of C:\Tmp and a product value of X give C:\Tmp\_X\ as the
               // download folder.
               surl = Environment.GetEnvironmentVariable("Temp") + "\\_" + xConfig.ReadConfig("Product") + "\\";
               _au.DownAutoUpdateFile(surl);
            }
            catch (Exception ex) { }
            // surl already ends in a backslash, so this path holds a doubled separator, which
            // Windows path handling accepts.
            serverXmlFile = surl + "\\UpdateList.xml";
            if (!System.IO.File.Exists(serverXmlFile))
                return;
            result = _au.CheckForUpdate(serverXmlFile);
            if (result)
            {
                // Invoke blocks this worker until the UI thread has run the delegate.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    IsUpdate isUpData = new IsUpdate();                   
                    isUpData.Owner = this;
                    isUpData.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                    isUpData.ShowInTaskbar = false;
                    // The version and release text come from the downloaded list, not from the
                    // running program; Show rather than ShowDialog leaves the main window usable.
                    XmlFiles UpdateXml = new XmlFiles(serverXmlFile);
                    string Version = UpdateXml.GetNodeValue("AutoUpdater/Application/Version");
                    string Content = UpdateXml.GetNodeValue("AutoUpdater/Content");
                    isUpData.lblVersions.Content = string.Format("Latest version:V{0} ",Version);
                    isUpData.lblContent.Content = Content;                   
                    isUpData.Show();
                }));
            }

        }

        /// <summary>
        /// Used when files are passed at start-up. It does the same initialisation, but it hooks
        /// mainWindow_Loaded_1, which opens openPath, instead of MainWindow_Loaded, and it doesn't
        /// create listTab.
        /// </summary>
        public MainWindow(string[] s)
        {
            InitializeComponent();
            MainWindowInit();
            openPath = s;
            mainWindow.Loaded += new System.Windows.RoutedEventHandler(mainWindow_Loaded_1);
        }
        private void MainWindowInit()
        {
            Tabcontrol.TabItemClosing += new EventHandler<TabItemCancelEventArgs>(Tabcontrol_TabItemClosing);
            Tabcontrol.TabItemClosed += new EventHandler<TabItemEventArgs>(tabControl_TabItemClosed);
            xmlConfig xConfig = new xmlConfig();
            Templates.LengthUnit = xConfig.ReadConfig("LengthUnit");
            Templates.TempUnit = xConfig.ReadConfig("TempUnit");
            // Only the three known units are copied to PdfTempUnit; any other configured text
            // gives °C for the report, while TempUnit keeps the raw value.
            switch (Templates.TempUnit)
            {
                case "°C":
                    Templates.PdfTempUnit =  "°C";
                    break;
                case "°F":
                    Templates.PdfTempUnit = "°F";
                    break;
                case "K":
                    Templates.PdfTempUnit = "K";
                    break;
                default:
                    Templates.PdfTempUnit = "°C";
                    break;
            }
            
        }
        #region 标题栏事件

        /// <summary>
        /// Environment.Exit ends the process at once, so Window closing events don't run. The Quit
        /// confirmation appears only while at least one tab is open, and any DialogResult other
        /// than true leaves the program running.
        /// </summary>
        private void btnClose_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            int files= Tabcontrol.Items.Count;
            if (files !=0)
            {
                Quit quit = new Quit();
                quit.ShowInTaskbar = false;
                quit.Owner = this;
                quit.ShowDialog();
                if (quit.DialogResult == true)
                {
                    Environment.Exit(0);
                }
            }
            else
            {
                Environment.Exit(0);
            }
           
        }

        /// <summary>
        /// Uses the standard WindowState, unlike btnMax_Click_1, which sizes the window by hand.
        /// </summary>
        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Maximized;
        }

        private void btnMax_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // The window has WindowStyle None, so maximising is done by hand. isNormalSize is true
            // while in normal size. The normal bounds are saved in rcnormal so the second click can
            // restore them.
            if (isNormalSize)
            {
                // Example: bounds of 100, 80, 800 x 600 are stored here and restored exactly by
                // the else branch.
                rcnormal = new System.Windows.Rect(Left, Top, Width, Height);
                Top = 0;
                Left = 0;

                // WorkArea is the primary display minus the taskbar, so the taskbar stays visible
                // while the window is maximised.
                Width = System.Windows.SystemParameters.WorkArea.Width;
                Height = System.Windows.SystemParameters.WorkArea.Height;
                  // The style switches to maxButton while maximised and back to normalButton on
                  // restore, so the button shows the current state.
                  btnMax.SetResourceReference(Button.StyleProperty, "maxButton");
                isNormalSize = false;

            }
            else
            {
                Left = rcnormal.Left;
                Top = rcnormal.Top;
                Width = rcnormal.Width;
                Height = rcnormal.Height;
                btnMax.SetResourceReference(Button.StyleProperty, "normalButton");
                isNormalSize = true;


            }

        }

        private void btnMin_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }
        #endregion
        #region 标签页内容显示
        /// <summary>
        /// Shows the image view of the selected tab and sets page.Index to 0. It does nothing when
        /// no tab is selected, which lets it be called with null arguments right after a tab is
        /// added.
        /// </summary>
        private void btnImg_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            TabPage page = (TabPage)Tabcontrol.SelectedContent;
            if (page != null)
            {
                // The page has a single IrPic control that is re-hosted in whichever view is
                // shown; btnData_Click_1 and btnReportExport_Click_1 move it into DataPage the
                // same way.
                page.PicPage.wifIR.Child = page.IrPic;
                page.PicPage.ColorType = page.IrPic.ColorType;
               
                // A merged image or one with a visible-light picture shows both layers and the
                // blend slider; a pure IR image hides the slider and both layer labels.
                if (page.IrPic.IsMerge || page.IrPic.VisibleImage!=null)
                {
                    page.IrPic.ImageShowType = IRImageView.ImageType.ALL;
                    // The slider works in reverse: with Maximum 100 and Value 30 the IR
                    // transparency becomes 70.
                    page.IrPic.IrTransparency = (int)(page.PicPage.slider.Maximum-page.PicPage.slider.Value);
                }
                else
                {
                    page.PicPage.lblIR.Visibility = Visibility.Hidden;
                    page.PicPage.lblVisible.Visibility = Visibility.Hidden;
                    page.PicPage.slider.Visibility = Visibility.Hidden;
                }

                // Measurement objects are hidden in the image view and shown again by the data
                // view.
                page.IrPic.ShowDrawObj = false;
                page.frame.Content = page.PicPage;
                 page.Index = 0;
                 page.tabSet.Visibility = Visibility.Visible;
                 page.viewBox.Visibility = Visibility.Visible;
                 // The export button belongs to the report view only, so every other view hides
                 // it.
                 ReportBtn.Visibility = Visibility.Hidden;
            }



        }

        /// <summary>
        /// Shows the data view (Index 1) with the IR layer alone and the measurement objects drawn
        /// on it.
        /// </summary>
        private void btnData_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            TabPage page = (TabPage)Tabcontrol.SelectedContent;
            if (page != null)
            {
                page.DataPage.wifIR.Child = page.IrPic;
                page.DataPage.ColorType = page.IrPic.ColorType;
                xmlConfig xConfig = new xmlConfig();
                // FromHtml accepts forms such as "#FF0000" or a color name; the value is read
                // again on each switch, so a color changed in settings takes effect here.
                page.IrPic.DrawIRobjSelectColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("SelectColor"));
                page.IrPic.ImageShowType = ImageType.Onlyir;
                page.IrPic.ShowDrawObj = true;
                page.frame.Content = page.DataPage;
                page.Index = 1;
                page.tabSet.Visibility = Visibility.Visible;
                page.viewBox.Visibility = Visibility.Visible;
                ReportBtn.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Shows the report view (Index 2). Both preview images are converted again on each visit,
        /// and the tab bar and viewbox collapse so the form gets the space.
        /// </summary>
        private void btnReport_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            TabPage page = (TabPage)Tabcontrol.SelectedContent;
            if (page != null)
            {
                page.ReportPage.ImgIR.Source = page.GetImageBrushFrom_PResource(page.IrPic.IrImage);
                page.ReportPage.ImgVisible.Source = page.GetImageBrushFrom_PResource(page.IrPic.VisibleImage);
                page.Index = 2;
                page.frame.Content = page.ReportPage;
                ReportBtn.Visibility = Visibility.Visible;
                page.tabSet.Visibility = Visibility.Collapsed;
                page.viewBox.Visibility = Visibility.Collapsed;
                // The fields are filled from the file and the configuration only on the first
                // visit per tab; isFirstOpen then turns false so the user's edits survive view
                // switches, and btnReportOpen_Click_1 may overwrite them afterwards.
                if (page.ReportPage.isFirstOpen)
                {
                    // Example: "site.jpg" becomes "site report"; a name with no '.' gives
                    // LastIndexOf -1 and Substring throws.
                    page.ReportPage.txtData1.Text = page.IrPic.IRImageLibrary.FileName.Substring(0, page.IrPic.IRImageLibrary.FileName.LastIndexOf("."))+" report";
                   // Save_Time must be exactly the 14-digit form yyyyMMddHHmmss; any other text
                   // makes ParseExact throw a FormatException, which is not caught here.
                   DateTime dt = DateTime.ParseExact(page.IrPic.IRImageLibrary.FilePara.Save_Time, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                    page.ReportPage.txtData2.Text = dt.ToString().Trim();
                    // The report date is today's UTC date in the current culture's short format.
                    page.ReportPage.txtData3.Text = DateTime.UtcNow.ToShortDateString().Trim();
                    // In the camera text fields one character code is turned into a space and
                    // trailing NUL padding is cut, so a field of "AB\0\0" becomes "AB".
                    page.ReportPage.txtData4.Text = page.IrPic.IRImageLibrary.byte2str(page.IrPic.IRImageLibrary.FilePara.Flag).Replace('\xF8F5', ' ').TrimEnd('\0');
                    page.ReportPage.txtData5.Text = page.IrPic.IRImageLibrary.FilePara.Serial_Num.Replace('\xF8F5', ' ').TrimEnd('\0');
                    page.ReportPage.txtData6.Text = page.IrPic.IRImageLibrary.FilePara.Producer.Replace('\xF8F5', ' ').TrimEnd('\0');
                     xmlConfig xConfig=new xmlConfig();
                     page.ReportPage.txtCus1.Text = xConfig.ReadConfig("Customer");
                     page.ReportPage.txtCus2.Text = xConfig.ReadConfig("CusAdd");
                     page.ReportPage.txtCus3.Text = xConfig.ReadConfig("CusCity");
                     page.ReportPage.txtCus4.Text = xConfig.ReadConfig("CusMname");
                     page.ReportPage.txtCus5.Text = xConfig.ReadConfig("CusMadd");
                     page.ReportPage.txtCus6.Text = xConfig.ReadConfig("CusMcity");
                     page.ReportPage.txtCom1.Text = xConfig.ReadConfig("Company");
                     page.ReportPage.txtCom2.Text = xConfig.ReadConfig("ComAdd");
                     page.ReportPage.txtCom3.Text = xConfig.ReadConfig("ComCity");
                     page.ReportPage.txtCom4.Text = xConfig.ReadConfig("ComTel");
                     page.ReportPage.txtCom5.Text = xConfig.ReadConfig("ComEmail");
                     // A missing, relative or empty logo setting makes the Uri or the image load
                     // throw; the empty catch leaves the logo as it was.
                     try
                     {
                      page.ReportPage.ImgLogo.Source = new BitmapImage(new Uri(xConfig.ReadConfig("rpLogo")));
                     }
                     catch{}
                    page.ReportPage.isFirstOpen = false;
                }

            }
        }
        /// <summary>
        /// 打开按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // The filter is built from the ImgType setting, a '|'-separated list of extensions
            // without dots.
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            xmlConfig xConfig = new xmlConfig();
            string types=xConfig.ReadConfig("ImgType");
            string[] ss = types.Split('|');
            if (ss.Length == 1)
            {
                // A single entry "aaa" gives "*.aaa|*.aaa"; "aaa|bbb" gives "All IR
                // Image|*.aaa|*.bbb|*.bbb", so the first filter entry covers only the first
                // extension and each further one gets its own entry.
                dlg.Filter = string.Format("*.{0}|*.{0}", ss[0]);
            }
            else
            {
                dlg.Filter = string.Format("All IR Image|*.{0}", ss[0]);
                for (int i = 1; i < ss.Length; i++)
                {
                    dlg.Filter += string.Format("|*.{0}|*.{0}", ss[i]);
                }
            }
            dlg.Multiselect = true;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                 pro = new ProgressWin();
                pro.Owner = this;
                pro.ShowInTaskbar = false;
                pro.Topmost = true;
                // The bar's range is the number of chosen files, and uiUpdata advances it by one
                // per file it tries.
                pro.testPro.Maximum = dlg.FileNames.Length;
                pro.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                pro.Show();
                // The loop runs on a worker thread, but tab creation happens in Dispatcher.Invoke
                // calls, since Tabcontrol and the new pages belong to the UI thread.
                Thread openimg_th = new Thread(new ParameterizedThreadStart(uiUpdata));
                openimg_th.Start(dlg.FileNames);
            }
        }
        /// <summary>
        /// Opens each given path as a tab unless a tab already has that exact path. When
        /// btnReportOpen_Click_1 calls it on the UI thread, Dispatcher.Invoke runs the delegates
        /// inline, so the tab exists by the time the call returns.
        /// </summary>
        private void uiUpdata(object c)
        {
            string[] names = (string[])c;
            foreach (string s in names)
            {
                bool alreadyOpen = false;
                // Tab items belong to the UI thread, so the comparison with the already open paths
                // is marshalled. A path that is already open is skipped.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    foreach (Wpf.Controls.TabItem item in Tabcontrol.Items)
                    {
                        if (item.Value.ToString() == s)
                        {
                            alreadyOpen = true;
                        }
                    }
                }));
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    if (!alreadyOpen)
                    {
                        // TabPage opens the file itself; IsOpen false means it couldn't be read,
                        // so no tab is added, although the progress still counts the file.
                        TabPage newPage = new TabPage(s);
                        if (newPage.IsOpen)
                        {
                            Wpf.Controls.TabItem tab = new Wpf.Controls.TabItem();
                            tab.Value = s;
                            TextBlock txt = new TextBlock();
                            txt.Text = System.IO.Path.GetFileName(tab.Value.ToString());
                            txt.TextTrimming = TextTrimming.CharacterEllipsis;
                            txt.TextWrapping = TextWrapping.NoWrap;
                            tab.Header = txt;
                            tab.Content = newPage;
                            Tabcontrol.Items.Add(tab);
                            btnImg_Click_1(null, new System.Windows.RoutedEventArgs());
                            btnImg.IsChecked = true;
                        }
                        // Progress advances only for paths that were not already open. Example:
                        // after 1 of 4 files the label reads 25%, and skipped duplicates leave the
                        // bar short of 100% before the window closes.
                        if (pro != null)
                        {
                            pro.testPro.Value += 1;
                            string lblpro = (pro.testPro.Value * 100 / pro.testPro.Maximum).ToString("0") + "%";
                            pro.testlbl.Content = lblpro;
                        }
                    }
                }));

            }

            // The progress window closes once after the loop, whether or not any file opened.
            this.Dispatcher.Invoke(delegate()
            {
                if (pro != null)
                {
                    pro.Close();
                }
            });

        }
        /// <summary>
        /// 移动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The window has no system title bar, so this label serves as one; DragMove needs the
            // left button held down, which this event guarantees.
            DragMove();
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Writes the viewer's current state back through SaveImage, then rebuilds the page's
            // irImg preview from the IR image.
            TabPage page = (TabPage)Tabcontrol.SelectedContent;
            if (page != null)
            {
                 page.IrPic.SaveImage();
                 page.irImg.Source = page.GetImageBrushFrom_PResource(page.IrPic.IrImage);
            }
           
            
        }
        /// <summary>
        /// 设置事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSet_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
           
            // The dialog is modal. After it closes, whatever its result, every open tab reloads
            // its colors and flags from configuration.
            SetDialog sda = new SetDialog();
            sda.Owner = this;
            sda.ShowInTaskbar = false;
            sda.ShowDialog();

            for (int i = 0; i < Tabcontrol.Items.Count; i++)
            {
                Wpf.Controls.TabItem tb = (Wpf.Controls.TabItem)Tabcontrol.Items[i];
                TabPage page = (TabPage)tb.Content;

                xmlConfig xConfig = new xmlConfig();
                page.IrPic.DrawIRobjColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("UnSelColor"));
                page.IrPic.DrawIRobjSelectColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("SelectColor"));
                page.IrPic.MaxTempColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("MaxTempColor"));
                page.IrPic.MinTempColor = System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("MinTempColor"));
                page.IrPic.DrawIRRecColor= System.Drawing.ColorTranslator.FromHtml(xConfig.ReadConfig("BorderColor"));
                // Convert.ToBoolean accepts "True" or "False" in any letter case; any other text
                // throws a FormatException.
                page.IrPic.DoubleLock = Convert.ToBoolean(xConfig.ReadConfig("Lock"));
                page.IrPic.ShowTemp = Convert.ToBoolean(xConfig.ReadConfig("ShowTemp"));
                page.IrPic.ShowDefaulMaxMin= Convert.ToBoolean(xConfig.ReadConfig("ShowMaxMinTemp"));
                 bool unitChanged=false;
                var tempType = IRImageView.TempType.TEMP_TYPE_C;
                // Maps the configured unit to the viewer's enum. °F corresponds to TEMP_TYPE_F.
                switch (itext_4._2._0.Templates.TempUnit)
                {
                    case "°C": tempType = IRImageView.TempType.TEMP_TYPE_C;
                        break;
                    case "°F": tempType = IRImageView.TempType.TEMP_TYPE_F;
                        break;
                    case "K": tempType = IRImageView.TempType.TEMP_TYPE_K;
                        break;
                    default:
                        tempType = IRImageView.TempType.TEMP_TYPE_C;
                        break;
                }
                // Conversions run only when the viewer's unit differs from Templates.TempUnit, so
                // closing the settings without a unit change leaves every value as it is.
                if (!(page.IrPic.IrTempType == tempType))
                {
                    page.IrPic.IrTempType = tempType;
                    unitChanged = true;
                }
               

                if (unitChanged)
                {
                    page.UpdataListViewDataAll();
                    page.PicPage.lblMax.Content = Templates.GetTemp(page.IrPic.IRImageLibrary.LevelSpanMaxTemp).ToString("0.0") + Templates.TempUnit;
                    page.PicPage.lblMin.Content = Templates.GetTemp(page.IrPic.IRImageLibrary.LevelSpanMinTemp).ToString("0.0") + Templates.TempUnit;
                    page.DataPage.lblMax.Content = Templates.GetTemp(page.IrPic.IRImageLibrary.LevelSpanMaxTemp).ToString("0.0") + Templates.TempUnit;
                    page.DataPage.lblMin.Content = Templates.GetTemp(page.IrPic.IRImageLibrary.LevelSpanMinTemp).ToString("0.0") + Templates.TempUnit;
                    // Each value is converted from the unit stored with it before that Unit is
                    // replaced; the other order would convert from the new unit. The length in
                    // TextNum5 is converted only inside this branch, so a change of length unit
                    // alone doesn't reach it.
                    page.TextNum2.Num = Templates.GetTemp(page.TextNum2.Num, page.TextNum2.Unit);
                    page.TextNum2.Unit = Templates.TempUnit;
                    page.TextNum3.Num = Templates.GetTemp(page.TextNum3.Num, page.TextNum3.Unit);
                    page.TextNum3.Unit = Templates.TempUnit;
                    page.TextNum5.Num = Templates.GetLength(page.TextNum5.Num, page.TextNum5.Unit);
                    page.TextNum5.Unit = Templates.LengthUnit;

                    // The Num values are captured before MinNum and MaxNum change, so each
                    // converted value comes from the reading as it was, whatever the range setters
                    // do to Num.
                    float minTempNum = page.minTemp.Num;
                    float maxTempNum = page.maxTemp.Num;
                    float minAnalysis1Num = page.minAnalysis1.Num;
                    float maxAnalysis1Num = page.maxAnalysis1.Num;
                    float minAnalysis2Num = page.minAnalysis2.Num;
                    float maxAnalysis2Num = page.maxAnalysis2.Num;

                    page.minTemp.MinNum = Templates.GetTemp(page.minTemp.MinNum, page.minTemp.Unit);
                    page.minTemp.MaxNum = Templates.GetTemp(page.minTemp.MaxNum, page.minTemp.Unit);
                    page.minTemp.Num = Templates.GetTemp(minTempNum, page.minTemp.Unit);
                    page.minTemp.Unit = Templates.TempUnit;
                    page.maxTemp.MinNum = Templates.GetTemp(page.maxTemp.MinNum, page.maxTemp.Unit);
                    page.maxTemp.MaxNum = Templates.GetTemp(page.maxTemp.MaxNum, page.maxTemp.Unit);
                    page.maxTemp.Num = Templates.GetTemp(maxTempNum, page.maxTemp.Unit);
                    page.maxTemp.Unit = Templates.TempUnit;
                    page.minAnalysis1.MinNum = Templates.GetTemp(page.minAnalysis1.MinNum, page.minAnalysis1.Unit);
                    page.minAnalysis1.MaxNum = Templates.GetTemp(page.minAnalysis1.MaxNum, page.minAnalysis1.Unit);
                    page.minAnalysis1.Num = Templates.GetTemp(minAnalysis1Num, page.minAnalysis1.Unit);
                    page.minAnalysis1.Unit = Templates.TempUnit;
                    page.maxAnalysis1.MinNum = Templates.GetTemp(page.maxAnalysis1.MinNum, page.maxAnalysis1.Unit);
                    page.maxAnalysis1.MaxNum = Templates.GetTemp(page.maxAnalysis1.MaxNum, page.maxAnalysis1.Unit);
                    page.maxAnalysis1.Num = Templates.GetTemp(maxAnalysis1Num, page.maxAnalysis1.Unit);
                    page.maxAnalysis1.Unit = Templates.TempUnit;
                    page.minAnalysis2.MinNum = Templates.GetTemp(page.minAnalysis2.MinNum, page.minAnalysis2.Unit);
                    page.minAnalysis2.MaxNum = Templates.GetTemp(page.minAnalysis2.MaxNum, page.minAnalysis2.Unit);
                    page.minAnalysis2.Num = Templates.GetTemp(minAnalysis2Num, page.minAnalysis2.Unit);
                    page.minAnalysis2.Unit = Templates.TempUnit;
                    page.maxAnalysis2.MinNum = Templates.GetTemp(page.maxAnalysis2.MinNum, page.maxAnalysis2.Unit);
                    page.maxAnalysis2.MaxNum = Templates.GetTemp(page.maxAnalysis2.MaxNum, page.maxAnalysis2.Unit);
                    page.maxAnalysis2.Num = Templates.GetTemp(maxAnalysis2Num, page.maxAnalysis2.Unit);
                    page.maxAnalysis2.Unit = Templates.TempUnit;

                }

            }
        }
        #endregion
        #region 报告页面
        //清空输入框
        private void btnReportReset_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Empties the report input fields of the selected tab.
            TabPage page = (TabPage)Tabcontrol.SelectedContent;
            page.ReportPage.Clear();
        }
        //报告导出
        private void btnReportExport_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Exports the selected tab's report as PDF or RTF after preparing the viewer the way
            // the data view shows it.
            TabPage page = (TabPage)Tabcontrol.SelectedContent;
            if (page != null)
            {
                
                    page.DataPage.wifIR.Child = page.IrPic;
                    page.DataPage.ColorType = page.IrPic.ColorType;
                    page.IrPic.ImageShowType = IRImageView.ImageType.Onlyir;
                    page.IrPic.ShowDrawObj = true;
                    // The selection color is set to the normal object color, so no object appears
                    // highlighted in the exported image.
                    page.IrPic.DrawIRobjSelectColor = page.IrPic.DrawIRobjColor;
                
                                 
            }
            Dictionary<string, string> list_num = new Dictionary<string, string>();
            Dictionary<string, RmaImage> list_Img = new Dictionary<string, RmaImage>();
            // A single-image report: the image is keyed by its path with an empty header, and
            // list_num carries the description and comment text.
            RmaImage rmaImage = new RmaImage(page.Value, "");
                list_Img.Add(page.Value, rmaImage);
            list_num.Add("Description", page.ReportPage.txtMeasure.Text);
            list_num.Add("Comment", page.ReportPage.txtComment.Text);
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Title = "Save as";
              // FilterIndex counts from 1, so 1 is the PDF entry and 2 the RTF entry.
              dialog.Filter = "*.pdf|*.pdf|*.rtf|*.rtf";
              if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
              {
                    // The output path reaches the report generator through the static
                    // Templates.Savepath.
                    Templates.Savepath = dialog.FileName; 
                      if (dialog.FilterIndex == 1)
                      {
                          // setinfo fills the static Templates fields that the generator reads, so
                          // it runs before either writer.
                          setinfo(page);
                          RTFheard creatPdf = new RTFheard();
                          creatPdf.WpfCreatePDF(list_Img, list_num, page.DataPage.irPic);
                      }
                      else
                      {
                          setinfo(page);
                          RTFheard creatRtf = new RTFheard();
                          creatRtf.WpfCreatRTF(list_Img, list_num, page.DataPage.irPic);
                      }
                      // After export the customer and company fields go back to configuration, so
                      // btnReport_Click_1 prefills them the next time a tab's report view is first
                      // opened.
                      xmlConfig xConfig = new xmlConfig();
                      xConfig.WriteConfig("Customer", page.ReportPage.txtCus1.Text);
                      xConfig.WriteConfig("CusAdd", page.ReportPage.txtCus2.Text);
                      xConfig.WriteConfig("CusCity", page.ReportPage.txtCus3.Text);
                      xConfig.WriteConfig("CusMname", page.ReportPage.txtCus4.Text);
                      xConfig.WriteConfig("CusMadd", page.ReportPage.txtCus5.Text);
                      xConfig.WriteConfig("CusMcity", page.ReportPage.txtCus6.Text);
                      xConfig.WriteConfig("Company", page.ReportPage.txtCom1.Text);
                      xConfig.WriteConfig("ComAdd", page.ReportPage.txtCom2.Text);
                      xConfig.WriteConfig("ComCity", page.ReportPage.txtCom3.Text);
                      xConfig.WriteConfig("ComTel", page.ReportPage.txtCom4.Text);
                      xConfig.WriteConfig("ComEmail", page.ReportPage.txtCom5.Text);
                      string rplogo = "";
                      // Only a BitmapImage carries a file Uri; a logo restored from a saved report
                      // comes from BitmapToImageSource, is not a BitmapImage, and so stores an
                      // empty rpLogo.
                      if (page.ReportPage.ImgLogo.Source as BitmapImage != null)
                      {
                          rplogo = ((BitmapImage)(page.ReportPage.ImgLogo.Source)).UriSource.LocalPath;
                      }

                      xConfig.WriteConfig("rpLogo", rplogo);
                  
              }
        }
        /// <summary>
        /// Resets Templates and loads it with the report form of the given page. Type 2 marks a
        /// single-image report, the case btnReportOpen_Click_1 handles by reopening the image in a
        /// tab.
        /// </summary>
        private void setinfo(TabPage page)
        {
            itext_4._2._0.Templates.clearComplete();
            Templates.type =2;
            xmlConfig xConfig = new xmlConfig();
            // SimSun is used for both Chinese settings, gulim for ko-KR, and Arial for every other
            // language.
            switch (xConfig.ReadConfig("Language"))
            {
                case "zh-CN":
                    Templates.fontName = "SimSun";
                    break;
                case "zh-TW":
                    Templates.fontName = "SimSun";
                    break;
                case "en-US":
                    Templates.fontName = "Arial";
                    break;
                case "ko-KR":
                    Templates.fontName = "gulim";
                    break;
                case "de":
                    Templates.fontName = "Arial";
                    break;
                case "ru-RU":
                    Templates.fontName = "Arial";
                    break;
                default:
                    Templates.fontName = "Arial";
                    break;
            }
            
            itext_4._2._0.Templates.CompanyCity = page.ReportPage.txtCom3.Text;
            itext_4._2._0.Templates.CompanyAddress = page.ReportPage.txtCom2.Text;
            itext_4._2._0.Templates.CompanyEMial = page.ReportPage.txtCom5.Text;
            itext_4._2._0.Templates.CompanyName = page.ReportPage.txtCom1.Text;
            itext_4._2._0.Templates.CompanyTel = page.ReportPage.txtCom4.Text;
            itext_4._2._0.Templates.ProjectName = page.ReportPage.txtData1.Text;
            itext_4._2._0.Templates.MeasurementDate = page.ReportPage.txtData2.Text;
            itext_4._2._0.Templates.ReportDate = page.ReportPage.txtData3.Text;
            itext_4._2._0.Templates.Model = page.ReportPage.txtData4.Text;
            itext_4._2._0.Templates.SerialNum = page.ReportPage.txtData5.Text;
            itext_4._2._0.Templates.Manufacturer = page.ReportPage.txtData6.Text;
            itext_4._2._0.Templates.CusName = page.ReportPage.txtCus1.Text;
            itext_4._2._0.Templates.CusAddress = page.ReportPage.txtCus2.Text;
            itext_4._2._0.Templates.CusCity = page.ReportPage.txtCus3.Text;
            itext_4._2._0.Templates.MeasureName = page.ReportPage.txtCus4.Text;
            itext_4._2._0.Templates.MeasureAddress = page.ReportPage.txtCus5.Text;
            itext_4._2._0.Templates.MeasureCity = page.ReportPage.txtCus6.Text;
            // With no logo on the form, Templates.Logo is not set here.
            if (page.ReportPage.ImgLogo.Source != null)
            {
                itext_4._2._0.Templates.Logo = ImageSourceToImage(page.ReportPage.ImgLogo.Source);
            } 
        }
        /// <summary>
        /// Converts a WPF BitmapSource into a GDI+ Bitmap that owns its pixels.
        /// </summary>
        public static Bitmap BitmapSourceToBitmap2(System.Windows.Media.Imaging.BitmapSource srs)
        {
            int width = srs.PixelWidth;
            int height = srs.PixelHeight;
            // Any source format is read as Bgra32, whose bytes lie as GDI+'s Format32bppArgb reads them.
            srs = new System.Windows.Media.Imaging.FormatConvertedBitmap(srs, System.Windows.Media.PixelFormats.Bgra32, null, 0);
            // Row size in bytes: width 10 at 32 bits per pixel gives 10*((32+7)/8) = 40, a
            // multiple of 4 as GDI+ needs.
            int stride = width * ((srs.Format.BitsPerPixel + 7) / 8);
            IntPtr ptr = IntPtr.Zero;
            try
            {
                // Example: a 10 x 5 image with a stride of 40 needs a 200-byte buffer.
                ptr = Marshal.AllocHGlobal(height * stride);
                srs.CopyPixels(new System.Windows.Int32Rect(0, 0, width, height), ptr, height * stride, stride);
                // btm reads its pixels straight from ptr; the copy made inside the using block
                // owns its own memory, so the finally block may free the buffer after the return
                // value is built.
                using (var btm = new System.Drawing.Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppArgb, ptr))
                {
                    // from System.Drawing.Bitmap to System.Drawing.Bitmap 
                    return new System.Drawing.Bitmap(btm);
                }
            }
            finally
            {
                // The buffer is freed even when CopyPixels or the Bitmap constructor throws.
                if (ptr != IntPtr.Zero)
                    Marshal.FreeHGlobal(ptr);
            }
        }

       
        //报告生成
        private void btnReportCreat_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the project creation form without blocking the main window.
            itext_4._2._0.frmCreateProject frmPro = new itext_4._2._0.frmCreateProject();
            frmPro.Show();
        }
        //打开报告
        private void btnReportOpen_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reopens a saved RTF report. The report metadata sits inside the file as "subject
            // <...>", Base64 text that decodes to "key:value;" pairs. The whole file is read as
            // UTF-8 to find it. Any exception in the process ends in the catch below and is shown
            // as a message.
            try
            {
                Dictionary<string, itext_4._2._0.RmaImage> imagePaths1 = new Dictionary<string, itext_4._2._0.RmaImage>();
                Dictionary<string, string> headers1 = new Dictionary<string, string>();
                System.Windows.Forms.OpenFileDialog fld = new System.Windows.Forms.OpenFileDialog();
                fld.Filter = "*.rtf|*.rtf";
                if (fld.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string path = "";
                    Byte[] f = System.IO.File.ReadAllBytes(fld.FileName);
                    string s = System.Text.Encoding.UTF8.GetString(f);
                    if (s.IndexOf("subject <") != -1)
                    {
                        s = s.Substring(s.IndexOf("subject <"));
                        if (s.IndexOf(">") != -1)
                        {
                            int f1 = s.IndexOf(">");
                            // "subject <" is 9 characters long. Example: for "subject <xyz>", f1
                            // is 12 and Substring(9, 3) yields "xyz".
                            s = s.Substring(9, f1 - 9);
                            s = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(s));
                            // The last ';' segment is a second Base64 block holding the image
                            // list, so the pair loop stops before it.
                            string[] ss = s.Split(';');
                            Hashtable projectsHash = new Hashtable();
                            for (int i = 0; i < ss.Length - 1; i++)
                            {
                                string[] s2 = ss[i].Split(new char[] { ':' }, 2);
                                // The key ends at the first ':'; the value may hold more (a time).
                                // A duplicate key makes Hashtable.Add throw. A segment without ':'
                                // throws on s2[1].
                                projectsHash.Add(s2[0], s2[1]);

                            }
                            itext_4._2._0.Templates.clear();
                            // Type 2 is the single-image report written by setinfo; any other type
                            // goes to the multi-image frmRMA form.
                            itext_4._2._0.Templates.type = Convert.ToInt32(projectsHash["Type"]);
                            if (itext_4._2._0.Templates.type == 2)
                            {
                                string ss1 = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(ss[ss.Length - 1]));
                                //获取path路径，判断是否已经打开
                                string path1 = ss1.Split(',')[0].Split('=')[1];
                                path1 = path1.Replace("\\\\", "\\");
                                bool check = false;
                                // When the image is already open, its tab is selected and its
                                // report view shown instead of opening the file again.
                                foreach (Wpf.Controls.TabItem item in Tabcontrol.Items)
                                {
                                    if (item.Value.ToString() == path1)
                                    {
                                        check = true;
                                        Tabcontrol.SelectedItem = item;
                                        btnReport_Click_1(null, new System.Windows.RoutedEventArgs());
                                        break;
                                    }

                                }
                                if (!check)
                                {
                                    string[] paths = { path1 };
                                    // uiUpdata runs on this UI thread here, so the tab is added
                                    // before btnReport_Click_1 runs.
                                    uiUpdata(paths);
                                    btnReport_Click_1(null, new System.Windows.RoutedEventArgs());
                                }
                                TabPage page = (TabPage)Tabcontrol.SelectedContent;
                                // Confirms that the selected tab holds the report's image; when
                                // the file could not be opened, the user gets a message.
                                if (page != null && page.Value == path1)
                                {
                                    // Hashtable returns null for a missing key, so a report
                                    // lacking any of these keys throws a NullReferenceException,
                                    // caught below and shown. The keys Manufacture and ComName
                                    // differ from the Templates field names.
                                    page.ReportPage.txtData1.Text = projectsHash["ProjectName"].ToString();
                                    page.ReportPage.txtData2.Text = projectsHash["MeasurementDate"].ToString();
                                    page.ReportPage.txtData3.Text = projectsHash["ReportDate"].ToString();
                                    page.ReportPage.txtData4.Text = projectsHash["Model"].ToString();
                                    page.ReportPage.txtData5.Text = projectsHash["SerialNum"].ToString();
                                    page.ReportPage.txtData6.Text = projectsHash["Manufacture"].ToString();
                                    page.ReportPage.txtCus1.Text = projectsHash["CusName"].ToString();
                                    page.ReportPage.txtCus2.Text = projectsHash["CusAddress"].ToString();
                                    page.ReportPage.txtCus3.Text = projectsHash["CusCity"].ToString();
                                    page.ReportPage.txtCus4.Text = projectsHash["MeasureName"].ToString();
                                    page.ReportPage.txtCus5.Text = projectsHash["MeasureAddress"].ToString();
                                    page.ReportPage.txtCus6.Text = projectsHash["MeasureCity"].ToString();
                                    page.ReportPage.txtCom1.Text = projectsHash["ComName"].ToString();
                                    page.ReportPage.txtCom2.Text = projectsHash["ComAddress"].ToString();
                                    page.ReportPage.txtCom3.Text = projectsHash["ComCity"].ToString();
                                    page.ReportPage.txtCom4.Text = projectsHash["ComTel"].ToString();
                                    page.ReportPage.txtCom5.Text = projectsHash["ComEmail"].ToString();
                                    page.ReportPage.txtMeasure.Text = projectsHash["Description"].ToString();
                                    page.ReportPage.txtComment.Text = projectsHash["Comment"].ToString();
                                    string logo = projectsHash["Logo"].ToString();
                                    if (logo != "")
                                    {
                                        // The logo is stored as Base64 image bytes and converted
                                        // while the stream is still open.
                                        byte[] logoBytes = (Convert.FromBase64String(logo));
                                        using (MemoryStream fileStream = new MemoryStream(logoBytes))
                                        {
                                            System.Drawing.Image img = System.Drawing.Image.FromStream(fileStream);

                                            page.ReportPage.ImgLogo.Source = BitmapToImageSource((Bitmap)img);

                                        }
                                    }
                                    
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show(string.Format("File:{0} no exist!",path1));
                                }


                            }
                            else
                            {


                                // Multi-image report: title, font and logo go into Templates, then
                                // the image list is rebuilt.
                                itext_4._2._0.Templates.ProjectName = projectsHash["Title"].ToString();
                                itext_4._2._0.Templates.fontName = projectsHash["Font"].ToString();
                                string logo = projectsHash["Logo"].ToString();
                                if (logo != "")
                                {
                                    byte[] logoBytes = (Convert.FromBase64String(logo));
                                    using (MemoryStream fileStream = new MemoryStream(logoBytes))
                                    {
                                        System.Drawing.Image img = System.Drawing.Image.FromStream(fileStream);
                                        // A copy is kept past the using block: it owns its pixels,
                                        // while img reads from the stream disposed there.
                                        Templates.Logo = new Bitmap(img);
                                    }

                                }
                                // The decoded list has entries of the form
                                // "path=..,header=..,pos=..;", and the trailing ';' leaves an
                                // empty last element, which the Length - 1 bound skips.
                                string ss1 = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(ss[ss.Length - 1]));
                                ss = ss1.Split(';');
                                for (int i = 0; i < ss.Length - 1; i++)
                                {
                                    string[] s2 = ss[i].Split(',');
                                    path = s2[0].Split('=')[1];
                                    string header = s2[1].Split('=')[1];
                                    string pos = s2[2].Split('=')[1];
                                    path = path.Replace("\\\\", "\\");
                                    header = header.Replace("\\\\", "\\");
                                    itext_4._2._0.RmaImage img = new itext_4._2._0.RmaImage(path, header);
                                    // Both dictionaries are keyed by path, so a path listed twice
                                    // makes Add throw an ArgumentException, caught below.
                                    imagePaths1.Add(path, img);
                                    headers1.Add(path, pos);

                                }

                                // frmRMA gets the images, their positions and all the metadata,
                                // and opens without blocking the main window.
                                frmRMA F = new frmRMA(imagePaths1, headers1, projectsHash);
                                F.Show();
                            }

                        }

                    }
                }
            }
            catch (Exception iox)
            {
                // An unreadable file or malformed metadata is reported, not fatal.
                System.Windows.MessageBox.Show(iox.Message);
            }




        }

        #endregion
        /// <summary>
        /// 这里解决从外部打开时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainWindow_Loaded_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the start-up files the same way as MainWindow_addPic: each is test-opened, and
            // no duplicate check is made.
            foreach (string file in openPath)
            {
                IRPictureBoxLibrary irPic = new IRPictureBoxLibrary();
                if (irPic.OpenImage(file))
                {
                    Wpf.Controls.TabItem tab = new Wpf.Controls.TabItem();
                    tab.Value = file;
                    TextBlock txt = new TextBlock();
                    txt.Text = System.IO.Path.GetFileName(tab.Value.ToString());
                    txt.TextTrimming = TextTrimming.CharacterEllipsis;
                    txt.TextWrapping = TextWrapping.NoWrap;
                    tab.Header = txt;
                    tab.Content = new TabPage(tab.Value.ToString());
                    Tabcontrol.Items.Add(tab);
                    btnImg_Click_1(null, new System.Windows.RoutedEventArgs());
                    btnImg.IsChecked = true;
                }

            }



        }
        /// <summary>
        /// 切换标签单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tabcontrol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sets the toolbar toggles to the selected tab's saved view; an unknown Index falls
            // back to the image button.
            int index = Tabcontrol.SelectedIndex;
            if (index != -1)
            {
                TabPage page = (TabPage)((Wpf.Controls.TabItem)(Tabcontrol.Items[index])).Content;
                if (page != null)
                {
                    switch (page.Index)
                    {
                        case 0: btnImg.IsChecked = true;
                            break;
                        case 1: btnData.IsChecked = true;
                            break;
                        case 2: btnReport.IsChecked = true;
                            break;
                        default: btnImg.IsChecked = true;
                            break;
                    }
                }
            }
            
        }
        /// <summary>
        /// 关闭标签之前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Tabcontrol_TabItemClosing(object sender, TabItemCancelEventArgs e)
        {
            // The page is disposed before its tab goes, releasing its viewer; the close is never
            // cancelled here.
            TabPage page = (TabPage)e.TabItem.Content;
            page.Dispose();
        }
        /// <summary>
        /// 关闭后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tabControl_TabItemClosed(object sender, TabItemEventArgs e)
        {
            // With the last tab closed no report view remains, so the export button is hidden.
            if (Tabcontrol.Items.Count == 0)
            {
                ReportBtn.Visibility = Visibility.Hidden;
            }
        }

        private void btnHelp_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the help menu from the window resources below the button; cm_Closed unchecks
            // the toggle again, and a new Closed handler is added on each click.
            ContextMenu cm = FindResource("cmButton") as ContextMenu;
            cm.PlacementTarget = sender as System.Windows.Controls.Primitives.ButtonBase;
            cm.Placement = PlacementMode.Bottom;
            cm.Closed += new RoutedEventHandler(cm_Closed);
            cm.IsOpen = true;
        }
        void cm_Closed(object sender, RoutedEventArgs e)
        {
            btnHelp.IsChecked = false;
        }

        /// <summary>
        /// zh-CN gets the Chinese help file; every other language, zh-TW included, gets the English
        /// one.
        /// </summary>
        private void MenuItem_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            xmlConfig xConfig = new xmlConfig();
            string language=xConfig.ReadConfig("Language");
            switch (language)
            {
                case "zh-CN":                    
                    OpenHelpFile("Help_cn.chm");
                    break;
                case "en-US":                    
                    OpenHelpFile("Help_en.chm");
                    break;
                default:                    
                    OpenHelpFile("Help_en.chm");
                    break;
            }

        }
        /// <summary>
        /// 打开帮助文件
        /// </summary>
        /// <param name="fileName"></param>
        public void OpenHelpFile(string fileName)
        {

            // The path is relative to the current working directory, not the executable's folder;
            // a missing file is ignored without a message, and Process.Start opens an existing one
            // with its associated program.
            string path = Environment.CurrentDirectory + "\\HELP\\" + fileName;
            if (System.IO.File.Exists(path))
            {
                System.Diagnostics.Process.Start(path);
            }
            

        }

        private void MenuItem_Click_2(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The about window opens without blocking, and any failure is shown as the full
                // exception text.
                about2 about = new about2();
                about.Owner = this;
                about.ShowInTaskbar = false;
                about.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                about.Show();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// GetHbitmap makes a GDI copy of the bitmap. CreateBitmapSourceFromHBitmap copies those
        /// pixels again, so the handle can be deleted at once, and a failed delete raises
        /// Win32Exception. The returned source doesn't depend on the bitmap or the handle.
        /// </summary>
        public static System.Windows.Media.ImageSource BitmapToImageSource(Bitmap bitmap)
        {
            IntPtr ip = bitmap.GetHbitmap();
            System.Windows.Media.ImageSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

            if (!DeleteObject(ip))
            {
                throw new Win32Exception();
            }
            return bitmapSource;
        }

        /// <summary>
        /// Encodes the WPF image as BMP into memory and loads a GDI+ Image from it. GDI+ needs the
        /// stream open for the image's lifetime, which is why ms is not disposed here. A source
        /// that isn't a BitmapSource becomes null through "as", and BitmapFrame.Create then throws.
        /// </summary>
        private System.Drawing.Image ImageSourceToImage(ImageSource imageSource)
        {
            MemoryStream ms = new MemoryStream();

            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(imageSource as BitmapSource));
            encoder.Save(ms);
            ms.Flush();

            return System.Drawing.Image.FromStream(ms);
        }

        /// <summary>
        /// Opens the video dialog modally over the main window.
        /// </summary>
        private void btnVideo_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            TorreVex.IRVideo.VideoDialog dialog = new TorreVex.IRVideo.VideoDialog();
                dialog.Owner = this;
                dialog.ShowInTaskbar = false;
                dialog.ShowDialog();
         
        }
    }
}
