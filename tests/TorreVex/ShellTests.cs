/*
 * Checks xmlConfig's user settings and AppUpdater's version comparison. The constructor points the
 * static xmlConfig.UserFile into a fresh temp folder, and Dispose restores the saved path and
 * deletes the folder, so IniReset and writes never reach the usual user copy. The config tests
 * read values that IniReset takes from the shipped DefaultFile.
 */
using System;
using System.IO;
using TorreVex.Tools;
using Xunit;

namespace TorreVex.Tests
{
    public class ShellTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "TorreVexShell" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this keeps the path that was in
        /// use before the redirect.
        /// </summary>
        readonly string userFile = xmlConfig.UserFile;

        public ShellTests()
        {
            // The user folder is not created here, so each test starts with no user copy at all.
            xmlConfig.UserFile = Path.Combine(folder, "user", "Config.xml");
        }

        public void Dispose()
        {
            xmlConfig.UserFile = userFile;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void IniResetMakesTheUserCopyFromTheShippedDefaultsWhenItIsMissing()
        {
            xmlConfig config = new xmlConfig();
            config.IniReset();

            Assert.Equal("en-US", config.ReadConfig("Language"));
            Assert.Equal("°C", config.ReadConfig("TempUnit"));
            Assert.Equal("#FFFFFF00", config.ReadConfig("SelectColor"));
        }

        [Fact]
        public void WrittenSettingsAreReadBackAndOutliveTheResetOfTheNextStart()
        {
            xmlConfig config = new xmlConfig();
            config.IniReset();
            config.WriteConfig("TempUnit", "°F");
            config.WriteConfig("Customer", "ACME");

            config.IniReset();

            Assert.Equal("°F", config.ReadConfig("TempUnit"));
            Assert.Equal("ACME", new xmlConfig().ReadConfig("Customer"));
            // The write went to the user copy only, so the shipped defaults still hold °C.
            Assert.Contains("<TempUnit>°C</TempUnit>", File.ReadAllText(xmlConfig.DefaultFile));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(0, false)]
        [InlineData(-1, false)]
        public void CheckForUpdateOffersOnlyANewerVersionThanTheProgramsOwn(int majorStep, bool expected)
        {
            Version own = typeof(AppUpdater).Assembly.GetName().Version;
            Directory.CreateDirectory(folder);
            string list = Path.Combine(folder, "UpdateList.xml");
            File.WriteAllText(list, string.Format("<AutoUpdater><Application><Version>{0}.{1}.{2}.{3}</Version></Application>"
                + "<Content>Fixes</Content></AutoUpdater>", own.Major + majorStep, own.Minor, own.Build, own.Revision));

            // Equal and older versions must both come out false.
            Assert.Equal(expected, new AppUpdater().CheckForUpdate(list));
        }
    }
}
