/*
 * A plain data holder for one text label that ColorView draws at a stored top-left point.
 */
using System.Drawing;

namespace IRColorView
{
    public class ColorTextObj
    {
        private string m_Text;

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        private Point m_point;
        public Point point
        {
            get { return m_point; }
            set { m_point = value; }
        }
    }
}
