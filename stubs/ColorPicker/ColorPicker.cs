// Stand-in for the ColorPicker assembly: a panel of colour swatches; a click picks SelectedColor.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ColorPicker
{
    public class ColorPicker : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor",
            typeof(Color), typeof(ColorPicker), new PropertyMetadata(Colors.White, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent("SelectedColorChanged",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        private static readonly Color[] Swatches =
        {
            Colors.White, Colors.Silver, Colors.Gray, Colors.Black, Colors.Red, Colors.Orange, Colors.Yellow, Colors.Lime,
            Colors.Green, Colors.Cyan, Colors.Blue, Colors.Navy, Colors.Magenta, Colors.Purple, Colors.Brown, Colors.Pink,
        };

        public ColorPicker()
        {
            WrapPanel panel = new WrapPanel { Width = 4 * 24, Background = Brushes.White };
            foreach (Color color in Swatches)
            {
                Button swatch = new Button { Width = 24, Height = 24, Background = new SolidColorBrush(color) };
                swatch.Click += delegate { SelectedColor = color; };
                panel.Children.Add(swatch);
            }
            Content = panel;
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Raised whenever SelectedColor changes, by a click or by code.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }
    }
}
