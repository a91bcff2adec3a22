/*
 * Installs or removes two SharpShell shell extension servers, loaded from DLLs beside the
 * executable, depending on the first command-line argument. Main passes each DLL path to
 * insServer, which loads it through MEF and hands the exported server to ServerTools to register
 * or unregister it for the OS bitness. For the preview server, Main then writes or deletes
 * registry file associations for every file type listed in the server class's association
 * attributes. Most errors are reported in message boxes and do not stop the next step.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using SharpShell.ServerRegistration;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq.Expressions;
using SharpShell;
using SharpShell.Diagnostics;
using SharpShell.Attributes;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace IRServer
{
    class Program
    {
        /// <summary>
        /// Only args[0] is read. With no arguments, or with any first argument other than the two
        /// switches, Main does nothing.
        /// </summary>
        static void Main(string[] args)
        {
            if (args != null&& args.Length>0)
            {
                string arg = args[0];
                if (arg == "-insServer")//安装组件服务
                {
                    // Application.StartupPath is the folder of the running executable, so both
                    // DLLs must sit next to it.
                    string file = Application.StartupPath + "\\WindowsFilePreviewLib.dll";
                    if (File.Exists(file))
                    {
                        try
                        {
                            // Association is attempted only after the install returns. An
                            // exception here skips straight to the catch. The server object is
                            // kept because its type carries the file types to associate.
                            ISharpShellServer server= insServer(file, true);//先安装插件，并保存服务对象
                            if (!CreateFileAssociation(server))//创建文件关联
                                MessageBox.Show("Create file association error");
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show("Install Preview server error:"+e.Message);
                        }
                    }
                    // The context menu install runs whether or not the preview install succeeded.
                    file = Application.StartupPath + "\\WindowsContextMenu.dll";
                    if (File.Exists(file))
                    {
                        try
                        {
                            insServer(file, true);//安装快捷菜单插件
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show("Install ContextMenu server error:" + e.Message);
                        }
                    }                   
                }else if(arg == "-unServer")//卸载组件服务
                {
                    // A preview DLL that is missing or fails to load is reported, and the context
                    // menu is still uninstalled.
                    string file = Application.StartupPath + "\\WindowsFilePreviewLib.dll";
                    try
                    {
                        ISharpShellServer server=insServer(file, false);
                        // Removal uses the file types declared by the same loaded server, so it
                        // undoes what CreateFileAssociation wrote for that DLL.
                        DeleteFileAssociation(server);//清除文件关联
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Uninstall Preview server error:" + e.Message);
                    }
                    file = Application.StartupPath + "\\WindowsContextMenu.dll";
                    insServer(file, false);//卸载快捷菜单插件
                }

            }
        }
        //安装或卸载插件服务
        private static ISharpShellServer insServer(string path,bool install)
        {
            // The catalog loads the assembly from its full path. GetExport needs exactly one
            // ISharpShellServer export and throws if there is none or more than one.
            var catalog = new AssemblyCatalog(Path.GetFullPath(path));
            var container = new CompositionContainer(catalog);
            var server = container.GetExport<ISharpShellServer>().Value;
            if (install)
            {
                ServerTools.initServer(server);//安装
            }
            else
            {
                ServerTools.UnServer(server);//卸载
            }           
            return server;
        }
        //创建文件关联
        private static bool CreateFileAssociation(ISharpShellServer server)
        {
            // The association attributes are read from the server's class. A null result means
            // there is nothing to associate, and the method falls through to return false.
            var fileTypes = COMServerAssociationAttribute.GetAssociations(server.GetType());
            if (fileTypes != null)
            {
                string startPath = Application.StartupPath;
                DirectoryInfo info = new DirectoryInfo(startPath);
                // Executables are searched in the parent of the startup folder; the first one not
                // on the exclusion list becomes the opener of each file type the preview server
                // supports, and the method returns after that single attempt.
                FileInfo[] files = info.Parent.GetFiles("*.exe");//寻找可执行文件
                foreach (var file in files)
                {
                    // These three executable names are skipped, so they never become the opener.
                    if (file.Name != "winUpDataIR.exe"&&file.Name!= "uninst.exe"&&file.Name!="AutoUpdate.exe")
                    {
                        bool associated = true;
                        foreach (var fileType in fileTypes)//预览插件支持的文件类型
                        {
                            // The &= keeps trying the remaining types after a failure. One bad
                            // extension makes the result false but does not stop the others.
                            associated &= ServerTools.CreateFileAssociation(fileType, file.FullName);//创建文件关联
                        }
                        return associated;
                    }
                }
            }
            // This is also reached when the parent folder has no eligible executable.
            return false;
        }
        //清除文件关联
        private static bool DeleteFileAssociation(ISharpShellServer server)
        {
            var fileTypes = COMServerAssociationAttribute.GetAssociations(server.GetType());
            if (fileTypes != null)
            {
                bool deleted = true;
                foreach (var fileType in fileTypes)
                {
                    deleted &= ServerTools.DelFileAssociation(fileType);//清除文件关联
                }
                return deleted;
            }
            return false;
        }
    }
    //操作插件相关方法的工具类
    class ServerTools
    {
        [DllImport("shell32.dll")]
        public extern static void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        //插件初始化，装载服务
        public static void initServer(ISharpShellServer server)
        {
            RegistrationType type;
            // Is64BitOperatingSystem reports the OS, not the process. A 32-bit process on 64-bit
            // Windows therefore still uses OS64Bit.
            if (Environment.Is64BitOperatingSystem)//64位系统
            {
                type = RegistrationType.OS64Bit;
            }
            else
            {
                type = RegistrationType.OS32Bit;
            }

            var serverInfo = ServerRegistrationManager.GetServerRegistrationInfo(server, type);//插件所需配置信息
            // Install and register run only when no registration info exists yet, so running
            // -insServer twice leaves an existing registration untouched.
            if (serverInfo == null)//如果为空说明插件非配置插件 ,
            {
                ServerRegistrationManager.InstallServer(server, type, true);//安装服务

                ServerRegistrationManager.RegisterServer(server, type);//注册服务

                // The shell is notified of a change event with no item pointers once the
                // registration has been written.
                SHChangeNotify(0x08000000, 0, IntPtr.Zero, IntPtr.Zero);
            }
        }
        //卸载插件服务
        public static void UnServer(ISharpShellServer server)
        {
            RegistrationType type;
            if (Environment.Is64BitOperatingSystem)//64位系统
            {
                type = RegistrationType.OS64Bit;
            }
            else
            {
                type = RegistrationType.OS32Bit;
            }

            var serverInfo = ServerRegistrationManager.GetServerRegistrationInfo(server, type);//插件所需配置信息
            // This mirrors initServer: work happens only when registration info exists. Unregister
            // comes before uninstall, the reverse of the install order.
            if (serverInfo != null)
            {
                ServerRegistrationManager.UnregisterServer(server, type);//取消注册服务

                ServerRegistrationManager.UninstallServer(server, type);//卸载服务

                SHChangeNotify(0x08000000, 0, IntPtr.Zero, IntPtr.Zero);
            }
        }
        //创建文件的描述，设置与当前程序进行关联
        public static bool CreateFileAssociation(string fileFormat,string filePath)
        {
            bool associated = true;
            try
            {
                // Example: ".pdf" splits into "" and "pdf", which gives progId "pdfFile". A format
                // with no dot yields a single element, so [1] throws and the method returns false.
                string progId = fileFormat.Split(new char[] { '.' })[1] + "File";   
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(progId))
                using (RegistryKey command = key.CreateSubKey("Shell\\Open\\Command"))
                {
                    key.SetValue("", fileFormat.Split(new char[] { '.' })[1] + " File");
                    // The open command quotes both the executable path and the %1 placeholder, so
                    // paths containing spaces still work, as in "\"app.exe\" \"%1\"".
                    command.SetValue("", "\"" + filePath + "\" \"%1\"");
                }
                // The extension key's default value names the ProgID. This links the extension to
                // the open command written above.
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(fileFormat))
                {
                    key.SetValue("", progId);
                }
            }
            catch
            {
                // Any exception, including a malformed format or a failed registry write, becomes
                // false instead of propagating.
                associated = false;
            }
            return associated;
        }
        //移除文件类型关联
        public static bool DelFileAssociation(string fileFormat)
        {
            try
            {
                // A leading dot is stripped so the key name matches the "abcFile" ProgID built by
                // CreateFileAssociation; the extension key itself stays (it holds the shellex
                // handlers), but no longer points at the ProgID.
                if (fileFormat.IndexOf(".") == 0)
                {
                    fileFormat = fileFormat.Substring(1);
                }
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("." + fileFormat, true))
                {
                    // The null-conditional covers a missing extension key. Passing false to
                    // DeleteValue stops it from throwing when the default value is already absent.
                    key?.DeleteValue("", false);
                }
                // DeleteSubKeyTree throws when the key does not exist, so removing an association
                // that was never created returns false.
                Registry.ClassesRoot.DeleteSubKeyTree(fileFormat + "File");
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
