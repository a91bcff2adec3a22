/*
 * Code-behind for the settings window, which shows and edits the stored application options. On
 * load it reads each key through xmlConfig and maps the stored strings onto combo box indexes,
 * colour pickers and check boxes. A change of language or skin is applied at once through App, and
 * picking a colour paints the related button. On close every choice is written back through
 * xmlConfig, with each index turned back into the same string, and the temperature and length
 * units are also copied into static fields on Templates. The string-to-index tables in
 * Window_Loaded_1, cboLanguage_SelectionChanged_1 and Window_Closed_1 must stay in step with one
 * another.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using itext_4._2._0;
using WinForm = System.Windows.Forms;

namespace TorreVex
{
    /// <summary>
    /// SetDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SetDialog : Window
    {

        public SetDialog()
        {
            InitializeComponent();
        }

        //Title Toolbar Function(Bellow Some Mouse Event)
        //Only Title Toolbar can Drag Window
        private void lblTile_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left mouse button is down, so presses of other
            // buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
      
        private void Window_Loaded_1(object sender, RoutedEventArgs e)//Window Load Event
        {           
            // A fresh xmlConfig is used, and ReadConfig is called once per key.
            xmlConfig xmlconfig = new xmlConfig();
            string Config;//Config Var

            Config = xmlconfig.ReadConfig("Language");
            // A stored value that matches no case leaves SelectedIndex as it was. Setting
            // SelectedIndex raises SelectionChanged when the index actually changes, so any
            // handler on the combo box already runs while the window is loading.
            switch (Config)
            {
                case "en-US":
                    cboLanguage.SelectedIndex = 0;
                    break;
                case "zh-CN":
                    cboLanguage.SelectedIndex = 1;
                    break;
                case "zh-TW":
                    cboLanguage.SelectedIndex = 2;
                    break;
                case "de":
                    cboLanguage.SelectedIndex = 3;
                    break;
                case "ko-KR":
                    cboLanguage.SelectedIndex = 4;
                    break;
                case "ru-RU":
                    cboLanguage.SelectedIndex = 5;
                    break;
                case "es":
                    cboLanguage.SelectedIndex = 6;
                    break;
            }
            

           Config = xmlconfig.ReadConfig("Skin");//Select skin
            // The skin is stored as a digit string equal to its index, e.g. "2" selects index 2.
            switch (Config)
            {
                case "0":
                    cboSkin.SelectedIndex = 0;
                    break;
                case "1":
                    cboSkin.SelectedIndex = 1;
                    break;
                case "2":
                    cboSkin.SelectedIndex = 2;
                    break;
            }


            Config = xmlconfig.ReadConfig("TempUnit");//Select temperature unit
            // The unit symbols here must match exactly, including the degree sign, the strings
            // Window_Closed_1 writes.
            switch (Config)
            {
                case "°C":
                    cboTempUnit.SelectedIndex = 0;
                    break;
                case "°F":
                    cboTempUnit.SelectedIndex = 1;
                    break;
                case "K":
                    cboTempUnit.SelectedIndex = 2;
                    break;
            }

            Config = xmlconfig.ReadConfig("LengthUnit");
            switch (Config)
            {
                case "m":
                    cboLengthUnit.SelectedIndex = 0;
                    break;
                case "ft":
                    cboLengthUnit.SelectedIndex = 1;
                    break;
            }
          
            Config = xmlconfig.ReadConfig("BorderColor"); //Select border color
            // Colours are stored as text that ColorConverter parses, such as the "#AARRGGBB" form
            // written on close. A value it cannot parse throws here, and the rest of the loading
            // stops.
            ColorPicker5.SelectedColor = (Color)ColorConverter.ConvertFromString(Config);
            Config = xmlconfig.ReadConfig("MaxTempColor");//Select max temperature color
            ColorPicker3.SelectedColor = (Color)ColorConverter.ConvertFromString(Config);
            Config = xmlconfig.ReadConfig("MinTempColor");//Select min temperature color
            ColorPicker4.SelectedColor = (Color)ColorConverter.ConvertFromString(Config);
            Config = xmlconfig.ReadConfig("SelectColor");//Select color
            ColorPicker1.SelectedColor = (Color)ColorConverter.ConvertFromString(Config);
            Config = xmlconfig.ReadConfig("UnSelColor");//Unselect color
            ColorPicker2.SelectedColor = (Color)ColorConverter.ConvertFromString(Config);

            // Convert.ToBoolean accepts "True" or "False" in any letter case, which is what
            // bool?.ToString writes on close. A null string gives false.
            chkLock.IsChecked = Convert.ToBoolean(xmlconfig.ReadConfig("Lock"));
            chkShowTemp.IsChecked = Convert.ToBoolean(xmlconfig.ReadConfig("ShowTemp"));
            chkMaxTemp.IsChecked = Convert.ToBoolean(xmlconfig.ReadConfig("ShowMaxMinTemp"));
            
        }

        private void cboLanguage_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // The index picks a culture name. lang is assigned before the loop, so every getNames
            // call over the open Windows Forms forms runs after the new value is in place. An
            // index of -1 matches no case and changes nothing.
            switch (cboLanguage.SelectedIndex)
            {
                case 0:
                    App.UpdateCulture("en-US");
                    itext_4._2._0.MultiLanguage.lang = "en-US";
                    foreach (WinForm.Form oFrm in WinForm.Application.OpenForms)
                    {
                        itext_4._2._0.MultiLanguage.getNames(oFrm);
                    }
                    break;
                case 1:
                    App.UpdateCulture("zh-CN");
                    itext_4._2._0.MultiLanguage.lang = "zh-CN";
                    foreach (WinForm.Form oFrm in WinForm.Application.OpenForms)
                    {
                        itext_4._2._0.MultiLanguage.getNames(oFrm);
                    }
                    break;
                case 2:
                    App.UpdateCulture("zh-TW");
                    itext_4._2._0.MultiLanguage.lang = "zh-TW";
                    foreach (WinForm.Form oFrm in WinForm.Application.OpenForms)
                    {
                        itext_4._2._0.MultiLanguage.getNames(oFrm);
                    }
                    break;
                case 3:
                    App.UpdateCulture("de");
                    itext_4._2._0.MultiLanguage.lang = "de";
                    foreach (WinForm.Form oFrm in WinForm.Application.OpenForms)
                    {
                        itext_4._2._0.MultiLanguage.getNames(oFrm);
                    }
                    break;
                case 4:
                    App.UpdateCulture("ko-KR");
                    itext_4._2._0.MultiLanguage.lang = "ko-KR";
                    foreach (WinForm.Form oFrm in WinForm.Application.OpenForms)
                    {
                        itext_4._2._0.MultiLanguage.getNames(oFrm);
                    }
                    break;
                case 5:
                    App.UpdateCulture("ru-RU");
                    itext_4._2._0.MultiLanguage.lang = "ru-RU";
                    foreach (WinForm.Form oFrm in WinForm.Application.OpenForms)
                    {
                        itext_4._2._0.MultiLanguage.getNames(oFrm);
                    }
                    break;
                case 6:
                    App.UpdateCulture("es");
                    itext_4._2._0.MultiLanguage.lang = "es";
                    foreach (WinForm.Form oFrm in WinForm.Application.OpenForms)
                    {
                        itext_4._2._0.MultiLanguage.getNames(oFrm);
                    }
                    break;
            }
        }

        private void Window_Closed_1(object sender, EventArgs e)
        {            
            // Settings are saved only here. Because this is the Closed event, they are written
            // however the window is closed, not only through btnSetClose.
            xmlConfig xmlconfig = new xmlConfig();

            // Each index maps back to the string Window_Loaded_1 looks for. For example, index 4
            // writes "ko-KR", which the next load turns back into index 4.
            switch (cboLanguage.SelectedIndex)
            {
                case 0:
                    xmlconfig.WriteConfig("Language", "en-US");
                    break;
                case 1:
                    xmlconfig.WriteConfig("Language", "zh-CN");
                    break;
                case 2:
                    xmlconfig.WriteConfig("Language", "zh-TW");
                    break;
                case 3:
                    xmlconfig.WriteConfig("Language", "de");
                    break;
                case 4:
                    xmlconfig.WriteConfig("Language", "ko-KR");
                    break;
                case 5:
                    xmlconfig.WriteConfig("Language", "ru-RU");
                    break;
                case 6:
                    xmlconfig.WriteConfig("Language", "es");
                    break;
            }
            switch (cboSkin.SelectedIndex)
            {
                case 0:
                    xmlconfig.WriteConfig("Skin", "0");
                    break;
                case 1:
                    xmlconfig.WriteConfig("Skin", "1");
                    break;
                case 2:
                    xmlconfig.WriteConfig("Skin", "2");
                    break;
            }
            // Unit changes take effect only at close. Besides being saved, the symbol is copied
            // into Templates.TempUnit and Templates.PdfTempUnit, which nothing in this window sets
            // while the combo box changes.
            switch (cboTempUnit.SelectedIndex)
            {
                case 0:
                    xmlconfig.WriteConfig("TempUnit", "°C");
                    itext_4._2._0.Templates.TempUnit = "°C";
                    itext_4._2._0.Templates.PdfTempUnit = "°C";
                    break;
                case 1:
                    xmlconfig.WriteConfig("TempUnit", "°F");
                    itext_4._2._0.Templates.TempUnit = "°F";
                    itext_4._2._0.Templates.PdfTempUnit = "°F";
                    break;
                case 2:
                    xmlconfig.WriteConfig("TempUnit", "K");
                    itext_4._2._0.Templates.TempUnit = "K";
                    itext_4._2._0.Templates.PdfTempUnit = "K";
                    break;
            }
            // The length unit follows the same pattern: it is saved and copied into
            // Templates.LengthUnit at close only.
            switch (cboLengthUnit.SelectedIndex)
            {
                case 0:
                    xmlconfig.WriteConfig("LengthUnit", "m");
                    itext_4._2._0.Templates.LengthUnit = "m";
                    break;
                case 1:
                    xmlconfig.WriteConfig("LengthUnit", "ft");
                    itext_4._2._0.Templates.LengthUnit = "ft";
                    break;
            }
            // Colours are taken from the buttons' Background brushes, not from the pickers. A
            // SolidColorBrush prints as "#AARRGGBB", e.g. opaque red as "#FFFF0000", which is the
            // form ColorConverter reads back on load.
            xmlconfig.WriteConfig("BorderColor", btnBorderColor.Background.ToString());
            xmlconfig.WriteConfig("SelectColor", btnSelColor.Background.ToString());
            xmlconfig.WriteConfig("UnSelColor", btnUnSelColor.Background.ToString());
            xmlconfig.WriteConfig("MaxTempColor", btnMaxColor.Background.ToString());
            xmlconfig.WriteConfig("MinTempColor", btnMinColor.Background.ToString());
            // IsChecked is a bool?, so ToString gives "True" for a checked box and "False" for a
            // cleared one.
            xmlconfig.WriteConfig("Lock", chkLock.IsChecked.ToString());
            xmlconfig.WriteConfig("ShowTemp", chkShowTemp.IsChecked.ToString());
            xmlconfig.WriteConfig("ShowMaxMinTemp", chkMaxTemp.IsChecked.ToString());
        }

        /// <summary>
        /// Each colour button opens its popup (IsOpen is bound to the button's IsChecked). The
        /// colour picked there, or set by Window_Loaded_1 from the config, becomes the button's
        /// Background, which Window_Closed_1 saves, and the popup closes. The buttons start White,
        /// the picker's own first colour, because setting that colour raises no change.
        /// </summary>
        private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            // The picker's logical Parent must be a Popup, and that popup's PlacementTarget must
            // be a Control; otherwise these casts throw.
            Popup popup = (Popup)((FrameworkElement)sender).Parent;
            ((Control)popup.PlacementTarget).Background = new SolidColorBrush(e.NewValue);
            // Closing the popup also hides the picker as soon as a colour is chosen.
            popup.IsOpen = false;
        }

        private void cboSkin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The skin index is passed straight to App.UpdataSkin, and the same number is saved as
            // text on close.
            switch (cboSkin.SelectedIndex)
            {
                case 0:
                    App.UpdataSkin(0);
                    break;
                case 1:
                    App.UpdataSkin(1);
                    break;
                case 2:
                    App.UpdataSkin(2);
                    break;
            }
        }

   
        
    }
}
