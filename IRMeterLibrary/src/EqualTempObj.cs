using System;
using System.Drawing;

namespace IRMeterLibrary
{
    /// <summary>
    /// One isotherm: the pixels in its temperature band are drawn in its colour. BIGEQUAL marks
    /// everything from Temp1 up, SMALLEQUAL everything up to Temp2, EQUAL the band Temp1 to Temp2.
    /// </summary>
    public class EqualTempObj : ICloneable
    {
        public enum EqualMode
        {
            BIGEQUAL = 0,
            EQUAL,
            SMALLEQUAL,
        }

        private bool m_enable;
        public bool Enable
        {
            get { return m_enable; }
            set { m_enable = value; }
        }

        private EqualMode m_mode = EqualMode.EQUAL;
        public EqualMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        private float m_temp1;
        public float Temp1
        {
            get { return m_temp1; }
            set { m_temp1 = value; }
        }

        private float m_temp2;
        public float Temp2
        {
            get { return m_temp2; }
            set { m_temp2 = value; }
        }

        private Color m_color = Color.Lime;
        public Color Color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        /// <summary>
        /// True when a pixel of this temperature falls in the band.
        /// </summary>
        public bool Contains(float temp)
        {
            switch (m_mode)
            {
                case EqualMode.BIGEQUAL:
                    return temp >= m_temp1;
                case EqualMode.SMALLEQUAL:
                    return temp <= m_temp2;
                default:
                    return temp >= m_temp1 && temp <= m_temp2;
            }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
