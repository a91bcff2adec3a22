using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace IRMeterLibrary
{
    /// <summary>
    /// An open IR image with what is needed to show it: the palette, the display range (level and
    /// span), the temperature histogram and the isotherms. Each change raises its event so that
    /// the picture box and the colour bar can redraw.
    /// </summary>
    public class IrImageLibrary : Irimage_data
    {
        /// <summary>
        /// Palettes as gradient stops of R, G, B, spread evenly over 256 rows: iron, rainbow, grey.
        /// </summary>
        private static readonly int[][,] PaletteStops =
        {
            new int[,] { { 0, 0, 0 }, { 32, 0, 140 }, { 180, 0, 150 }, { 240, 80, 0 }, { 255, 200, 0 }, { 255, 255, 255 } },
            new int[,] { { 0, 0, 130 }, { 0, 0, 255 }, { 0, 255, 255 }, { 0, 255, 0 }, { 255, 255, 0 }, { 255, 0, 0 } },
            new int[,] { { 0, 0, 0 }, { 255, 255, 255 } },
        };

        private static uint handleCount;

        private uint m_fileHandle;
        private string m_fileName = "";
        private int m_colorType;
        private int[,] m_colorArray = BuildPalette(0);
        private float m_rectMaxTemp;
        private float m_rectMinTemp;
        private Point m_rectMaxPoint;
        private Point m_rectMinPoint;
        private float m_levelSpanMaxTemp;
        private float m_levelSpanMinTemp;
        // Built at the first read after an open (a camera's frames are never asked for it).
        private Dictionary<string, int> m_adTempList;
        private int m_maxTempCount;
        private List<EqualTempObj> m_equalTemps = new List<EqualTempObj>();

        public event IrColorUpdataEventHandler IrColorUpdata;
        public event IrEqualTempUpdataEventHandler IrEqualTempUpdata;
        public event IrOpenEventHandler IrOpenEvent;
        public event IrLevelSpanEventHandler IrLevelSpanEvent;

        /// <summary>
        /// Builds one palette: 256 rows of R, G, B, interpolated between its stops.
        /// </summary>
        public static int[,] BuildPalette(int colorType)
        {
            int[,] stops = PaletteStops[Math.Max(0, Math.Min(PaletteStops.Length - 1, colorType))];
            int segments = stops.GetLength(0) - 1;
            int[,] colors = new int[256, 3];
            for (int i = 0; i < 256; i++)
            {
                double pos = i * segments / 255.0;
                int s = Math.Min((int)pos, segments - 1);
                double f = pos - s;
                for (int c = 0; c < 3; c++)
                    colors[i, c] = (int)Math.Round(stops[s, c] + (stops[s + 1, c] - stops[s, c]) * f);
            }
            return colors;
        }

        /// <summary>
        /// Opens an IR image file. On success the display range is the image's own range, the
        /// palette is the one saved in the file, and IrColorUpdata then IrOpenEvent are raised.
        /// </summary>
        public bool OpenFile(string path)
        {
            if (!ReadFile(path))
                return false;
            Open(Path.GetFileName(path));
            return true;
        }

        /// <summary>
        /// Opens a live frame (e.g. a camera's) as OpenFile opens a file: width x height
        /// temperatures in degrees Celsius, row by row.
        /// </summary>
        public void OpenFrame(int width, int height, float[] temps)
        {
            SetTempData(width, height, temps);
            Open("");
        }

        private void Open(string fileName)
        {
            m_fileHandle = ++handleCount;
            m_fileName = fileName;

            float[] temps = TempData;
            int maxIndex = 0, minIndex = 0;
            for (int i = 1; i < temps.Length; i++)
            {
                if (temps[i] > temps[maxIndex]) maxIndex = i;
                if (temps[i] < temps[minIndex]) minIndex = i;
            }
            m_rectMaxTemp = temps[maxIndex];
            m_rectMinTemp = temps[minIndex];
            m_rectMaxPoint = new Point(maxIndex % Width, maxIndex / Width);
            m_rectMinPoint = new Point(minIndex % Width, minIndex / Width);
            m_adTempList = null;
            m_levelSpanMaxTemp = m_rectMaxTemp;
            m_levelSpanMinTemp = m_rectMinTemp;

            m_colorType = Math.Max(0, Math.Min(PaletteStops.Length - 1, m_header.ColorType));
            m_colorArray = BuildPalette(m_colorType);
            if (IrColorUpdata != null)
                IrColorUpdata(m_fileHandle, m_fileName, m_colorType, m_colorArray);
            if (IrOpenEvent != null)
                IrOpenEvent(m_fileHandle, m_fileName);
        }

        /// <summary>
        /// Told apart from other open files by the events' handlers.
        /// </summary>
        public uint FileHandle
        {
            get { return m_fileHandle; }
        }

        /// <summary>
        /// The file's name without its folder, e.g. "a.b.irt".
        /// </summary>
        public string FileName
        {
            get { return m_fileName; }
        }

        /// <summary>
        /// Text of a fixed-width byte field, NUL padding included.
        /// </summary>
        public string byte2str(byte[] bytes)
        {
            return bytes == null ? "" : System.Text.Encoding.Default.GetString(bytes);
        }

        /// <summary>
        /// The palette in use; setting it rebuilds ColorArray, keeps it in the header for saving and
        /// raises IrColorUpdata.
        /// </summary>
        public int ColorType
        {
            get { return m_colorType; }
            set
            {
                m_colorType = Math.Max(0, Math.Min(PaletteStops.Length - 1, value));
                m_header.ColorType = m_colorType;
                m_colorArray = BuildPalette(m_colorType);
                if (IrColorUpdata != null)
                    IrColorUpdata(m_fileHandle, m_fileName, m_colorType, m_colorArray);
            }
        }

        /// <summary>
        /// The palette: 256 rows of R, G, B.
        /// </summary>
        public int[,] ColorArray
        {
            get { return m_colorArray; }
        }

        /// <summary>
        /// Palette row of a temperature: the display range is spread over rows 0 to 255, and
        /// temperatures outside it take the end rows.
        /// </summary>
        public int TempToColorIndex(float temp)
        {
            float span = m_levelSpanMaxTemp - m_levelSpanMinTemp;
            if (span <= 0)
                return temp < m_levelSpanMinTemp ? 0 : 255;
            int index = (int)((temp - m_levelSpanMinTemp) * 255 / span);
            return Math.Max(0, Math.Min(255, index));
        }

        /// <summary>
        /// Top of the display range; setting it raises IrLevelSpanEvent.
        /// </summary>
        public float LevelSpanMaxTemp
        {
            get { return m_levelSpanMaxTemp; }
            set
            {
                m_levelSpanMaxTemp = value;
                RaiseLevelSpan();
            }
        }

        /// <summary>
        /// Bottom of the display range; setting it raises IrLevelSpanEvent.
        /// </summary>
        public float LevelSpanMinTemp
        {
            get { return m_levelSpanMinTemp; }
            set
            {
                m_levelSpanMinTemp = value;
                RaiseLevelSpan();
            }
        }

        private void RaiseLevelSpan()
        {
            if (IrLevelSpanEvent != null)
                IrLevelSpanEvent(m_fileHandle, m_fileName, m_levelSpanMaxTemp, m_levelSpanMinTemp);
        }

        /// <summary>
        /// Highest temperature of the image.
        /// </summary>
        public float RectMaxTemp
        {
            get { return m_rectMaxTemp; }
        }

        /// <summary>
        /// Lowest temperature of the image.
        /// </summary>
        public float RectMinTemp
        {
            get { return m_rectMinTemp; }
        }

        /// <summary>
        /// Pixels of the first hottest and the first coldest temperature of the image.
        /// </summary>
        public Point RectMaxPoint
        {
            get { return m_rectMaxPoint; }
        }

        public Point RectMinPoint
        {
            get { return m_rectMinPoint; }
        }

        /// <summary>
        /// Counts the pixels of each temperature with one decimal, once per open.
        /// </summary>
        private Dictionary<string, int> Histogram()
        {
            if (m_adTempList == null)
            {
                m_adTempList = new Dictionary<string, int>();
                m_maxTempCount = 0;
                foreach (float temp in TempData)
                {
                    string key = temp.ToString("F1");
                    int count;
                    m_adTempList.TryGetValue(key, out count);
                    m_adTempList[key] = ++count;
                    m_maxTempCount = Math.Max(m_maxTempCount, count);
                }
            }
            return m_adTempList;
        }

        /// <summary>
        /// Pixel counts keyed by the temperature with one decimal ("23.5"). Each call returns a new
        /// copy, so a caller may clear what it got.
        /// </summary>
        public Dictionary<string, int> AdTempList
        {
            get { return new Dictionary<string, int>(Histogram()); }
        }

        /// <summary>
        /// The largest count in AdTempList, 0 before a file is open.
        /// </summary>
        public int ColorStatisticsMaxNumber
        {
            get
            {
                Histogram();
                return m_maxTempCount;
            }
        }

        /// <summary>
        /// The same value as ColorStatisticsMaxNumber.
        /// </summary>
        public int MaxTempCount
        {
            get { return ColorStatisticsMaxNumber; }
        }

        public int EqualTempObjCount
        {
            get { return m_equalTemps.Count; }
        }

        /// <summary>
        /// The isotherm itself, not a copy: changes made to it show at the next UpataEqualTemp().
        /// </summary>
        public EqualTempObj GetEqualTempObj(int index)
        {
            return m_equalTemps[index];
        }

        public void AddEqualTemp(EqualTempObj obj)
        {
            m_equalTemps.Add(obj);
            RaiseEqualTemp(obj);
        }

        public void UpataEqualTemp(int index, bool enable, float temp1, float temp2, Color color, EqualTempObj.EqualMode mode)
        {
            EqualTempObj obj = m_equalTemps[index];
            obj.Enable = enable;
            obj.Temp1 = temp1;
            obj.Temp2 = temp2;
            obj.Color = color;
            obj.Mode = mode;
            RaiseEqualTemp(obj);
        }

        /// <summary>
        /// Reports that isotherms were changed in place; the event carries no single isotherm (null).
        /// </summary>
        public void UpataEqualTemp()
        {
            RaiseEqualTemp(null);
        }

        private void RaiseEqualTemp(EqualTempObj obj)
        {
            if (IrEqualTempUpdata != null)
                IrEqualTempUpdata(m_fileHandle, m_fileName, obj);
        }
    }
}
