using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace IRMeterLibrary
{
    /// <summary>
    /// The data of one IR image file and the event types its library raises. The file holds, in
    /// order: the header (IR160struct.IR_Header_t), Width x Height temperatures as floats in
    /// degrees Celsius row by row, an int length and that many JPEG bytes of the visible image
    /// (0 = none), and an int count followed by that many IR160struct.IR_Obj_t records.
    /// </summary>
    public class Irimage_data
    {
        public delegate void IrColorUpdataEventHandler(uint fileHandle, string fileName, int colorIndex, int[,] colorArr);
        public delegate void IrEqualTempUpdataEventHandler(uint fileHandle, string fileName, EqualTempObj eobj);
        public delegate void IrOpenEventHandler(uint fileHandle, string fileName);
        public delegate void IrLevelSpanEventHandler(uint fileHandle, string fileName, float maxTemp, float minTemp);

        private string m_path;
        protected IR160struct.IR_Header_t m_header;
        private float[] m_temps = new float[0];
        private byte[] m_visibleData;
        private Image m_visibleImage;
        private List<IR160struct.IR_Obj_t> m_objects = new List<IR160struct.IR_Obj_t>();

        /// <summary>
        /// The header of the open file. Setting it changes what SaveFile writes.
        /// </summary>
        public IR160struct.IR_Header_t IRHeader
        {
            get { return m_header; }
            set { m_header = value; }
        }

        public IR160struct.IR_FilePara_t FilePara
        {
            get { return m_header.FilePara; }
        }

        public int Width
        {
            get { return m_header.Width; }
        }

        public int Height
        {
            get { return m_header.Height; }
        }

        /// <summary>
        /// The temperatures in degrees Celsius, Width x Height, row by row.
        /// </summary>
        public float[] TempData
        {
            get { return m_temps; }
        }

        /// <summary>
        /// The visible image stored with the IR image, or null when the file has none.
        /// </summary>
        public Image VisibleImage
        {
            get { return m_visibleImage; }
        }

        /// <summary>
        /// The measurement objects as read from the file.
        /// </summary>
        public List<IR160struct.IR_Obj_t> Objects
        {
            get { return m_objects; }
        }

        /// <summary>
        /// Temperature of one pixel; coordinates outside the image are moved to its nearest edge.
        /// </summary>
        public float GetTemp(int x, int y)
        {
            x = Math.Max(0, Math.Min(Width - 1, x));
            y = Math.Max(0, Math.Min(Height - 1, y));
            return m_temps[y * Width + x];
        }

        /// <summary>
        /// Reads the whole file. Nothing changes when the file is missing, short or malformed.
        /// </summary>
        protected bool ReadFile(string path)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    int headerSize = Marshal.SizeOf(typeof(IR160struct.IR_Header_t));
                    byte[] headerBytes = reader.ReadBytes(headerSize);
                    if (headerBytes.Length < headerSize)
                        return false;
                    IR160struct.IR_Header_t header = IR160struct.BytesToStruct<IR160struct.IR_Header_t>(headerBytes);
                    int count = header.Width * header.Height;
                    if (count == 0)
                        return false;
                    float[] temps = new float[count];
                    for (int i = 0; i < count; i++)
                        temps[i] = reader.ReadSingle();

                    int visibleLength = reader.ReadInt32();
                    byte[] visibleData = visibleLength > 0 ? reader.ReadBytes(visibleLength) : null;
                    // The stream stays open: a GDI+ image reads from it for its whole life.
                    Image visibleImage = visibleData != null ? Image.FromStream(new MemoryStream(visibleData)) : null;

                    int objCount = reader.ReadInt32();
                    int objSize = Marshal.SizeOf(typeof(IR160struct.IR_Obj_t));
                    List<IR160struct.IR_Obj_t> objects = new List<IR160struct.IR_Obj_t>();
                    for (int i = 0; i < objCount; i++)
                    {
                        byte[] objBytes = reader.ReadBytes(objSize);
                        if (objBytes.Length < objSize)
                            return false;
                        objects.Add(IR160struct.BytesToStruct<IR160struct.IR_Obj_t>(objBytes));
                    }

                    m_path = path;
                    m_header = header;
                    m_temps = temps;
                    m_visibleData = visibleData;
                    m_visibleImage = visibleImage;
                    m_objects = objects;
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Takes a frame in place of a file's data, e.g. a camera's live image: width x height
        /// temperatures in degrees Celsius, row by row, with no visible image and no objects.
        /// </summary>
        protected void SetTempData(int width, int height, float[] temps)
        {
            m_header.Width = (ushort)width;
            m_header.Height = (ushort)height;
            m_temps = temps;
            m_visibleData = null;
            m_visibleImage = null;
            m_objects = new List<IR160struct.IR_Obj_t>();
        }

        /// <summary>
        /// Writes the file back where it was read from, with the current header and the given
        /// measurement objects in place of the old ones.
        /// </summary>
        public void SaveFile(List<IR160struct.IR_Obj_t> objects)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(m_path)))
            {
                writer.Write(IR160struct.StructToBytes(m_header));
                foreach (float temp in m_temps)
                    writer.Write(temp);
                if (m_visibleData == null)
                {
                    writer.Write(0);
                }
                else
                {
                    writer.Write(m_visibleData.Length);
                    writer.Write(m_visibleData);
                }
                writer.Write(objects.Count);
                foreach (IR160struct.IR_Obj_t obj in objects)
                    writer.Write(IR160struct.StructToBytes(obj));
            }
            m_objects = new List<IR160struct.IR_Obj_t>(objects);
        }
    }
}
