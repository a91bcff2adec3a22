// Stand-in for the IR camera, a device: its scene is the IR image file named by the environment
// variable IRCAMERA_SCENE, read with IRMeterLibrary and scaled to 640 x 480; the shapes block it is
// sent is kept and reported on stderr.
using System;
using IRMeterLibrary;

namespace IRCamera
{
    public class Camera
    {
        public const int Width = 640;
        public const int Height = 480;

        private float[] m_frame;
        private byte[] m_userData;

        /// <summary>
        /// Reads the scene; false (not connected) when IRCAMERA_SCENE is unset or its file can't be read.
        /// </summary>
        public bool Connect()
        {
            string path = Environment.GetEnvironmentVariable("IRCAMERA_SCENE");
            IrImageLibrary scene = new IrImageLibrary();
            if (string.IsNullOrEmpty(path) || !scene.OpenFile(path))
                return false;
            m_frame = new float[Width * Height];
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    m_frame[y * Width + x] = scene.GetTemp(x * scene.Width / Width, y * scene.Height / Height);
            return true;
        }

        /// <summary>
        /// The current frame: Width x Height temperatures in °C, row by row; null when not connected.
        /// </summary>
        public float[] GetFrame()
        {
            return m_frame;
        }

        /// <summary>
        /// Takes the shapes block (objCanvas.UserData) and keeps it.
        /// </summary>
        public void SetUserData(byte[] data)
        {
            m_userData = data;
            Console.Error.WriteLine("IRCamera: kept the shapes block, {0} bytes (camera stand-in)", m_userData.Length);
        }

        public void Disconnect()
        {
            m_frame = null;
        }
    }
}
