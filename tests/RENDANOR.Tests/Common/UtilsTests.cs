using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using RENDANOR.Common;
using Xunit;

namespace RENDANOR.Tests.Common
{
    public class UtilsTests
    {
        [Fact]
        public void ExtractNumberFromString_TakesFirstNumber_OrDefault()
        {
            // Only the first number counts, so the 64 in "(64-bit)" is ignored. The trailing 0 is
            // the default.
            Assert.Equal(2019, Utils.ExtractNumberFromString("TestStand 2019 (64-bit)", 0));
            // The int cast means only the integer part of the result is checked here.
            Assert.Equal(3, (int)Utils.ExtractNumberFromString("%.3f"));
            Assert.Equal(2.9, Utils.ExtractNumberFromString("<2.9", 1d));
            // With no digits and no default given, the result is 0.
            Assert.Equal(0, Utils.ExtractNumberFromString("%f"));
            // With no digits at all, the supplied default of 1 comes back.
            Assert.Equal(1, Utils.ExtractNumberFromString(">=", 1d));
        }

        [Fact]
        public void ParseDateOrTime_ReadsHistoryAndActionLogFields()
        {
            Assert.Equal(new DateTime(2021, 3, 5), Utils.ParseDateOrTime("05.03.2021"));
            // A two-digit year reads as 20xx, so "21" gives 2021.
            Assert.Equal(new DateTime(2021, 3, 5), Utils.ParseDateOrTime("05.03.21"));
            // A time on its own lands on today's date. Milliseconds may follow "." or ":", and
            // "025" is 25 ms.
            Assert.Equal(DateTime.Today.Add(new TimeSpan(0, 14, 7, 9, 250)), Utils.ParseDateOrTime("14:07:09.250"));
            Assert.Equal(DateTime.Today.Add(new TimeSpan(0, 14, 7, 9, 25)), Utils.ParseDateOrTime("14:07:09:025"));
            // Unparsable text throws FormatException rather than returning a default.
            Assert.Throws<FormatException>(() => Utils.ParseDateOrTime("undefined"));
        }

        [Fact]
        public void ParseDateAndTime_ReadsConverterAndOverviewTimestamps()
        {
            var expected = new DateTime(2021, 3, 5, 14, 7, 9, 250);
            Assert.Equal(expected, Utils.ParseDateAndTime("05.03.2021 14:07:09.250"));
            // The slash form is month first, so "03/05" is 5 March, the same date as "05.03".
            Assert.Equal(expected, Utils.ParseDateAndTime("03/05/2021 14:07:09.250"));
            // Overview export: "dd.MM.yy HH:mm:ss" after "; ", so with a leading space.
            Assert.Equal(new DateTime(2021, 3, 5, 14, 7, 9), Utils.ParseDateAndTime(" 05.03.21 14:07:09"));
            // A date with no time part is rejected by this parser.
            Assert.Throws<FormatException>(() => Utils.ParseDateAndTime("05.03.2021"));
        }

        [Fact]
        public void Zip_PacksFilesByName_EvenWhileALogIsOpen()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ltt_zip_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "logs"));
            try
            {
                string config = Path.Combine(dir, "ltt_config.xml");
                string log = Path.Combine(dir, "logs", "error.log");
                File.WriteAllText(config, "<config/>");
                string zip = Path.Combine(dir, "data.zip");
                // FileShare.ReadWrite keeps the log open for writing, as a running logger would,
                // so Zip has to read it while this handle is still held.
                using (var writer = new StreamWriter(new FileStream(log, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)))
                {
                    writer.Write("error line");
                    writer.Flush();
                    // Entries are named by file name only, in the order given. The "logs" folder
                    // does not appear in the archive.
                    Utils.Zip(new[] { config, log }, zip, false);
                }

                using (var archive = new ZipArchive(File.OpenRead(zip)))
                {
                    Assert.Equal(new[] { "ltt_config.xml", "error.log" }, archive.Entries.Select(x => x.FullName).ToArray());
                    using (var reader = new StreamReader(archive.GetEntry("error.log").Open()))
                        Assert.Equal("error line", reader.ReadToEnd());
                }
            }
            finally
            {
                // The recursive delete removes the temp folder even when an assert has failed.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MakeRelativePath_FromBaseDirectory()
        {
            string basePath = Path.Combine(Path.GetTempPath(), "LTT");
            Assert.Equal(Path.Combine("config", "mes sy.xml"),
                Utils.MakeRelativePath(basePath, Path.Combine(basePath, "config", "mes sy.xml")));
        }
    }
}
