using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;
using Res = RENDANOR.LTT.Resources.Resources;

namespace RENDANOR.Tests.Gui
{
    /// <summary>
    /// The GUI's resource strings as its String.Format callers use them (read through the
    /// generated Resources class), and the embedded files.
    /// </summary>
    public class ResourcesTests
    {
        // Resource name -> number of arguments its String.Format callers pass (001 and 012's
        // LttConfigModel.Validate through the Localization table Bootstrap fills).
        private static readonly Dictionary<string, int> FormatCallers = new Dictionary<string, int>
        {
            { "ERR_CONF_INVALID", 1 }, { "ERR_CONFIG_DB_INIT1", 1 }, { "ERR_ERRNUM_MISMATCH", 3 },
            { "ERR_FILE_COPY", 2 }, { "ERR_HIST_CONFIG", 1 }, { "ERR_LANG_SET", 1 }, { "ERR_LIM_GEN1", 2 },
            { "ERR_SEQ_FG_OPMODES", 1 }, { "ERR_SEQ_NO_ENTRY_POINT", 1 }, { "ERR_SEQ_NO_OPMODES", 1 },
            { "ERR_SEQ_NO_PROC_MODEL", 1 }, { "ERROR_SEQ_INVALID_PARAM", 3 }, { "ERROR_SEQ_INVALID_PARAM_TYPE", 3 },
            { "TXT_CONFIG_SAVED_AT", 1 }, { "TXT_IMPORT_LIMITS_DONE", 1 }, { "TXT_MEAS_RECORD_DELETE", 2 },
            { "TXT_MUST_BE_GT_THAN", 1 }, { "TXT_VALIDATION_DUT_ASSIGN", 1 }, { "TXT_VALIDATION_MULTIPL_ORDERS", 1 },
            { "TXT_VALIDATION_NO_OPMODE", 1 }, { "TXT_VALIDATION_OPMODE_NON_EXIST", 1 },
        };

        [Fact]
        public void EveryStringHasExactlyThePlaceholdersItsCallersPass()
        {
            // The SQL create script is excluded here and checked in the next test.
            var strings = typeof(Res).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string) && p.Name != "FILE_MYSQL_CONFIGDB_CREATE")
                .ToDictionary(p => p.Name, p => (string)p.GetValue(null));
            // The count pins the resource set: adding or removing a string means updating this
            // number.
            Assert.Equal(483, strings.Count);
            foreach (var entry in strings)
            {
                Assert.False(string.IsNullOrWhiteSpace(entry.Value), entry.Key);
                int count;
                if (!FormatCallers.TryGetValue(entry.Key, out count))
                {
                    // A "{" followed by a digit marks a String.Format placeholder, which only
                    // strings with a listed caller may hold.
                    Assert.False(Regex.IsMatch(entry.Value, @"\{\d"), entry.Key + " has placeholders but no format caller");
                    continue;
                }
                // Distinct marker arguments show that every index from 0 to count-1 is used. An
                // index at or above count makes string.Format throw FormatException.
                var args = Enumerable.Range(0, count).Select(i => (object)("<arg" + i + ">")).ToArray();
                string text = string.Format(entry.Value, args);
                Assert.All(args, a => Assert.Contains((string)a, text));
            }
            // AdvancedInherit formats the two strings joined.
            Assert.EndsWith("50", string.Format(Res.TXT_ERROR_NUMBER + " " + Res.TXT_MUST_BE_GT_THAN, 50));
        }

        [Fact]
        public void EmbeddedFilesAreTheSchemaScriptSoundAndImages()
        {
            // MainViewModel.CheckConfigDataBase replaces the script's database name.
            Assert.Contains("CREATE DATABASE IF NOT EXISTS `LttConfig`", Res.FILE_MYSQL_CONFIGDB_CREATE);
            using (var sound = Res.AlarmSound)
            {
                var header = new byte[4];
                sound.Read(header, 0, 4);
                // A WAV file begins with the four ASCII bytes "RIFF".
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(header));
            }
            Assert.Equal(16, Res.IMG_DUMMY.Width);
        }
    }
}
