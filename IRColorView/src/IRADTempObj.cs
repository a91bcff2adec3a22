/*
 * A plain data holder pairing a temperature with a minimum and maximum AD value; it has no
 * behaviour beyond its accessors.
 */
namespace IRColorView
{
    class IRADTempObj
    {
        private float m_irTemp;

        public float IrTemp
        {
            get { return m_irTemp; }
            set { m_irTemp = value; }
        }
        private int m_irMinAD;

        public int IrMinAD
        {
            get { return m_irMinAD; }
            set { m_irMinAD = value; }
        }
        private int m_irMaxAD;

        public int IrMaxAD
        {
            get { return m_irMaxAD; }
            set { m_irMaxAD = value; }
        }
    }
}
