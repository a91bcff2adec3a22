/*
 * A control that draws a histogram of pixel counts over the temperature range of an attached image
 * library, as coloured bars with count labels on the left and min/max temperature labels below.
 * Enabled equal-temperature objects are drawn on top as translucent bands, and the user can drag
 * these bands with the mouse. setIRLibrary must be called first, because it wires the library
 * events that drive everything else. Open, level-span and unit events rebuild the layout through
 * updatacolor, palette events recolour the bars, and equal-temperature events repaint. The plot
 * rectangle and pixels-per-degree scale are shared by painting, pixel/temperature conversion and
 * mouse handling. Hovering with no button pressed picks the band under the cursor, a left drag
 * edits its temperatures, and mouse-up notifies subscribers and commits the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace IRColorView
{
    /// <summary>
    /// 颜色条显示控件
    /// </summary>
    public class ColorView : Control
    {
        /// <summary>
        /// Palette table from the library's colour event: row is a colour index, columns 0..2 are
        /// red, green, blue; it must already be set before updatacolor runs, since it is indexed
        /// there without a null check.
        /// </summary>
        int[,] colorList;

        /// <summary>
        /// Set only by setIRLibrary; the public wrappers and event handlers check it for null
        /// before use.
        /// </summary>
        IRMeterLibrary.IrImageLibrary irlib;

        /// <summary>
        /// 绘图区域比列
        /// </summary>
        private float drawHeightRatio = 0.8f;

        /// <summary>
        /// 绘图个数
        /// </summary>
        private int drawCount = 8;


        /// <summary>
        /// Counts per pixel of plot height (ColorStatisticsMaxNumber / drawrRect.Height), used to
        /// turn tick heights into count labels; e.g. max 700 over 140 px gives 5.
        /// </summary>
        double drawspen = 0;

        /// <summary>
        /// Plot area for bars and bands; X leaves room for the count labels and Bottom sits above
        /// the temperature labels.
        /// </summary>
        Rectangle drawrRect = new Rectangle();

        /// <summary>
        /// Labels rebuilt by updatacolor: the count ticks first, then the max and min temperature
        /// strings.
        /// </summary>
        List<ColorTextObj> textlist = new List<ColorTextObj>();
        /// <summary>
        /// Horizontal padding; twice this plus the widest count label gives drawrRect.X.
        /// </summary>
        private int pandingX = 2;

        /// <summary>
        /// 下边框
        /// </summary>
        private int pandingButtom = 10;
        /// <summary>
        /// Measured size of the max temperature string, reserved below the plot; it stays zero
        /// until updatacolor first runs, so an earlier resize reserves no text height.
        /// </summary>
        SizeF buttomtextSize;

        /// <summary>
        /// str数据对象
        /// </summary>
        SolidBrush textBrush = new SolidBrush(Color.FromArgb(0, 0, 0));
        /// <summary>
        /// Axis pen; its colour is reset from GroupLineColor on every paint.
        /// </summary>
        Pen paint = new Pen(Color.FromArgb(80, 82, 86));

        /// <summary>
        /// 矩形对象
        /// </summary>
        List<ColorRect> colorRectlist = new List<ColorRect>();
        /// <summary>
        /// Shared fill brush; its colour is swapped before each bar or band is filled.
        /// </summary>
        SolidBrush rectBrush = new SolidBrush(Color.Black);

        /// <summary>
        /// Band under the cursor, found while hovering, edited during a left drag and cleared on
        /// mouse-up.
        /// </summary>
        IRMeterLibrary.EqualTempObj selectEqobj;
        /// <summary>
        /// Copy taken at left press so a middle drag offsets from the press-time temperatures
        /// instead of accumulating per move.
        /// </summary>
        IRMeterLibrary.EqualTempObj moustDownEqobj;

        /// <summary>
        /// Which part of a band was grabbed; possView sets it and the drag code in OnMouseMove
        /// reads it.
        /// </summary>
        private enum moustPosstype
        {
            none = 0,
            left,
            right,
            middle,
        }
        moustPosstype moustPt = moustPosstype.none;
        /// <summary>
        /// Hit tolerance in pixels on each side of a band edge; an edge at x=120 is grabbed
        /// anywhere from 115 to 125.
        /// </summary>
        int rectLat = 5;
        /// <summary>
        /// Pixels per degree, drawrRect.Width / (RectMaxTemp - RectMinTemp); zero until updatacolor
        /// runs, and both conversion helpers depend on it.
        /// </summary>
        private double tempSp;
        /// <summary>
        /// Pointer x at the left press, converted back to a temperature as the origin of a middle
        /// drag.
        /// </summary>
        private int moustDownX;

        /// <summary>
        /// 颜色统计
        /// </summary>
        /// 
        Dictionary<string, int> irTempColorStatistics;


        #region  等温颜色刷新事件
        /// <summary>
        /// 等温拖动刷新颜色条事
        /// </summary>
        /// <param name="fileHandle"></param>
        /// <param name="fileName"></param>
        /// <param name="eobj"></param>
        public delegate void IrEqualTempViewUpdataEventHandler(uint  fileHandle, string fileName,IRMeterLibrary.EqualTempObj eobj);

        /// <summary>
        /// Backing delegate for onIrEqualTempUpdata, invoked from OnMouseUp.
        /// </summary>
        private IrEqualTempViewUpdataEventHandler equalTempUpdataHandler;

        /// <summary>
        /// 等温拖动更新事件
        /// </summary>
        public event IrEqualTempViewUpdataEventHandler onIrEqualTempUpdata
        {
            // Lock-free subscribe: combine with a snapshot, then publish only if the field still
            // holds that snapshot; otherwise retry, so a concurrent add or remove is not lost.
            add
            {
                while (true)
                {
                    IrEqualTempViewUpdataEventHandler originalHandler = equalTempUpdataHandler;
                    IrEqualTempViewUpdataEventHandler updatedHandler = (IrEqualTempViewUpdataEventHandler)Delegate.Combine(originalHandler, value);
                    if (Interlocked.CompareExchange(ref equalTempUpdataHandler, updatedHandler, originalHandler) == originalHandler)
                    {
                        return;
                    }
                }
            }
            // Same compare-and-swap retry loop as add, using Delegate.Remove.
            remove
            {
                while (true)
                {
                    IrEqualTempViewUpdataEventHandler originalHandler = equalTempUpdataHandler;
                    IrEqualTempViewUpdataEventHandler updatedHandler = (IrEqualTempViewUpdataEventHandler)Delegate.Remove(originalHandler, value);
                    if (Interlocked.CompareExchange(ref equalTempUpdataHandler, updatedHandler, originalHandler) == originalHandler)
                    {
                        return;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Temperature unit code from the picture box event, passed to TempToString; 0 until that
        /// event fires.
        /// </summary>
        int tempType;

        private Color groupLinecolor = Color.FromArgb(80, 82, 86);

        /// <summary>
        /// 坐标线颜色
        /// </summary>
        [System.ComponentModel.Category("自定义属性")]
        [System.ComponentModel.DefaultValue("80, 82, 86")]
        [System.ComponentModel.Description("边框颜色")]
        public Color GroupLineColor
        {
            get { return groupLinecolor; }
            set { groupLinecolor = value; }
        }


        /// <summary>
        /// Maps the top-centre point of each bar to half its count; bars sit 7 px apart, so their
        /// keys never collide on Add.
        /// </summary>
        Hashtable RectTable = new Hashtable();

        ToolTip tip = new ToolTip();

        /// <summary>
        /// 当前显示矩形
        /// </summary>
        ColorRect RectTip = new ColorRect();

        /// <summary>
        /// Empty rectangle at the origin, used to reset RectTip before searching for the bar under
        /// the pointer.
        /// </summary>
        ColorRect RectTemp = new ColorRect();

        /// <summary>
        /// Anchor of the last significant pointer move; the tooltip logic treats a pointer staying
        /// within 5 px of it as resting.
        /// </summary>
        int mouseX = 0;

        int mouseY = 0;

        /// <summary>
        /// Double buffering keeps the frequent Refresh calls during drags from flickering.
        /// </summary>
        public ColorView()
        {
            DoubleBuffered = true;
            ForeColor = Color.FromArgb(124, 128, 139);
            irTempColorStatistics = new Dictionary<string, int>();
        }

        /// <summary>
        /// Paints in two layers: the histogram only when the library reports a positive max count,
        /// then the enabled bands over it, so bands tint the bars beneath.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            if (irlib != null && (irlib.ColorStatisticsMaxNumber > 0))
            {
                foreach (ColorTextObj obj in textlist)
                {
                    textBrush.Color = ForeColor;
                    g.DrawString(obj.Text, Font, textBrush, obj.point);
                }

                paint.Color = groupLinecolor;
                //最左边线
                g.DrawLine(paint, drawrRect.X, 0, drawrRect.X, drawrRect.Bottom);
                //最下面线
                g.DrawLine(paint, drawrRect.X, drawrRect.Bottom, drawrRect.Right, drawrRect.Bottom);

                foreach (ColorRect rect in colorRectlist)
                {
                    rectBrush.Color = rect.IrColor;
                    g.FillRectangle(rectBrush, rect.IrColorRect);
                }
            }

            if (irlib != null)
            {
                // Each enabled band spans the full height from 0 to drawrRect.Bottom; only its
                // horizontal extent depends on the mode.
                for (int i = 0; i < irlib.EqualTempObjCount; i++)
                {
                    IRMeterLibrary.EqualTempObj tempObj = irlib.GetEqualTempObj(i);
                    if (tempObj.Enable == false)
                    {
                        continue;
                    }

                    //记录矩形位置
                    Rectangle rect = new Rectangle();
                    rect.Y = 0;
                    rect.Height = drawrRect.Bottom;
                    switch (tempObj.Mode)
                    {
                        // From Temp1 to the right edge; e.g. tempSp 4, RectMaxTemp 40, Temp1 30
                        // gives width 40 anchored at the plot's right end.
                        case IRMeterLibrary.EqualTempObj.EqualMode.BIGEQUAL:
                            rect.Width = (int)(tempSp * (irlib.RectMaxTemp - tempObj.Temp1));
                            rect.X = drawrRect.X + (drawrRect.Width - rect.Width);
                            break;
                        // From Temp1 to Temp2; the offset is truncated first so the width is
                        // measured from the same pixel the band starts at.
                        case IRMeterLibrary.EqualTempObj.EqualMode.EQUAL:
                            {
                                double off = (int)(tempSp * (tempObj.Temp1 - irlib.RectMinTemp));
                                rect.X = drawrRect.X + (int)off;
                                rect.Width = (int)(tempSp * (tempObj.Temp2 - irlib.RectMinTemp) - off);
                            }
                            break;
                        // From the plot's left edge up to Temp2.
                        case IRMeterLibrary.EqualTempObj.EqualMode.SMALLEQUAL:
                            rect.X = drawrRect.X;

                            rect.Width = (int)(tempSp * (tempObj.Temp2 - irlib.RectMinTemp));
                            break;
                    }

                    // Alpha 75 of 255 keeps the bars visible through the band.
                    rectBrush.Color = Color.FromArgb(75, tempObj.Color);
                    g.FillRectangle(rectBrush, rect);
                }
            }
        }


        /// <summary>
        /// Provisional layout from the current size; when data is present, updatacolor recomputes
        /// the area, also moving it above the bottom labels.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            int drawwidth = this.Width;
            int drawHeight = (int)((this.Height - buttomtextSize.Height - pandingButtom) * drawHeightRatio);
            drawrRect.X = 0;
            drawrRect.Y = this.Height - drawHeight;
            drawrRect.Width = drawwidth;
            drawrRect.Height = drawHeight;

            if ((irlib != null) && (irlib.ColorStatisticsMaxNumber > 0))
                updatacolor();

            base.OnSizeChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                textBrush.Dispose();
                paint.Dispose();
                rectBrush.Dispose();
                tip.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 等温数据添加
        /// </summary>
        /// <param name="obj"></param>
        public void AddEqualTemp(IRMeterLibrary.EqualTempObj obj)
        {
            // Forwarding wrappers: each passes through to the library and does nothing without
            // one.
            if (irlib != null)
            {
                irlib.AddEqualTemp(obj);
            }
        }

        public void UpataEqualTemp(int index, bool enable, float temp1, float temp2, Color color, IRMeterLibrary.EqualTempObj.EqualMode mode)
        {
            if (irlib != null)
            {
                irlib.UpataEqualTemp(index, enable, temp1, temp2, color, mode);
            }
        }
        public void UpataEqualTemp()
        {
            if (irlib != null)
            {
                irlib.UpataEqualTemp();

            }
        }

        /// <summary>
        /// Returns null when no library is attached.
        /// </summary>
        public IRMeterLibrary.EqualTempObj GetEqualTempObj(int index)
        {
            if (irlib != null)
            {

                return irlib.GetEqualTempObj(index);
            }
            return null;

        }
        public int EqualTempObjCount
        {
            get
            {
                if (irlib != null)
                {
                    return irlib.EqualTempObjCount;
                }
                return 0;
            }
        }


        /// <summary>
        /// 画中对像
        /// </summary>
        /// <param name="pictureBoxLibrary"></param>
        public void setIRLibrary(IRImageView.IRPictureBoxLibrary pictureBoxLibrary)
        {
            // Subscribes to the library's colour, equal-temperature, open and level-span events
            // and the picture box's unit event; these handlers keep the view in step afterwards.
            irlib = pictureBoxLibrary.IRImageLibrary;
            irlib.IrColorUpdata += new IRMeterLibrary.Irimage_data.IrColorUpdataEventHandler(irLib_IrColorUpdata);
            irlib.IrEqualTempUpdata += new IRMeterLibrary.Irimage_data.IrEqualTempUpdataEventHandler(irLib_IrEqualTempUpdata);
            irlib.IrOpenEvent += new IRMeterLibrary.Irimage_data.IrOpenEventHandler(irLib_IrOpenEvent);
            irlib.IrLevelSpanEvent += new IRMeterLibrary.Irimage_data.IrLevelSpanEventHandler(irLib_IrLevelSpanEvent);
            pictureBoxLibrary.onTempUnitEvent += new IRImageView.BaseEditView.IrTempUnitEventHandler(pictureBoxLibrary_onTempUnitEvent);

        }

        /// <summary>
        /// Temperature labels depend on the unit, so a unit change rebuilds the whole layout.
        /// </summary>
        void pictureBoxLibrary_onTempUnitEvent(object sendr, IRImageView.TempType type)
        {
            tempType = (int)type;
            if (irlib != null)
            {
                updatacolor();
            }
        }

        void irLib_IrLevelSpanEvent(uint fileHandle, string fileName, float maxTemp, float minTemp)
        {
            if (irlib != null)
                updatacolor();
        }

        void irLib_IrOpenEvent(uint fileHandle, string fileName)
        {
            if (irlib != null)
            {
                updatacolor();
            }
        }

        /// <summary>
        /// 更新颜色条
        /// </summary>
        void updatacolor()
        {
            // Full rebuild: clears bars, labels and point table, then redoes the layout, labels
            // and bars from the library's current range and statistics.
            colorRectlist.Clear();//清空以前的显示值
            textlist.Clear();
            RectTable.Clear();
            irTempColorStatistics.Clear();

            string maxstr = IRMeterLibrary.IR_Tools.TempToString(irlib.RectMaxTemp, tempType);
            string minstr = IRMeterLibrary.IR_Tools.TempToString(irlib.RectMinTemp, tempType);
            // Graphics used only for measuring text; disposed once the tick labels are placed.
            Graphics graphics = this.CreateGraphics();
            buttomtextSize = graphics.MeasureString(maxstr, this.Font);

            //绘图高度计算
            int drawHeight = (int)((Height - buttomtextSize.Height - pandingButtom) * drawHeightRatio);
            // E.g. Height 200, text height 14, padding 10: drawHeight is (176*0.8)=140, Y =
            // 200-140-14-10 = 36, so Bottom is 176, just above the labels.
            drawrRect.Height = drawHeight;
            drawrRect.Y = (int)(Height - drawHeight - buttomtextSize.Height - pandingButtom);
            //绘图比列计算
            drawspen = this.irlib.ColorStatisticsMaxNumber * 1.0 / drawrRect.Height;

            //计算刻度文本
            double ditance = this.Height * 1.0 / drawCount;
            // Label for the topmost tick, taken as the widest, sizes the label column on the left.
            string centStr = ((int)((ditance * (drawCount - 1) + ditance / 2) * drawspen)).ToString();
            SizeF centSizef = graphics.MeasureString(centStr, this.Font);
            float textWidth = centSizef.Width;

            drawrRect.X = (int)(pandingX * 2 + textWidth);
            drawrRect.Width = this.Width - drawrRect.X;
            // Ticks are spaced Height/drawCount apart with i=0 at the bottom; e.g. Height 200
            // gives 25, so tick 0 sits at 187.5-10-14 = 163 and shows 12.5*drawspen; ticks that
            // land at Y<=0 are dropped.
            for (int i = 0; i < drawCount; i++)
            {
                ColorTextObj textObj = new ColorTextObj();
                double point = ditance * (drawCount - 1 - i) + ditance / 2;
                textObj.Text = ((int)((ditance * i + ditance / 2) * drawspen)).ToString();

                SizeF textsizef = graphics.MeasureString(textObj.Text, this.Font);
                textObj.point = new Point(drawrRect.X - (int)textsizef.Width, (int)(point - pandingButtom - buttomtextSize.Height));
                if (textObj.point.Y > 0)
                    textlist.Add(textObj);

            }
            graphics.Dispose();

            ColorTextObj maxTextobj = new ColorTextObj();
            maxTextobj.Text = maxstr;
            // Max temperature is right-aligned under the plot's right end, min is left-aligned
            // under its start.
            maxTextobj.point = new Point((int)(drawrRect.Right - buttomtextSize.Width), drawrRect.Bottom);
            textlist.Add(maxTextobj);

            ColorTextObj minTextobj = new ColorTextObj();
            minTextobj.Text = minstr;
            minTextobj.point = new Point(drawrRect.X, drawrRect.Bottom);
            textlist.Add(minTextobj);


            double width = drawrRect.Width;   //绘图区域宽度
            double tempWidth = irlib.RectMaxTemp - irlib.RectMinTemp;//画中区域温度宽度

            // Inverse scale is 1/tempSp in PointToTemp; if max equals min, tempWidth is zero and
            // the double division gives infinity.
            tempSp = width / tempWidth; //1度对应屏幕像素




            int drawRectGap = 2;
            int drawRectWidth = 5;
            // Each bar is 5 px wide with a 2 px gap, so bars repeat every 7 px; a 350 px plot fits
            // 50 bars.
            int drawWidthSpen = drawRectWidth + drawRectGap;


            // Left fractional; the loop runs while i is below it, so 351/7 = 50.14 yields 51 bars.
            double drawWidthCount = width / (drawWidthSpen);


            // Library statistics keyed by temperature formatted with one decimal, which is why
            // each bar's temperature is formatted "F1" before lookup.
            irTempColorStatistics = irlib.AdTempList;

            // Pixels per count unit, scaled so MaxTempCount fills the plot height.
            double height = drawrRect.Height * 1.0 / irlib.MaxTempCount;

            for (int i = 0; i < drawWidthCount; i++)
            {

                ColorRect colorrect = new ColorRect();


                // Temperature at the bar's left edge; a key absent from the statistics leaves the
                // count 0 and the bar zero-height.
                float temp = PointToTemp(drawrRect.Left + i * drawWidthSpen);

                string str = temp.ToString("F1");
                if (irTempColorStatistics.ContainsKey(str))
                {
                    colorrect.irADCount = irTempColorStatistics[str];
                }
                int cindex = irlib.TempToColorIndex(temp);
                //更新实际颜色
                int r = colorList[cindex, 0];
                int g = colorList[cindex, 1];
                int b = colorList[cindex, 2];
                Color color = Color.FromArgb(r, g, b);
                colorrect.IrColor = color;
                colorrect.irColorIndex = cindex;

                // Bar height is proportional to its count and anchored at the plot bottom.
                double counthight = height * colorrect.irADCount;
                colorrect.IrColorRect = new Rectangle(drawrRect.X + i * drawWidthSpen,
                    (int)(drawrRect.Top + drawrRect.Height - counthight), drawRectWidth, (int)(counthight));

                this.colorRectlist.Add(colorrect);

                int x = drawrRect.X + i * drawWidthSpen + drawRectWidth / 2;
                int y = (int)(drawrRect.Top + drawrRect.Height - counthight);
                Point pt = new Point(x, y);

                RectTable.Add(pt, (colorrect.irADCount / 2));
            }

            Refresh();
        }

        void irLib_IrEqualTempUpdata(uint fileHandle, string fileName, IRMeterLibrary.EqualTempObj eobj)
        {
            Refresh();
        }

        /// <summary>
        /// Palette change: bars keep their layout and only take the new RGB from their stored
        /// colour index.
        /// </summary>
        void irLib_IrColorUpdata(uint fileHandle, string fileName, int colorIndex, int[,] colorArr)
        {
            colorList = colorArr;

            foreach (ColorRect rect in colorRectlist)
            {
                int r = colorList[rect.irColorIndex, 0];
                int g = colorList[rect.irColorIndex, 1];
                int b = colorList[rect.irColorIndex, 2];

                Color color = Color.FromArgb(r, g, b);
                rect.IrColor = color;
            }

            Refresh();

        }

        /// <summary>
        /// Snapshot taken only when hovering already selected a band, giving the middle drag its
        /// fixed origin.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                if (selectEqobj != null)
                {
                    moustDownX = e.X;
                    moustDownEqobj = (IRMeterLibrary.EqualTempObj)selectEqobj.Clone();
                }
            }
        }

        /// <summary>
        /// Subscribers receive the edited object, then the library commits it; clearing the
        /// selection makes the next move hit-test again.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (selectEqobj != null)
            {
                if (equalTempUpdataHandler != null)
                {
                    equalTempUpdataHandler(irlib.FileHandle, irlib.FileName, selectEqobj);
                }

                irlib.UpataEqualTemp();
                selectEqobj = null;
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Only reacts right of the label column and above the plot bottom.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (irlib != null && (e.X > drawrRect.X) && (e.Y < drawrRect.Bottom))
            {

                if (e.Button == MouseButtons.Left)
                {
                    //当前位置啊
                    if (selectEqobj != null)
                    {
                        switch (selectEqobj.Mode)
                        {
                            // BIGEQUAL exposes only its lower bound and SMALLEQUAL only its upper
                            // bound, so the drag moves that single value.
                            case IRMeterLibrary.EqualTempObj.EqualMode.BIGEQUAL:
                                {
                                    float temp = PointToTemp(e.X);
                                    selectEqobj.Temp1 = temp;
                                }
                                break;
                            case IRMeterLibrary.EqualTempObj.EqualMode.SMALLEQUAL:
                                {
                                    float temp = PointToTemp(e.X);
                                    selectEqobj.Temp2 = temp;
                                }
                                break;
                            case IRMeterLibrary.EqualTempObj.EqualMode.EQUAL:
                                {
                                    switch (moustPt)
                                    {
                                        case moustPosstype.left:
                                            {
                                                float t1 = PointToTemp(e.X);
                                                // Edges stay at least 0.1 degree apart, so the band
                                                // cannot invert.
                                                if (t1 < selectEqobj.Temp2 - 0.1)
                                                    selectEqobj.Temp1 = t1;
                                            }
                                            break;
                                        case moustPosstype.right:
                                            {
                                                float t1 = PointToTemp(e.X);
                                                if (t1 > selectEqobj.Temp1 + 0.1)
                                                    selectEqobj.Temp2 = t1;
                                            }
                                            break;
                                        case moustPosstype.middle:
                                            {
                                                // Shift both bounds by the temperature change since
                                                // press; e.g. press at 20, now 23, original 25..30
                                                // becomes 28..33.
                                                float tm = PointToTemp(e.X);
                                                float om = PointToTemp(moustDownX);
                                                float t1 = moustDownEqobj.Temp1 + (tm - om);
                                                float t2 = moustDownEqobj.Temp2 + (tm - om);
                                                // Past a range end, only that end is clamped and the
                                                // other bound keeps its last value.
                                                if (t1 < irlib.RectMinTemp)
                                                {
                                                    selectEqobj.Temp1 = irlib.RectMinTemp;
                                                }
                                                else if (t2 > irlib.RectMaxTemp)
                                                {
                                                    selectEqobj.Temp2 = irlib.RectMaxTemp;
                                                }
                                                else
                                                {
                                                    selectEqobj.Temp1 = t1;
                                                    selectEqobj.Temp2 = t2;
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                        }
                        Refresh();

                    }
                }
                else if (e.Button == MouseButtons.None)
                {
                    //当前位置啊
                    selectEqobj = null;
                    // First enabled band whose edge or interior lies under x wins; possView also
                    // sets the cursor and grab kind.
                    for (int i = 0; i < irlib.EqualTempObjCount; i++)
                    {
                        selectEqobj = possView(irlib.GetEqualTempObj(i), e.X);
                        if (selectEqobj != null)
                            break;
                    }

                    if (selectEqobj == null)
                    {
                        moustPt = moustPosstype.none;
                        Cursor = Cursors.Default;
                    }

                    // Pointer moved under 5 px on both axes since the anchor: if it has left the
                    // current tip bar, search for the bar under it; otherwise show the tip.
                    if ((Math.Abs(mouseX - e.X) < 5) && (Math.Abs(mouseY - e.Y) < 5))
                    {
                        Point pt = new Point(e.X, e.Y);
                        if (!IsPointIn(RectTip.IrColorRect, pt))
                        {
                            RectTip = RectTemp;
                            tip.RemoveAll();

                            foreach (ColorRect rect in colorRectlist)
                            {
                                if (IsPointIn(rect.IrColorRect,pt))
                                {
                                    // Later bars in the list overwrite earlier ones on overlap,
                                    // though bars 7 px apart only share no points.
                                    RectTip = rect;
                                }
                            }
                           
                        }
                        else
                        {
                            tip.BackColor = Color.FromArgb(40, 41, 43);
                            tip.ForeColor = Color.FromArgb(200, 200, 200);
                            // Shows the temperature at x and half the bar's count, for 500 ms.
                            tip.Show(string.Format("{0},{1}", IRMeterLibrary.IR_Tools.TempToString(PointToTemp(e.X), tempType), RectTip.irADCount/2), this, 500);

                        }
                    }
                    else
                    {
                        // Larger move: reset the anchor, so the pointer must settle again before a
                        // tooltip.
                        mouseX = e.X;
                        mouseY = e.Y;
                    }
                }
            }
        }
        /// <summary>
        /// 指定位置是否激活
        /// </summary>
        /// <param name="eqobj"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        private IRMeterLibrary.EqualTempObj possView(IRMeterLibrary.EqualTempObj eqobj, int x)
        {
            // Returns the band if x hits it, and as side effects sets moustPt and the cursor, both
            // reset when nothing is hit.
            IRMeterLibrary.EqualTempObj tempobj = null;

            if ((eqobj != null) && (eqobj.Enable == true))
            {
                // Band bounds converted to pixel x for comparison with the pointer.
                float t1 = TempToPoint(eqobj.Temp1);
                float t2 = TempToPoint(eqobj.Temp2);
                moustPt = moustPosstype.none;
                switch (eqobj.Mode)
                {
                    case IRMeterLibrary.EqualTempObj.EqualMode.BIGEQUAL:
                        if ((x >= t1 - rectLat) && (x <= t1 + rectLat))
                        {
                            Cursor = Cursors.SizeWE;
                            moustPt = moustPosstype.left;
                            tempobj = eqobj;
                        }
                        else
                        {
                            Cursor = Cursors.Default;
                        }
                        break;
                    case IRMeterLibrary.EqualTempObj.EqualMode.SMALLEQUAL:
                        if ((x >= t2 - rectLat) && (x <= t2 + rectLat))
                        {
                            Cursor = Cursors.SizeWE;
                            moustPt = moustPosstype.right;
                            tempobj = eqobj;
                        }
                        else
                        {
                            Cursor = Cursors.Default;
                        }
                        break;
                    // Edges are tested before the interior, so within 5 px of an edge resizing
                    // takes priority over moving.
                    case IRMeterLibrary.EqualTempObj.EqualMode.EQUAL:
                        if ((x >= t1 - rectLat) && (x <= t1 + rectLat))
                        {
                            Cursor = Cursors.SizeWE;
                            moustPt = moustPosstype.left;
                            tempobj = eqobj;
                        }
                        else if ((x >= t2 - rectLat) && (x <= t2 + rectLat))
                        {
                            Cursor = Cursors.SizeWE;
                            moustPt = moustPosstype.right;
                            tempobj = eqobj;
                        }
                        else if ((x >= t1) && (x <= t2))
                        {
                            Cursor = Cursors.SizeAll;
                            moustPt = moustPosstype.middle;
                            tempobj = eqobj;
                        }
                        else
                        {
                            Cursor = Cursors.Default;
                        }
                        break;
                }
                
            }
            return tempobj;
        }

        /// <summary>
        /// 像素转换成温度
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private float PointToTemp(float x)
        {
            // Inverse of TempToPoint; e.g. min 20, tempSp 4, plot X 30: x=70 gives 20 + 40/4 = 30.
            float t = (float)(irlib.RectMinTemp + (1 / tempSp) * (x - drawrRect.X));

            return t;
        }

        private float TempToPoint(float temp)
        {
            // E.g. 30 degrees with min 20, tempSp 4, plot X 30 gives 30 + 40 = 70.
            float x = (float)(tempSp * (temp - irlib.RectMinTemp));
            return (drawrRect.X + x);
        }
       

        /// <summary>
        /// Inclusive on all four edges, unlike Rectangle.Contains, which excludes the right and
        /// bottom edges; the empty RectTemp still contains the point at its origin.
        /// </summary>
        public static bool IsPointIn(Rectangle rect, Point pt)
        {
            if (!(pt.X < rect.X || pt.Y < rect.Y || pt.X > rect.X + rect.Width || pt.Y > rect.Y + rect.Height))
            {
                return true;
            }
            return false;
        }



    }
}
