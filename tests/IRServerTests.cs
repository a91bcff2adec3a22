/*
 * Exercises IRServer's registration steps against the real HKEY_CLASSES_ROOT, calling Program's
 * private static methods through reflection and ServerTools directly. Install and Uninstall chain
 * the steps in a fixed order. Dump turns the four touched keys into one sorted string, so a whole
 * registration can be compared before and after. Each test starts and ends with those keys
 * deleted, because the constructor calls Dispose. One test instead runs IRServer.exe under mono in
 * a scratch folder with its own registry directory, then reads the value files written there.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using IRServer;
using SharpShell;
using SharpShell.Attributes;
using Microsoft.Win32;
using Xunit;

namespace TorreVex.Tests
{
    // Runs IRServer's steps in-process, in the order Main runs them, on the stub server DLLs that the build
    // copies beside this assembly. Main itself takes the servers from Application.StartupPath, which under
    // the xunit runner is the runner's folder, so the tests hand the steps their paths.
    public class IRServerTests : IDisposable
    {
        /// <summary>
        /// The path is only compared as text: the open command written for the ProgId must be this
        /// path in quotes, followed by "%1".
        /// </summary>
        const string Exe = "/opt/Torre Vex/TorreVex.exe";
        /// <summary>
        /// Order matters: index 0 is the preview server, whose uninstall result is passed to
        /// DeleteFileAssociation, and index 1 is the context menu server.
        /// </summary>
        static readonly string[] Dlls = { typeof(WindowsFilePreviewLib.IrPreviewHandler).Assembly.Location,
            typeof(WindowsContextMenu.IrContextMenu).Assembly.Location };
        /// <summary>
        /// These are the two server class keys, the ProgId and the extension. Dispose deletes all
        /// four, while the uninstall test checks only the first three.
        /// </summary>
        static readonly string[] Keys = { ClassKey(typeof(WindowsFilePreviewLib.IrPreviewHandler)),
            ClassKey(typeof(WindowsContextMenu.IrContextMenu)), "irtFile", ".irt" };

        /// <summary>
        /// Format "B" writes the GUID in braces, so the key reads CLSID\{...}.
        /// </summary>
        static string ClassKey(Type server) => @"CLSID\" + server.GUID.ToString("B");

        /// <summary>
        /// Looks the method up by name alone and returns its boxed result. An exception thrown
        /// inside arrives wrapped in TargetInvocationException.
        /// </summary>
        static object Call(string method, params object[] args) =>
            typeof(Program).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        /// <summary>
        /// Installs the preview server, then the .irt association, then the context menu server.
        /// CreateFileAssociation must report success, or the test stops at that step.
        /// </summary>
        static void Install()
        {
            Call("insServer", Dlls[0], true);
            Assert.True(ServerTools.CreateFileAssociation(".irt", Exe));
            Call("insServer", Dlls[1], true);
        }

        static void Uninstall()
        {
            // Whatever uninstalling the preview server returns is passed straight to
            // DeleteFileAssociation, which must return true.
            Assert.True((bool)Call("DeleteFileAssociation", Call("insServer", Dlls[0], false)));
            Call("insServer", Dlls[1], false);
        }

        static string Value(string key) { using (var k = Registry.ClassesRoot.OpenSubKey(key)) return (string)k?.GetValue(""); }

        /// <summary>
        /// Value and subkey names are sorted before joining, so two dumps match when the trees hold
        /// the same data, whatever order the registry lists them in.
        /// </summary>
        static string Dump(RegistryKey key) => key.Name
            + string.Concat(key.GetValueNames().OrderBy(n => n).Select(n => "|" + n + "=" + key.GetValue(n)))
            + string.Concat(key.GetSubKeyNames().OrderBy(n => n).Select(n => { using (var k = key.OpenSubKey(n)) return Dump(k); }));

        /// <summary>
        /// A missing key becomes "-", so a key that a second install creates or removes also
        /// changes the dump.
        /// </summary>
        static string Dump() => string.Join("\n", Keys.Select(n => { using (var k = Registry.ClassesRoot.OpenSubKey(n)) return k == null ? "-" : Dump(k); }));

        public IRServerTests() => Dispose(); // start without a registration left by a real install

        public void Dispose()
        {
            // Passing false means a missing key raises no error, so this cleanup also runs on a
            // machine with nothing registered.
            foreach (var key in Keys) Registry.ClassesRoot.DeleteSubKeyTree(key, false);
        }

        [Fact]
        public void InstallWritesBothServersAndTheAssociation()
        {
            Install();
            Assert.Equal("IrPreviewHandler", Value(Keys[0]));
            Assert.Equal("IrContextMenu", Value(Keys[1]));
            Assert.Equal("\"" + Exe + "\" \"%1\"", Value(@"irtFile\Shell\Open\Command"));
            Assert.Equal("irtFile", Value(".irt"));
        }

        [Fact]
        public void SecondInstallChangesNothing()
        {
            Install();
            // Mark the registration: an install that ran again would write the class name back.
            using (var k = Registry.ClassesRoot.OpenSubKey(Keys[0], true)) k.SetValue("", "installed before");
            string before = Dump();
            Install();
            // Equal dumps mean the second install neither rewrote the marked default value nor
            // added or removed anything under the four keys.
            Assert.Equal(before, Dump());
        }

        [Fact]
        public void UninstallRemovesTheServersAndTheProgId()
        {
            Install();
            Uninstall();
            Assert.All(Keys.Take(3), key => Assert.Null(Registry.ClassesRoot.OpenSubKey(key)));
        }

        [Fact]
        public void InstallAssociatesEachFileTypeThePreviewServerDeclares()
        {
            // As installed: IRServer.exe in a folder beside the program, with a preview server that serves two types.
            string app = Path.Combine(Path.GetTempPath(), "IRServer" + Guid.NewGuid().ToString("N")), folder = Path.Combine(app, "IRServer");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(app, "TorreVex.exe"), "");
            string bin = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            foreach (string file in new[] { "IRServer.exe", "SharpShell.dll", "libshell32.so" })
                File.Copy(Path.Combine(bin, file), Path.Combine(folder, file));
            // Emits WindowsFilePreviewLib.dll into the folder with one public type, exported as
            // ISharpShellServer and associated with both .irt and .irx, so the install has two
            // file types to handle.
            AssemblyName name = new AssemblyName("WindowsFilePreviewLib");
            AssemblyBuilder dll = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, folder);
            TypeBuilder server = dll.DefineDynamicModule(name.Name, name.Name + ".dll").DefineType("TwoTypes", TypeAttributes.Public, null, new[] { typeof(ISharpShellServer) });
            server.SetCustomAttribute(new CustomAttributeBuilder(typeof(ExportAttribute).GetConstructor(new[] { typeof(Type) }), new object[] { typeof(ISharpShellServer) }));
            server.SetCustomAttribute(new CustomAttributeBuilder(typeof(COMServerAssociationAttribute).GetConstructor(new[] { typeof(string[]) }), new object[] { new[] { ".irt", ".irx" } }));
            server.CreateType();
            dll.Save(name.Name + ".dll");

            // UseShellExecute must be false for EnvironmentVariables to reach the child process.
            ProcessStartInfo start = new ProcessStartInfo("mono", "IRServer.exe -insServer") { WorkingDirectory = folder, UseShellExecute = false };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(app, "registry"); // its own HKEY_CLASSES_ROOT
            using (Process run = Process.Start(start))
                Assert.True(run.WaitForExit(60000));

            // Mono's file-backed registry keeps each key as a directory, with that key's values in
            // values.xml.
            string root = Path.Combine(app, "registry", "ClassesRoot");
            foreach (string type in new[] { "irt", "irx" })
            {
                Assert.Contains(">" + type + "File<", File.ReadAllText(Path.Combine(root, "." + type, "values.xml")));
                // The command must hold the absolute path of TorreVex.exe from the folder above
                // the IRServer folder.
                Assert.Contains(Path.Combine(app, "TorreVex.exe"), File.ReadAllText(Path.Combine(root, type + "file", "shell", "open", "command", "values.xml")));
            }
            Directory.Delete(app, true);
        }

        [Fact]
        public void CreateFileAssociationFailsForATypeWithoutADot()
        {
            // Without the leading dot, the association is refused and the call returns false.
            Assert.False(ServerTools.CreateFileAssociation("irt", Exe));
        }
    }
}
