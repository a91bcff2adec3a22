using System;
using System.Runtime.InteropServices;

namespace IRMeterLibrary
{
    /// <summary>
    /// The fixed records of the IR image file. Strings are fixed width and NUL padded; the readers
    /// trim the padding.
    /// </summary>
    public class IR160struct
    {
        /// <summary>
        /// File parameters written by the camera: save time (yyyyMMddHHmmss), model, serial number
        /// and producer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct IR_FilePara_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Save_Time;
            /// <summary>
            /// The model name as raw bytes; read it with IrImageLibrary.byte2str.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] Flag;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string Serial_Num;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string Producer;
        }

        /// <summary>
        /// The file header: image size, palette, measurement conditions and file parameters.
        /// Temperatures are in degrees Celsius, distance in metres, humidity in percent.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct IR_Header_t
        {
            public ushort Width;
            public ushort Height;
            public int ColorType;
            public float Emiss;
            public float Dist;
            public float Ref_Temp;
            public float Env;
            public float Humid;
            public IR_FilePara_t FilePara;
        }

        /// <summary>
        /// One measurement object: Type 0 point, 1 line, 2 area, 3 point-to-point difference.
        /// Coordinates are image pixels; a point uses X1, Y1 only.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IR_Obj_t
        {
            public byte Type;
            public short Index;
            public short X1;
            public short Y1;
            public short X2;
            public short Y2;
        }

        /// <summary>
        /// Copies a record's marshalled layout into a new byte array.
        /// </summary>
        public static byte[] StructToBytes(object structObj)
        {
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structObj, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        /// <summary>
        /// Reads one record of type T from the start of the bytes.
        /// </summary>
        public static T BytesToStruct<T>(byte[] bytes)
        {
            IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
            try
            {
                Marshal.Copy(bytes, 0, ptr, bytes.Length);
                return (T)Marshal.PtrToStructure(ptr, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
    }
}
