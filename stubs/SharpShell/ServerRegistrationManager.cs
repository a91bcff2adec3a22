// Stand-in for SharpShell.ServerRegistration (ServerRegistrationManager, RegistrationType): keeps a shell
// server's registration under HKEY_CLASSES_ROOT, in the registry view that the RegistrationType names.
//   install:  CLSID\{guid} = server name, CLSID\{guid}\InprocServer32 = mscoree.dll, Class, Assembly, CodeBase
//   register: <file type>\shellex\{guid} = server name, for each COMServerAssociation file type
using System;
using Microsoft.Win32;
using SharpShell.Attributes;

namespace SharpShell.ServerRegistration
{
    public enum RegistrationType
    {
        OS32Bit,
        OS64Bit
    }

    public sealed class ServerRegistrationInfo
    {
        public string ServerName { get; internal set; }
        public string ServerPath { get; internal set; }
    }

    public static class ServerRegistrationManager
    {
        // Null when the server's class is not installed.
        public static ServerRegistrationInfo GetServerRegistrationInfo(ISharpShellServer server, RegistrationType type)
        {
            using (var root = Root(type))
            using (var key = root.OpenSubKey(ClassKey(server)))
            using (var inproc = key?.OpenSubKey("InprocServer32"))
            {
                if (key == null) return null;
                return new ServerRegistrationInfo { ServerName = (string)key.GetValue(""), ServerPath = (string)inproc?.GetValue("CodeBase") };
            }
        }

        public static void InstallServer(ISharpShellServer server, RegistrationType type, bool codeBase)
        {
            var serverType = server.GetType();
            using (var root = Root(type))
            using (var key = root.CreateSubKey(ClassKey(server)))
            using (var inproc = key.CreateSubKey("InprocServer32"))
            {
                key.SetValue("", serverType.Name);
                inproc.SetValue("", "mscoree.dll");
                inproc.SetValue("Class", serverType.FullName);
                inproc.SetValue("Assembly", serverType.Assembly.FullName);
                if (codeBase) inproc.SetValue("CodeBase", new Uri(serverType.Assembly.Location).AbsoluteUri);
            }
        }

        public static void RegisterServer(ISharpShellServer server, RegistrationType type)
        {
            using (var root = Root(type))
                foreach (var fileType in COMServerAssociationAttribute.GetAssociations(server.GetType()))
                    using (var key = root.CreateSubKey(HandlerKey(fileType, server)))
                        key.SetValue("", server.GetType().Name);
        }

        public static void UnregisterServer(ISharpShellServer server, RegistrationType type)
        {
            using (var root = Root(type))
                foreach (var fileType in COMServerAssociationAttribute.GetAssociations(server.GetType()))
                    root.DeleteSubKeyTree(HandlerKey(fileType, server), false);
        }

        public static void UninstallServer(ISharpShellServer server, RegistrationType type)
        {
            using (var root = Root(type))
                root.DeleteSubKeyTree(ClassKey(server), false);
        }

        static RegistryKey Root(RegistrationType type)
        {
            return RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, type == RegistrationType.OS64Bit ? RegistryView.Registry64 : RegistryView.Registry32);
        }

        static string ClassKey(ISharpShellServer server)
        {
            return @"CLSID\" + server.GetType().GUID.ToString("B");
        }

        /// <summary>
        /// This stub files every handler directly under shellex by its class id. SharpShell instead
        /// chooses the key from the kind of shell extension, such as shellex\ContextMenuHandlers
        /// for a context menu.
        /// </summary>
        static string HandlerKey(string fileType, ISharpShellServer server)
        {
            return fileType + @"\shellex\" + server.GetType().GUID.ToString("B");
        }
    }
}
