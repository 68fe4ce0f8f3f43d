using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace RENDANOR.Tests.TsTool
{
    /// <summary>
    /// Runs RENDANOR.TS.Tool.exe (needs a display: xvfb-run) from an LTT installation laid out in a
    /// temp folder: root\LTT GUI (the tool beside RENDANOR.LTT.GUI.exe), root\LTT TS, root\LTT Config.
    /// Each run logs the settings the tool leaves in the TestStand engine; the tests read that log.
    /// The TestStand stand-in keeps those settings from one run to the next in a file under root.
    /// </summary>
    public class TsToolProgramTests : IDisposable
    {
        const string LTT_TYPES = @"LTT TS\config\RENDANOR.LTT.Types.ini";
        readonly string root = Path.Combine(Path.GetTempPath(), "ts_tool_" + Guid.NewGuid().ToString("N"));

        public TsToolProgramTests()
        {
            // The test assembly sits in tests/RENDANOR.Tests/bin/<configuration>/net48.
            var bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string toolBin = Path.Combine(bin.Parent.Parent.Parent.Parent.Parent.FullName, "010_RENDANOR", "bin", bin.Parent.Name, "net48");
            string guiDir = Path.Combine(root, "LTT GUI");
            Directory.CreateDirectory(guiDir);
            foreach (var f in Directory.GetFiles(toolBin))
            {
                File.Copy(f, Path.Combine(guiDir, Path.GetFileName(f)));
            }
            File.WriteAllText(Path.Combine(guiDir, "RENDANOR.LTT.GUI.exe"), "");
            Directory.CreateDirectory(Path.Combine(root, @"LTT TS\lib"));
            foreach (var ini in new[] { LTT_TYPES, Messy1, Messy2, Messy2FD })
            {
                string path = Path.Combine(root, ini);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "");
            }
        }

        const string Messy1 = @"LTT TS\lib\RENDANOR.MesSy\V1\RENDANOR.MesSyI.Types.ini";
        const string Messy2 = @"LTT TS\lib\RENDANOR.MesSy\RENDANOR.MesSyII.Types.ini";
        const string Messy2FD = @"LTT TS\lib\RENDANOR.MesSy.FD\RENDANOR.MesSyIIFD.Types.ini";

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        void WriteMainConfig(string messyVersion)
        {
            Directory.CreateDirectory(Path.Combine(root, "LTT Config"));
            File.WriteAllText(Path.Combine(root, "LTT Config", "ltt_main_config.xml"),
                "<LttMainConfig><LttSettings><MessyVersion>" + messyVersion + "</MessyVersion></LttSettings></LttMainConfig>");
        }

        /// <summary>Runs the tool to its end and returns its log messages (console target).</summary>
        List<string> RunTool(string arguments)
        {
            var psi = new ProcessStartInfo(Path.Combine(root, "LTT GUI", "RENDANOR.TS.Tool.exe"), arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = root,
            };
            // Each test's runs share the TestStand stand-in's settings file in its own folder.
            psi.EnvironmentVariables["TESTSTAND_STANDIN_DIR"] = root;
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000), "tool did not end");
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                             .Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("INFO ") || l.StartsWith("ERROR "))
                             .Select(l => l.Substring(l.IndexOf(' ') + 1)).ToList();
            }
        }

        /// <summary>The indented entries listed after a heading of ShowInfo.</summary>
        static List<string> Listed(List<string> log, string heading)
        {
            return log.SkipWhile(l => l != heading).Skip(1).TakeWhile(l => l.StartsWith("\t")).Select(l => l.Substring(1)).ToList();
        }

        [Theory]
        [InlineData("1", Messy1)]
        [InlineData("2", Messy2)]
        [InlineData("2.1", Messy2FD)]
        [InlineData("3", null)]
        public void SetLttConfig_AddsSearchPathsAndTheTypesOfTheConfiguredMesSyVersion(string messyVersion, string messyTypes)
        {
            WriteMainConfig(messyVersion);

            var log = RunTool("--set-ltt-config");

            Assert.Equal(new[] { Path.Combine(root, @"LTT TS\lib") + "\t(recursive)", Path.Combine(root, "LTT GUI") },
                         Listed(log, "TestStand search paths:"));
            // Each types file is inserted at the top, so the LTT types, added last, come first.
            var palette = new List<string> { Path.Combine(root, LTT_TYPES) };
            if (messyTypes != null) { palette.Add(Path.Combine(root, messyTypes)); }
            Assert.Equal(palette, Listed(log, "TestStand type palette:"));
        }

        [Fact]
        public void SetConfigDir_EmptyValue_SetsTheDefaultConfigFolderOfTheRunningVersion()
        {
            var log = RunTool("--set-config-dir \"\"");

            string expected = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                string.Format(@"National Instruments\TestStand 2019 ({0})\Cfg", Environment.Is64BitProcess ? "64-bit" : "32-bit"));
            Assert.Contains("TestStand configuration path was set to '" + expected + "'.", log);
        }

        [Fact]
        public void SetConfigDir_TheNextStartUsesTheFolder()
        {
            string dir = Path.Combine(root, "cfg");
            Directory.CreateDirectory(dir);

            RunTool("--set-config-dir \"" + dir + "\"");

            Assert.Contains("TestStand config path: " + dir, RunTool("--set-ltt-config"));
        }

        [Fact]
        public void RemoveLttConfig_TheDefaultFolderListsNoLttEntries_AndTheLttFolderKeepsThem()
        {
            WriteMainConfig("2");
            string setLttFolder = "--set-config-dir \"" + Path.Combine(root, @"LTT TS\config") + "\"";
            RunTool(setLttFolder);
            RunTool("--set-ltt-config");

            // Remove LTT config sets the default folder; each run lists the settings it started with.
            RunTool("--set-config-dir \"\"");
            var log = RunTool("--set-config-dir \"\"");
            Assert.Empty(Listed(log, "TestStand search paths:"));
            Assert.Empty(Listed(log, "TestStand type palette:"));

            RunTool(setLttFolder);
            log = RunTool(setLttFolder);
            Assert.Equal(2, Listed(log, "TestStand search paths:").Count);
            Assert.Equal(2, Listed(log, "TestStand type palette:").Count);
        }

        [Fact]
        public void OptionParameter_OptionLastHasNone_AndAnOptionNameIsTakenAsTheParameter()
        {
            WriteMainConfig("2");

            // --set-config-dir takes the next argument as its folder, which does not exist.
            var log = RunTool("--set-config-dir --set-ltt-config");
            Assert.Contains("config dir '--set-ltt-config' does not exist", log);
            Assert.Empty(Listed(log, "TestStand type palette:"));

            // --set-config-dir last has no folder, so the LTT config is applied.
            Assert.Equal(2, Listed(RunTool("--set-ltt-config --set-config-dir"), "TestStand type palette:").Count);
        }
    }
}
