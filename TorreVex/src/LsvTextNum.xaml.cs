/*
 * Numeric entry control with a display mode (lbl visible) and an edit mode (textNum plus add and
 * subtract buttons). Double-clicking lbl enters edit mode; Return, double-clicking the text box or
 * the mouse leaving the control returns to display mode. The value lives in the Num dependency
 * property, and setting it through its CLR property calls refresh, which rewrites textNum as the
 * formatted number plus an optional Unit and raises numChange. The step buttons and losing focus
 * parse the typed text, clamp it to MinNum..MaxNum and step by Size, while the key handler admits
 * only digits, one point and one minus sign.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace TorreVex
{
    /// <summary>
    /// LSV数值输入框
    /// </summary>
    public partial class LsvTextNum : UserControl, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// 值改变
        /// </summary>
        public delegate void NumChange();

        /// <summary>
        /// Selection flag whose CLR setter also raises PropertyChanged; it is not used by the
        /// control's own logic.
        /// </summary>
        public static readonly DependencyProperty IsSelectProperty = DependencyProperty
            .Register("IsSelect", typeof(bool), typeof(LsvTextNum), new UIPropertyMetadata(false));

        /// <summary>
        /// 当前数值
        /// </summary>
        public static readonly DependencyProperty NumProperty = DependencyProperty.
            Register("Num", typeof(float), typeof(LsvTextNum), new UIPropertyMetadata(0f));

        /// <summary>
        /// Unit text shown after a space in textNum by refresh and stripped again in
        /// textNum_LostFocus before parsing.
        /// </summary>
        public static readonly DependencyProperty UnitProperty = DependencyProperty.
            Register("Unit", typeof(string), typeof(LsvTextNum), new UIPropertyMetadata(null));

        /// <summary>
        /// 最大数值
        /// </summary>
        public static readonly DependencyProperty MaxNumProperty = DependencyProperty.
            Register("MaxNum", typeof(float), typeof(LsvTextNum), new UIPropertyMetadata(0f));

        /// <summary>
        /// 最小数值
        /// </summary>
        public static readonly DependencyProperty MinNumProperty = DependencyProperty.
            Register("MinNum", typeof(float), typeof(LsvTextNum), new UIPropertyMetadata(0f));

        /// <summary>
        /// 步进大小
        /// </summary>
        public static readonly DependencyProperty SizeProperty = DependencyProperty.
            Register("Size", typeof(float), typeof(LsvTextNum), new UIPropertyMetadata(0f));

        /// <summary>
        /// Format string passed to float.ToString in refresh; with null the default float
        /// formatting is used.
        /// </summary>
        public static readonly DependencyProperty formatProperty = DependencyProperty.Register("format",
            typeof(string), typeof(LsvTextNum), new UIPropertyMetadata(null));


        bool m_disposed;
        /// <summary>
        /// Private backing delegate for the public numChange event; refresh invokes it after each
        /// Num or Unit assignment made through the CLR properties.
        /// </summary>
        event NumChange numChanged;

        /// <summary>
        /// Starts in display mode: the text box, both step buttons and the border are hidden,
        /// leaving lbl visible; lbl_MouseDown_1 later shows all but the border.
        /// </summary>
        public LsvTextNum()
        {
            this.InitializeComponent();
            this.textNum.Visibility = Visibility.Hidden;
            this.btnAdd.Visibility = Visibility.Hidden;
            this.btnSub.Visibility = Visibility.Hidden;
            this.border.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Each subscriber is wrapped in a new NumChange and stored in numChanged, which refresh
        /// calls with no arguments.
        /// </summary>
        public event NumChange numChange
        {
            add
            {
                numChanged += new NumChange(value);
            }
            remove
            {
                numChanged -= new NumChange(value);
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelect
        {
            get { return (bool)GetValue(IsSelectProperty); }
            set
            {
                SetValue(IsSelectProperty, value);
                // Only IsSelect raises PropertyChanged. A SetValue from a binding or style skips
                // this CLR setter, so nothing is raised in that case.
                notifyPropertyChanged("IsSelect");
            }
        }

        /// <summary>
        /// 数值
        /// </summary>
        public float Num
        {
            get { return (float)GetValue(NumProperty); }
            set
            {
                // The setter does not clamp to MinNum or MaxNum; only the step buttons,
                // textNum_LostFocus and the MaxNum and MinNum setters do. refresh runs on every
                // assignment, even of an equal value, so numChange fires each time.
                SetValue(NumProperty, value);
                refresh();
            }
        }

        private void refresh()
        {
            // With Unit null the text is the bare number; otherwise a space and the unit follow.
            // For example, Num 2.5, format "F1" and Unit "mm" give "2.5 mm".
            if (this.Unit == null)
            {
                this.textNum.Text = Num.ToString(format);

                if (numChanged != null)
                {
                    numChanged();
                }

            }
            else
            {
                this.textNum.Text = Num.ToString(format) + " " + Unit;

                if (numChanged != null)
                {
                    numChanged();
                }
            }
        }

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set
            {
                SetValue(UnitProperty, value);
                refresh();
            }
        }

        /// <summary>
        /// 最大数值
        /// </summary>
        public float MaxNum
        {
            get { return (float)GetValue(MaxNumProperty); }
            set
            {
                SetValue(MaxNumProperty, value);
                // Lowers Num to the new maximum only when Num is above it, which goes through the
                // Num setter and so refreshes the text and fires numChange.
                maxCallBack();
            }
        }

        private void maxCallBack()
        {
            if (Num > MaxNum)
            {
                Num = MaxNum;
            }
        }

        /// <summary>
        /// Mirror of maxCallBack: raises Num to MinNum only when it is below it.
        /// </summary>
        private void minCallBack()
        {
            if (Num < MinNum)
            {
                Num = MinNum;
            }
        }

        /// <summary>
        /// 最小数值
        /// </summary>
        public float MinNum
        {
            get { return (float)GetValue(MinNumProperty); }
            set
            {
                SetValue(MinNumProperty, value);
                minCallBack();
            }
        }

        /// <summary>
        /// 步进大小
        /// </summary>
        public float Size
        {
            get { return (float)GetValue(SizeProperty); }
            // Amount added or subtracted per button click; with the default 0 a click only
            // re-clamps the typed value.
            set { SetValue(SizeProperty, value); }
        }

        public string format
        {
            get { return (string)GetValue(formatProperty); }
            set { SetValue(formatProperty, value); }
        }

        /// <summary>
        /// Reads the typed text first so unsaved edits count. A parse failure reassigns Num to
        /// itself, which reruns refresh and restores the text; while a Unit is shown the text
        /// carries the suffix and fails to parse, so the stored Num is used. A success is clamped
        /// to MaxNum and then to MinNum, so MinNum wins if the limits cross. The value then steps
        /// up by Size, capped at MaxNum: MinNum 0, MaxNum 10, Size 3 and text "9" give 9, then 12
        /// &gt; 10, so Num becomes 10. Each assignment fires numChange.
        /// </summary>
        private void btnAdd_Click_1(object sender, RoutedEventArgs e)
        {
            double tmpNum = 0;
            if (!double.TryParse(textNum.Text, out tmpNum))
            {
                Num = Num;
            }
            else
            {
                Num = (float)tmpNum > MaxNum ? MaxNum : (float)tmpNum;
                Num = Num < MinNum ? MinNum : Num;
            }

            if (Num + Size > MaxNum)
            {
                Num = MaxNum;
            }
            else
            {
                Num = Num + Size;
            }
        }

        /// <summary>
        /// Same parse-and-clamp step as btnAdd_Click_1, then steps down by Size with MinNum as the
        /// floor. For example, MinNum 0, Size 3 and Num 2 give -1 &lt; 0, so Num becomes 0.
        /// </summary>
        private void btnSub_Click_1(object sender, RoutedEventArgs e)
        {
            double tmpNum = 0;
            if (!double.TryParse(textNum.Text, out tmpNum))
            {
                Num = Num;
            }
            else
            {
                Num = (float)tmpNum > MaxNum ? MaxNum : (float)tmpNum;
                Num = Num < MinNum ? MinNum : Num;
            }

            if (Num - Size < MinNum)
            {
                Num = MinNum;
            }
            else
            {
                Num = Num - Size;
            }
        }

        /// <summary>
        /// Runs refresh once loaded so textNum shows the formatted value and Unit even when Num
        /// kept its default and was never set through the property.
        /// </summary>
        private void UserControl_Loaded_1(object sender, RoutedEventArgs e)
        {
            refresh();
        }

        /// <summary>
        /// Return leaves edit mode. Numpad digits, Decimal and Subtract pass with Handled false, as
        /// do main-row digits, period and minus when the modifiers are not exactly Shift. A second
        /// point or minus is refused, judged by whether the text already contains one anywhere.
        /// Every other key is marked handled.
        /// </summary>
        private void textNum_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textchange = sender as TextBox;
            if (e.Key == Key.Return)
            {
                this.lbl.Visibility = Visibility.Visible;
                this.textNum.Visibility = Visibility.Hidden;
                this.btnAdd.Visibility = Visibility.Hidden;
                this.btnSub.Visibility = Visibility.Hidden;
            }
            else if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal ||
                 e.Key == Key.Subtract)
            {
                if (textchange.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                }
                else if (textchange.Text.Contains("-") && e.Key == Key.Subtract)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key == Key.OemPeriod || e.Key == Key.OemMinus) && e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
            {
                if (textchange.Text.Contains(".") && e.Key == Key.OemPeriod)
                {
                    e.Handled = true;
                }
                else if (textchange.Text.Contains("-") && e.Key == Key.OemMinus)
                {
                    e.Handled = true;
                }
                else e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void textNum_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Hooks textNum_PreviewMouseDown back on so the next click into the box acts as a focus
        /// request. It then strips the Unit text, and parses and clamps the rest as the step
        /// buttons do; on a parse failure Num = Num rewrites the text from the stored value.
        /// </summary>
        private void textNum_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textchange = sender as TextBox;
            textchange.PreviewMouseDown += new MouseButtonEventHandler(textNum_PreviewMouseDown);
            double tmpNum = 0;

            if (!string.IsNullOrEmpty(Unit))
            {
                textNum.Text = textNum.Text.Replace(Unit, "");
            }

            if (!double.TryParse(textNum.Text, out tmpNum))
            {
                Num = Num;
            }
            else
            {
                Num = (float)tmpNum > MaxNum ? MaxNum : (float)tmpNum;
                Num = Num < MinNum ? MinNum : Num;
            }
        }

        /// <summary>
        /// Dispose pattern with no resources to release: only m_disposed is set, and
        /// SuppressFinalize stops the finalizer from running afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                }
                m_disposed = true;
            }
        }

        ~LsvTextNum()
        {
            Dispose(false);
        }

        private void textNum_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            this.lbl.Visibility = Visibility.Visible;
            this.textNum.Visibility = Visibility.Hidden;
            this.btnAdd.Visibility = Visibility.Hidden;
            this.btnSub.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Focuses the box and marks the click handled, so the click does not place a caret and
        /// undo the SelectAll in textNum_GotFocus_1.
        /// </summary>
        private void textNum_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textchange = sender as TextBox;
            textchange.Focus();
            e.Handled = true;
        }

        /// <summary>
        /// Selects the whole text on focus and detaches the preview handler so later clicks place
        /// the caret normally; textNum_LostFocus reattaches it.
        /// </summary>
        private void textNum_GotFocus_1(object sender, RoutedEventArgs e)
        {
            TextBox textchange = sender as TextBox;
            textchange.SelectAll();
            textNum.PreviewMouseDown -= new MouseButtonEventHandler(textNum_PreviewMouseDown);
        }

        /// <summary>
        /// Only a double click enters edit mode; the border stays hidden.
        /// </summary>
        private void lbl_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                this.lbl.Visibility = Visibility.Hidden;
                this.btnAdd.Visibility = Visibility.Visible;
                this.btnSub.Visibility = Visibility.Visible;
                this.textNum.Visibility = Visibility.Visible;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name when there are subscribers; the IsSelect
        /// setter is its caller here.
        /// </summary>
        public void notifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Leaving with the mouse returns to display mode like Return does; the typed text is
        /// parsed only on LostFocus or by a step button.
        /// </summary>
        private void UserControl_MouseLeave_1(object sender, MouseEventArgs e)
        {
            this.lbl.Visibility = Visibility.Visible;
            this.textNum.Visibility = Visibility.Hidden;
            this.btnAdd.Visibility = Visibility.Hidden;
            this.btnSub.Visibility = Visibility.Hidden;
        }
    }
}
