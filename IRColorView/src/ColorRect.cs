/*
 * A plain data holder for one histogram bar drawn by ColorView. It keeps the bar's screen
 * rectangle and its fill colour, the palette row index the colour came from, and the count read
 * from the temperature statistics. When the palette changes, the view uses the stored index to
 * recolour the bar without redoing its layout.
 */
using System.Drawing;

namespace IRColorView
{
    class ColorRect
    {
        /// <summary>
        /// 矩形
        /// </summary>
        private Rectangle m_irColorRect;

        public Rectangle IrColorRect
        {
            get { return m_irColorRect; }
            set { m_irColorRect = value; }
        }


        /// <summary>
        /// 颜色
        /// </summary>
        private Color m_irColor;

        public Color IrColor
        {
            get { return m_irColor; }
            set { m_irColor = value; }
        }

        /// <summary>
        /// 颜色对应数据库中得索引号
        /// </summary>
        private int m_irColorIndex;

        public int irColorIndex
        {
            get { return m_irColorIndex; }
            set { m_irColorIndex = value; }
        }

        /// <summary>
        /// 统计颜色计数
        /// </summary>
        private int m_irADCount;

        public int irADCount
        {
            get { return m_irADCount; }
            set { m_irADCount = value; }
        }
    }

}
