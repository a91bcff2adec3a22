using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace TorreVex
{
    /// <summary>
    /// The application that the first copy of the program runs; it is handed the command lines of
    /// later launches.
    /// </summary>
    public interface ISingleInstanceApp
    {
        /// <summary>
        /// args is a later launch's whole command line, the exe path first.
        /// </summary>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    /// <summary>
    /// Keeps the program to one copy per user. The first copy holds a named mutex and listens on
    /// a named pipe of the same name; a later launch writes its command line there, one argument
    /// a line, and ends.
    /// </summary>
    public static class SingleInstance<TApp> where TApp : Application, ISingleInstanceApp
    {
        private static Mutex singleInstanceMutex;
        private static string channelName;
        private static NamedPipeServerStream channel;
        private static Dispatcher dispatcher;

        /// <summary>
        /// True for the first copy, which then listens for later launches; a later launch hands
        /// its command line over and gets false.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            channelName = uniqueName + Environment.UserName;
            bool firstInstance;
            singleInstanceMutex = new Mutex(true, channelName, out firstInstance);
            if (firstInstance)
            {
                // The application is created on this thread after this call and runs this
                // thread's dispatcher.
                dispatcher = Dispatcher.CurrentDispatcher;
                Listen();
            }
            else
            {
                SignalFirstInstance(Environment.GetCommandLineArgs());
            }
            return firstInstance;
        }

        /// <summary>
        /// Releases the mutex and closes the channel.
        /// </summary>
        public static void Cleanup()
        {
            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.ReleaseMutex();
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }
            if (channel != null)
            {
                channel.Dispose();
                channel = null;
            }
        }

        private static void SignalFirstInstance(IList<string> args)
        {
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", channelName, PipeDirection.Out))
            {
                try
                {
                    pipe.Connect(5000);
                }
                catch (TimeoutException)
                {
                    // The first copy does not answer (it is closing): this launch ends unheard.
                    return;
                }
                using (StreamWriter writer = new StreamWriter(pipe))
                {
                    foreach (string arg in args)
                        writer.WriteLine(arg);
                }
            }
        }

        private static void Listen()
        {
            channel = new NamedPipeServerStream(channelName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            channel.BeginWaitForConnection(OnConnected, channel);
        }

        /// <summary>
        /// Runs on a pool thread when a later launch connects: reads its command line, listens
        /// again, and passes the lines to the application on its dispatcher.
        /// </summary>
        private static void OnConnected(IAsyncResult result)
        {
            NamedPipeServerStream pipe = (NamedPipeServerStream)result.AsyncState;
            try
            {
                pipe.EndWaitForConnection(result);
            }
            catch (ObjectDisposedException)
            {
                // Cleanup closed the channel.
                return;
            }
            List<string> args = new List<string>();
            using (StreamReader reader = new StreamReader(pipe))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    args.Add(line);
            }
            Listen();
            dispatcher.BeginInvoke(new Action(delegate
            {
                ((TApp)Application.Current).SignalExternalCommandLineArgs(args);
            }));
        }
    }
}
