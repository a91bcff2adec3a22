using System.Windows.Forms;

namespace IRImageView
{
    /// <summary>
    /// Temperature unit of what a view shows; the values are the unit numbers IR_Tools takes.
    /// </summary>
    public enum TempType
    {
        TEMP_TYPE_C = 0,
        TEMP_TYPE_F = 1,
        TEMP_TYPE_K = 2,
    }

    /// <summary>
    /// What the picture box shows: the visible image alone, the IR image alone, or the IR image
    /// over the visible one with IrTransparency.
    /// </summary>
    public class ImageType
    {
        public const int Onlyir = 0;
        public const int Onlyvisible = 1;
        public const int ALL = 2;
    }

    /// <summary>
    /// Base of the image views: reports a change of the temperature unit.
    /// </summary>
    public class BaseEditView : Control
    {
        public delegate void IrTempUnitEventHandler(object sendr, TempType type);

        public event IrTempUnitEventHandler onTempUnitEvent;

        protected void RaiseTempUnit(TempType type)
        {
            if (onTempUnitEvent != null)
                onTempUnitEvent(this, type);
        }
    }
}
