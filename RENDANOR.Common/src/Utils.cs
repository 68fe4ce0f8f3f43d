using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;

namespace RENDANOR.Common
{
    /// <summary>
    /// Small helpers shared by the LTT parts: number and date parsing, zipping, relative paths,
    /// running code on the UI thread and a stopwatch for start-up timing.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// One stopwatch for the whole program, used to time loading steps across classes.
        /// </summary>
        public static readonly Stopwatch GlobalStopWatch = new Stopwatch();

        private static readonly Regex NumberPattern = new Regex(@"-?\d+(\.\d+)?", RegexOptions.Compiled);

        // Dates as the program writes them (history "dd.MM.yyyy", action log "dd.MM.yy"), and
        // the US form the history converter also accepts.
        private static readonly string[] DateFormats = { "dd.MM.yyyy", "dd.MM.yy", "MM/dd/yyyy" };

        // Times with milliseconds, the older colon-separated milliseconds, or whole seconds.
        private static readonly string[] TimeFormats = { "HH:mm:ss.fff", "HH:mm:ss:fff", "HH:mm:ss:ff", "HH:mm:ss" };

        private static readonly string[] DateAndTimeFormats = CombineFormats();

        /// <summary>
        /// Returns the first number found in the text, e.g. 2019 for "TestStand 2019", 3 for
        /// "%.3f" and 2.9 for "&lt;2.9"; defaultValue when the text holds none.
        /// </summary>
        public static double ExtractNumberFromString(string text, double defaultValue = 0)
        {
            if (text == null) return defaultValue;
            var match = NumberPattern.Match(text);
            return match.Success ? double.Parse(match.Value, CultureInfo.InvariantCulture) : defaultValue;
        }

        /// <summary>
        /// Parses a date ("05.03.2021") or a time of day ("14:07:09.250"); a time alone falls on
        /// today's date. Throws FormatException for anything else.
        /// </summary>
        public static DateTime ParseDateOrTime(string text)
        {
            return ParseExact(text, DateFormats, TimeFormats);
        }

        /// <summary>
        /// Parses a date and a time of day separated by a space, e.g. "05.03.2021 14:07:09.250" or
        /// "05.03.21 14:07:09". Throws FormatException for anything else.
        /// </summary>
        public static DateTime ParseDateAndTime(string text)
        {
            return ParseExact(text, DateAndTimeFormats);
        }

        /// <summary>
        /// Writes the files into a new zip archive at zipPath (an existing file is replaced).
        /// Entries are named by file name alone unless keepDirectories is set, then by their path
        /// without the root. Files still open for writing (log files) are read as they are.
        /// </summary>
        public static void Zip(IEnumerable<string> files, string zipPath, bool keepDirectories)
        {
            using (var zipStream = new FileStream(zipPath, FileMode.Create, FileAccess.Write))
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    string fullPath = Path.GetFullPath(file);
                    string entryName = keepDirectories
                        ? fullPath.Substring(Path.GetPathRoot(fullPath).Length)
                        : Path.GetFileName(fullPath);
                    var entry = archive.CreateEntry(entryName.Replace('\\', '/'));
                    entry.LastWriteTime = File.GetLastWriteTime(fullPath);
                    using (var source = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    using (var target = entry.Open())
                    {
                        source.CopyTo(target);
                    }
                }
            }
        }

        // WPF is not there on every runtime the parts run on (Mono has none).
        private static readonly bool HasWpf =
            Type.GetType("System.Windows.Application, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") != null;

        /// <summary>
        /// Runs the action on the UI thread of the WPF application, waiting for it; without an
        /// application, or when already on its thread, runs it directly.
        /// </summary>
        public static void InvokeHelper(Action action)
        {
            if (!HasWpf || !InvokeOnUiThread(action))
                action();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InvokeOnUiThread(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                return false;
            dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, action);
            return true;
        }

        /// <summary>
        /// Debug trace of a Dispose(bool) call: an object reached from its finalizer
        /// (disposing false) was never disposed.
        /// </summary>
        public static void DebugFinalize(object obj, bool disposing)
        {
            Debug.WriteLine("{0}: {1}", obj.GetType().FullName, disposing ? "disposed" : "finalized without Dispose");
        }

        /// <summary>
        /// Path of toPath relative to the directory fromPath, e.g. "config\messy.xml" for
        /// "C:\LTT" and "C:\LTT\config\messy.xml". Paths on another drive stay absolute.
        /// </summary>
        public static string MakeRelativePath(string fromPath, string toPath)
        {
            string fromDir = Path.GetFullPath(fromPath);
            if (!fromDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fromDir += Path.DirectorySeparatorChar;

            var fromUri = new Uri(fromDir);
            var toUri = new Uri(Path.GetFullPath(toPath));
            if (fromUri.Scheme != toUri.Scheme)
                return toPath;

            string relative = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());
            if (toUri.Scheme.Equals("file", StringComparison.OrdinalIgnoreCase))
                relative = relative.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            return relative;
        }

        private static DateTime ParseExact(string text, params string[][] formatLists)
        {
            foreach (var formats in formatLists)
            {
                if (DateTime.TryParseExact(text?.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
                    return result;
            }
            throw new FormatException(string.Format("'{0}' is not a known date or time.", text));
        }

        private static string[] CombineFormats()
        {
            var formats = new List<string>();
            foreach (var date in DateFormats)
                foreach (var time in TimeFormats)
                    formats.Add(date + " " + time);
            return formats.ToArray();
        }
    }
}
