/*
 * App starts a WPF program through its own Main, which creates and runs App only when
 * SingleInstance<App>.InitializeAsFirstInstance returns true. app_Startup branches on the number
 * of arguments. With none or one it opens MainWindow, and with two it builds an RTF or PDF report
 * from a '|'-separated list of image paths. Each branch applies the stored language and skin by
 * moving a merged resource dictionary to the end of the list. StringInit then copies the localized
 * labels into static fields of RTFheard, which report generation reads.
 * SignalExternalCommandLineArgs receives later argument lists, brings the window forward and
 * either adds a picture or builds a report with the strings already loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace TorreVex
{
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Key passed to SingleInstance&lt;App&gt;.InitializeAsFirstInstance in Main; it is not
        /// used anywhere else in App.
        /// </summary>
        private const string Unique = "My_Unique_Application_String";
        /// <summary>
        /// Assigned only in the zero- and one-argument startup branches. After a two-argument
        /// report launch it stays null, and SignalExternalCommandLineArgs calls MainWindow_addPic
        /// on it.
        /// </summary>
        private static MainWindow win = null;
        /// <summary>
        /// Handles exactly zero, one or two arguments. With three or more, nothing is configured
        /// and no window is created.
        /// </summary>
        private void app_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length == 0)
            {
                xmlConfig config = new xmlConfig();
                // IniReset runs before any ReadConfig call in every branch, so the reads below
                // follow it.
                config.IniReset();
                // The window is shown before culture and skin are applied, so the dictionary
                // reordering below happens with the window already open.
                win = new MainWindow();
                win.Show();

                var language = config.ReadConfig("Language");
                // The same language string drives both the WPF resource lookup and the report
                // library's MultiLanguage.lang.
                UpdateCulture(language.ToString());
                itext_4._2._0.MultiLanguage.lang = language.ToString();

                //載入补的配置
                var skin = config.ReadConfig("Skin");
                // Convert.ToInt32 throws on a non-numeric value, and this branch has no try, so
                // the exception leaves startup. Numbers other than 0, 1 or 2 leave the skin
                // unchanged.
                UpdataSkin(Convert.ToInt32(skin));
            }
            else if (e.Args.Length == 1)
            {
                xmlConfig config = new xmlConfig();
                config.IniReset();
                // Same steps as the zero-argument branch, except the whole argument array goes to
                // the MainWindow constructor.
                win = new MainWindow(e.Args);
                win.Show();

                var language = config.ReadConfig("Language");
                UpdateCulture(language.ToString());
                itext_4._2._0.MultiLanguage.lang = language.ToString();

                //載入补的配置
                var skin = config.ReadConfig("Skin");
                UpdataSkin(Convert.ToInt32(skin));
            }
            else if (e.Args.Length == 2)
            {
                // Only the report launch catches failures, and it shows them in a message box, as
                // the same work in SignalExternalCommandLineArgs does.
                try
                {
                    xmlConfig config = new xmlConfig();
                    config.IniReset();
                    // Culture is applied before the report is built so that StringInit has already
                    // filled the RTFheard labels the report uses.
                    var language = config.ReadConfig("Language");
                    UpdateCulture(language.ToString());
                    itext_4._2._0.MultiLanguage.lang = language.ToString();

                    //載入补的配置
                    var skin = config.ReadConfig("Skin");
                    UpdataSkin(Convert.ToInt32(skin));

                    // The comparison below is exact and case-sensitive: only "rtf" gives RTF, and
                    // any other value, "RTF" included, gives PDF.
                    string Type = e.Args[0];
                    // Empty entries are dropped, so "C:\a\x.jpg||C:\b\y.jpg" yields two paths. If
                    // nothing remains, pic[0] below throws IndexOutOfRangeException, which the
                    // catch shows.
                    string[] pic = e.Args[1].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    // Passed to the report methods but never filled, so they always get an empty
                    // text dictionary here.
                    Dictionary<string, string> txtlist = new Dictionary<string, string>();
                    Dictionary<string, itext_4._2._0.RmaImage> listRmaImage = new Dictionary<string, itext_4._2._0.RmaImage>();
                    for (int i = 0; i < pic.Length; i++)
                    {
                        itext_4._2._0.RmaImage ri = new itext_4._2._0.RmaImage(pic[i], "");
                        // Image paths are the dictionary keys, so a path given twice makes Add
                        // throw ArgumentException and no report is written.
                        listRmaImage.Add(pic[i], ri);
                    }
                    // The output is named after the first image. "C:\img\shot.01.jpg" gives
                    // "shot.01.jpg", then "shot.01", with path "C:\img\", so the output is
                    // "C:\img\shot.01.pdf". A file name with no dot makes LastIndexOf return -1
                    // and Substring throw.
                    string filename_ext = Path.GetFileName(pic[0]);
                    string filename_noext = filename_ext.Substring(0, filename_ext.LastIndexOf("."));
                    string path = pic[0].Substring(0, pic[0].Length - filename_ext.Length);

                    // Created before generation and closed after it, but never shown. If
                    // generation throws, the Close call is skipped.
                    MainWindow mwnd = new MainWindow();
                    if (Type == "rtf")
                    {
                        // Savepath is static and is set before the RTFheard instance is built and
                        // run, so the path must be assigned first.
                        itext_4._2._0.Templates.Savepath = path + filename_noext + ".rtf";
                        itext_4._2._0.RTFheard rtf = new itext_4._2._0.RTFheard();
                        rtf.CreateRTF2(listRmaImage, txtlist);
                    }
                    else
                    {
                        itext_4._2._0.Templates.Savepath = path + filename_noext + ".pdf";
                        itext_4._2._0.RTFheard rtf = new itext_4._2._0.RTFheard();
                        rtf.CreatePDF2(listRmaImage, txtlist);
                    }
                    mwnd.Close();
                }
                catch (Exception ex)
                {
                    // ex.ToString() shows the exception type, message and stack trace.
                    MessageBox.Show(ex.ToString());
                }
            }

        }

        //更新語言顯示的部分
        public static void UpdateCulture(string LanguageType)
        {
            // Searches a copy of the merged dictionaries, so the live collection can be changed
            // below without disturbing the lookup.
            List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();

            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }

            string requestedCulture = string.Format("pack://siteOfOrigin:,,,/{0}/{1}.xaml", LanguageType.Substring(0, 2), LanguageType);
            // The match is an exact ordinal comparison against each dictionary's
            // Source.OriginalString, so it must be written exactly as the string above.
            var resourceDictionary =
                dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));

            if (resourceDictionary == null)
            {
                // Fallback when the requested language has no loaded dictionary.
                requestedCulture = "Resource/en-US.xaml";
                resourceDictionary =
                    dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            }

            // WPF gives later merged dictionaries precedence, so removing and re-adding puts this
            // language's keys in front of the others. If neither dictionary is found, the order is
            // left as it is, but StringInit still runs.
            if (resourceDictionary != null)
            {
                Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }

            //讀取字串
            StringInit();
        }

        //改變皮膚
        public static void UpdataSkin(int Type)
        {
            // Uses the same move-to-end method as UpdateCulture to make one skin dictionary win
            // lookups.
            List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();

            foreach (ResourceDictionary dictionary in System.Windows.Application.Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }

            string SkinPath = "";
            // Only 0, 1 and 2 map to a skin file. Any other value leaves SkinPath empty, so no
            // merged dictionary matches and the skin stays as it is.
            switch (Type)
            {
                case 0:
                    SkinPath = "SkinGray.xaml";
                    break;
                case 1:
                    SkinPath = "SkinBlue.xaml";
                    break;
                case 2:
                    SkinPath = "SkinDeepBlue.xaml";
                    break;
            }
            // Skin paths are compared as bare file names, for example "SkinBlue.xaml", against
            // Source.OriginalString.
            var resourceDictionary =
                dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(SkinPath));
            if (resourceDictionary != null)
            {
                //移除
                Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }

            return;
        }

        //字串初始化
        public static void StringInit()
        {
            // Each label is read from the resource currently winning the lookup, so this must run
            // after the language dictionary has been moved. A missing key gives null, and a
            // non-string value makes the cast throw InvalidCastException.
            itext_4._2._0.RTFheard.strMeasurementDate = (String)System.Windows.Application.Current.Resources["strMeasurementDate"];
            itext_4._2._0.RTFheard.strReportDate = (String)System.Windows.Application.Current.Resources["strReportDate"];
            itext_4._2._0.RTFheard.strDataReport = (String)System.Windows.Application.Current.Resources["strDataReport"];

            itext_4._2._0.RTFheard.strMeasureName = ((String)System.Windows.Application.Current.Resources["strMeasureName"]);
            itext_4._2._0.RTFheard.strMeasureAddress = ((String)System.Windows.Application.Current.Resources["strMeasureAddress"]);
            itext_4._2._0.RTFheard.strMeasureCity = ((String)System.Windows.Application.Current.Resources["strMeasureCity"]);
            itext_4._2._0.RTFheard.strProjectTitle = ((String)System.Windows.Application.Current.Resources["strProjectTitle"]);
            itext_4._2._0.RTFheard.strTempDiffValue = ((String)System.Windows.Application.Current.Resources["strTempDiffValue"]);
            itext_4._2._0.RTFheard.strAvgValue = ((String)System.Windows.Application.Current.Resources["strAvgValue"]);
            itext_4._2._0.RTFheard.strDescription = ((String)System.Windows.Application.Current.Resources["strDescription"]);
            itext_4._2._0.RTFheard.strModel = ((String)System.Windows.Application.Current.Resources["strModel"]);
            itext_4._2._0.RTFheard.strManufacture = ((String)System.Windows.Application.Current.Resources["strManufacture"]);
            itext_4._2._0.RTFheard.strInstrument = ((String)System.Windows.Application.Current.Resources["strInstrument"]);
            itext_4._2._0.RTFheard.strSerial = ((String)System.Windows.Application.Current.Resources["strSerial"]);
            itext_4._2._0.RTFheard.strComInfo = ((String)System.Windows.Application.Current.Resources["strComInfo"]);
            itext_4._2._0.RTFheard.strComName = ((String)System.Windows.Application.Current.Resources["strComName"]);
            itext_4._2._0.RTFheard.strComAddress = ((String)System.Windows.Application.Current.Resources["strComAddress"]);
            itext_4._2._0.RTFheard.strComCity = ((String)System.Windows.Application.Current.Resources["strComCity"]);
            itext_4._2._0.RTFheard.strComTel = ((String)System.Windows.Application.Current.Resources["strComTel"]);
            itext_4._2._0.RTFheard.strComMail = ((String)System.Windows.Application.Current.Resources["strComMail"]);
            itext_4._2._0.RTFheard.strOperator = ((String)System.Windows.Application.Current.Resources["strOperator"]);
            itext_4._2._0.RTFheard.strCusInfo = ((String)System.Windows.Application.Current.Resources["strCusInfo"]);
            itext_4._2._0.RTFheard.strCusName = ((String)System.Windows.Application.Current.Resources["strCusName"]);
            itext_4._2._0.RTFheard.strCusAddress = ((String)System.Windows.Application.Current.Resources["strCusAddress"]);
            itext_4._2._0.RTFheard.strCusCity = ((String)System.Windows.Application.Current.Resources["strCusCity"]);
            itext_4._2._0.RTFheard.strCusTel = ((String)System.Windows.Application.Current.Resources["strCusTel"]);
            itext_4._2._0.RTFheard.strCusFax = ((String)System.Windows.Application.Current.Resources["strCusFax"]);
            itext_4._2._0.RTFheard.strCusMail = ((String)System.Windows.Application.Current.Resources["strCusMail"]);
            itext_4._2._0.RTFheard.strThermalImage = ((String)System.Windows.Application.Current.Resources["strThermalImage"]);
            itext_4._2._0.RTFheard.strVisibleImage = ((String)System.Windows.Application.Current.Resources["strVisibleImage"]);

            itext_4._2._0.RTFheard.strGeneral = ((String)System.Windows.Application.Current.Resources["strGeneral"]);
            itext_4._2._0.RTFheard.strFileName = ((String)System.Windows.Application.Current.Resources["strFileName"]);
            itext_4._2._0.RTFheard.strEmis = ((String)System.Windows.Application.Current.Resources["strEmis"]);
            itext_4._2._0.RTFheard.strSaveDate = ((String)System.Windows.Application.Current.Resources["strSaveDate"]);
            itext_4._2._0.RTFheard.strAmbient = ((String)System.Windows.Application.Current.Resources["strAmbient"]);
            itext_4._2._0.RTFheard.strSaveHour = ((String)System.Windows.Application.Current.Resources["strSaveHour"]);
            itext_4._2._0.RTFheard.strRelf = ((String)System.Windows.Application.Current.Resources["strRelf"]);

            itext_4._2._0.RTFheard.strMaxTemp = ((String)System.Windows.Application.Current.Resources["strMaxTemp"]);
            itext_4._2._0.RTFheard.strHum = ((String)System.Windows.Application.Current.Resources["strHum"]);
            itext_4._2._0.RTFheard.strMinTemp = ((String)System.Windows.Application.Current.Resources["strMinTemp"]);
            itext_4._2._0.RTFheard.strDistance = ((String)System.Windows.Application.Current.Resources["strDistance"]);

            itext_4._2._0.RTFheard.strComments = ((String)System.Windows.Application.Current.Resources["strComments"]);
            itext_4._2._0.RTFheard.strMaxValue = ((String)System.Windows.Application.Current.Resources["strMaxValue"]);
            itext_4._2._0.RTFheard.strMinValue = ((String)System.Windows.Application.Current.Resources["strMinValue"]);

            itext_4._2._0.RTFheard.strAdvanced = ((String)System.Windows.Application.Current.Resources["strAdvanced"]);
            itext_4._2._0.RTFheard.strDetails = ((String)System.Windows.Application.Current.Resources["strDetails"]);
            itext_4._2._0.RTFheard.strObjName = ((String)System.Windows.Application.Current.Resources["strObjName"]);
            itext_4._2._0.RTFheard.strTemp = ((String)System.Windows.Application.Current.Resources["strTemp"]);
            itext_4._2._0.RTFheard.strEmis2 = ((String)System.Windows.Application.Current.Resources["strEmis2"]);
            itext_4._2._0.RTFheard.strRelf2 = ((String)System.Windows.Application.Current.Resources["strRelf2"]);
            itext_4._2._0.RTFheard.strAmbient2 = ((String)System.Windows.Application.Current.Resources["strAmbient2"]);
            itext_4._2._0.RTFheard.strDistance2 = ((String)System.Windows.Application.Current.Resources["strDistance2"]);
            itext_4._2._0.RTFheard.strHum2 = ((String)System.Windows.Application.Current.Resources["strHum2"]);

            //Icon的字
            itext_4._2._0.RTFheard.strPoint = ((String)System.Windows.Application.Current.Resources["strPoint"]);
            itext_4._2._0.RTFheard.strLine = ((String)System.Windows.Application.Current.Resources["strLine"]);
            itext_4._2._0.RTFheard.strArea = ((String)System.Windows.Application.Current.Resources["strArea"]);
            itext_4._2._0.RTFheard.strModel = ((String)System.Windows.Application.Current.Resources["strModel"]);
            itext_4._2._0.RTFheard.strTempDiff = ((String)System.Windows.Application.Current.Resources["strTempDiff"]);
            itext_4._2._0.RTFheard.strStart = ((String)System.Windows.Application.Current.Resources["strStart"]);
            itext_4._2._0.RTFheard.strEnd = ((String)System.Windows.Application.Current.Resources["strEnd"]);
        }

        //Reference API
        [System.Runtime.InteropServices.DllImport("User32", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern IntPtr FindWindow(string cls, string win);
        [System.Runtime.InteropServices.DllImport("User32")]
        private static extern IntPtr SetForegroundWindow(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("User32")]
        private static extern bool IsIconic(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("User32")]
        private static extern bool OpenIcon(IntPtr hWnd);
        //Reference API
        private static void ActivateOtherWindow()
        {
            // Finds the first top-level window whose title is exactly "MainWindow", with no class
            // filter. If none is found, nothing happens.
            IntPtr other = FindWindow(null, "MainWindow");
            if (other != IntPtr.Zero)
            {
                // The window is brought forward first, then restored with OpenIcon only if it is
                // minimized.
                SetForegroundWindow(other);
                if (IsIconic(other))
                    OpenIcon(other);
            }
        }
        
        /// <summary>
        /// WPF requires the UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Make sure there's only one instance.
            if (SingleInstance<App>.InitializeAsFirstInstance(Unique))
            {
                // Runs only when InitializeAsFirstInstance returns true; otherwise Main returns
                // without creating App.
                App app = new App();
                app.InitializeComponent();
                app.Run();

                // Allow single instance code to perform cleanup operations
                SingleInstance<App>.Cleanup();
            }
        }

        #region ISingleInstanceApp Members

        /// <summary>
        /// Element 0 of args is never read, so the indices here are one higher than those of e.Args
        /// in app_Startup. Any count other than 2 or 3 only activates the window, and true is
        /// returned every time.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            ActivateOtherWindow();

            // With two items, args[1] goes to win.MainWindow_addPic.
            if (args.Count == 2)
            {
                //打開檔案
                win.MainWindow_addPic(args[1]);
            }
            else if (args.Count == 3)
            {
                // As in the report launch, a failure is shown and the running copy goes on.
                try
                {
                    // Repeats the report launch of app_Startup, but without reloading language or
                    // skin and without the hidden MainWindow. The labels from the last StringInit
                    // are used.
                    string Type = args[1];
                    string[] pic = args[2].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    Dictionary<string, string> txtlist = new Dictionary<string, string>();
                    Dictionary<string, itext_4._2._0.RmaImage> listRmaImage = new Dictionary<string, itext_4._2._0.RmaImage>();
                    for (int i = 0; i < pic.Length; i++)
                    {
                        itext_4._2._0.RmaImage ri = new itext_4._2._0.RmaImage(pic[i], "");
                        listRmaImage.Add(pic[i], ri);
                    }
                    // Names the output after the first image in the same way as the report launch,
                    // for example "D:\p\a.jpg" gives "D:\p\a.rtf" or "D:\p\a.pdf".
                    string filename_ext = Path.GetFileName(pic[0]);
                    string filename_noext = filename_ext.Substring(0, filename_ext.LastIndexOf("."));
                    string path = pic[0].Substring(0, pic[0].Length - filename_ext.Length);

                    if (Type == "rtf")
                    {
                        itext_4._2._0.Templates.Savepath = path + filename_noext + ".rtf";
                        itext_4._2._0.RTFheard rtf = new itext_4._2._0.RTFheard();
                        rtf.CreateRTF2(listRmaImage, txtlist);
                    }
                    else
                    {
                        itext_4._2._0.Templates.Savepath = path + filename_noext + ".pdf";
                        itext_4._2._0.RTFheard rtf = new itext_4._2._0.RTFheard();
                        rtf.CreatePDF2(listRmaImage, txtlist);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

            return true;
        }

        #endregion
    }
}
