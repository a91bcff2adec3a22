using System.Windows.Forms;

namespace itext_4._2._0
{
    /// <summary>
    /// Language of the report forms (Windows Forms). Their texts come from the program's WPF
    /// language dictionaries, keyed by control name.
    /// </summary>
    internal static class MultiLanguage
    {
        /// <summary>
        /// The language in use, e.g. "en-US".
        /// </summary>
        public static string lang = "en-US";

        /// <summary>
        /// Relabels a form and all its controls from the language dictionary that App.UpdateCulture
        /// put last; a control whose name has no text there keeps its text.
        /// </summary>
        public static void getNames(Form form)
        {
            SetText(form);
        }

        private static void SetText(Control control)
        {
            string text = System.Windows.Application.Current.TryFindResource(control.Name) as string;
            if (text != null)
                control.Text = text;
            foreach (Control child in control.Controls)
                SetText(child);
        }
    }
}
