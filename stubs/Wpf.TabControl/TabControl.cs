// Stand-in for the Wpf.TabControl assembly: a WPF TabControl whose tabs carry a close button and a Value.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Wpf.Controls
{
    public class TabItemEventArgs : EventArgs
    {
        public TabItemEventArgs(TabItem item)
        {
            TabItem = item;
        }

        public TabItem TabItem { get; private set; }
    }

    public class TabItemCancelEventArgs : CancelEventArgs
    {
        public TabItemCancelEventArgs(TabItem item)
        {
            TabItem = item;
        }

        public TabItem TabItem { get; private set; }
    }

    /// <summary>
    /// A tab whose header is shown with a close button beside it.
    /// </summary>
    public class TabItem : System.Windows.Controls.TabItem
    {
        public TabItem()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding());
            panel.AppendChild(header);
            FrameworkElementFactory close = new FrameworkElementFactory(typeof(Button));
            close.SetValue(ContentControl.ContentProperty, "×");
            close.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 0, 0, 0));
            close.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(Close_Click));
            panel.AppendChild(close);
            HeaderTemplate = new DataTemplate { VisualTree = panel };
        }

        /// <summary>
        /// What the tab stands for (the program keeps the image path here).
        /// </summary>
        public object Value { get; set; }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            TabControl owner = ItemsControl.ItemsControlFromItemContainer(this) as TabControl;
            if (owner != null)
                owner.Close(this);
        }
    }

    /// <summary>
    /// A TabControl that asks before a tab closes (TabItemClosing, which may cancel) and reports
    /// it after (TabItemClosed).
    /// </summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
        public event EventHandler<TabItemCancelEventArgs> TabItemClosing;
        public event EventHandler<TabItemEventArgs> TabItemClosed;

        /// <summary>
        /// A tab that is added becomes the selected one, so its content is SelectedContent at once.
        /// </summary>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                SelectedItem = e.NewItems[0];
        }

        public void Close(TabItem item)
        {
            TabItemCancelEventArgs closing = new TabItemCancelEventArgs(item);
            if (TabItemClosing != null)
                TabItemClosing(this, closing);
            if (closing.Cancel)
                return;
            Items.Remove(item);
            if (TabItemClosed != null)
                TabItemClosed(this, new TabItemEventArgs(item));
        }
    }
}
