// Stand-in for the NI TestStand engine (Interop.API Engine / EngineClass). As the installed TestStand
// keeps them for the machine, the configuration folder (and the one set for the next start) and, for
// each configuration folder, its search directories and type palette files are kept in one small XML
// file, read when an engine is made and written when they change; an engine uses the set of the
// folder it takes up. The file's folder is CommonApplicationData\National Instruments\
// TestStand <version> (<bitness>), or the one the environment variable TESTSTAND_STANDIN_DIR names.
// The other settings (version, station options, station and temporary globals, loaded and saved
// sequence files) are held in memory for the whole process. It makes new sequence files, sequences,
// steps and property objects, starts executions that run the sequences' code modules, terminates
// them, and passes the UI messages of running executions to the user interface.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace NationalInstruments.TestStand.Interop.API
{
    public class Engine
    {
        const string VERSION = "2019";

        static readonly object sync = new object();
        static string configDirectory;
        static string nextConfigDirectory;
        static readonly SearchDirectories searchDirectories = new SearchDirectories();
        static List<PropertyObjectFile> typePaletteFiles = new List<PropertyObjectFile>();
        static readonly Dictionary<string, SequenceFile> sequenceFiles = new Dictionary<string, SequenceFile>();
        static readonly Dictionary<string, SequenceFile> savedFiles = new Dictionary<string, SequenceFile>();
        static readonly List<Execution> executions = new List<Execution>();
        static readonly PropertyObject globals = new PropertyObject();
        static readonly PropertyObject temporaryGlobals = new PropertyObject();
        static readonly StationOptions stationOptions = new StationOptions();

        /// <summary>
        /// A new engine reads the settings file, takes up a configuration folder set by
        /// SetConfigDirectory before it started, and uses that folder's search directories and
        /// type palette files.
        /// </summary>
        public Engine()
        {
            lock (sync)
            {
                var settings = LoadSettings();
                configDirectory = (string)settings.Attribute("ConfigDirectory");
                nextConfigDirectory = (string)settings.Attribute("NextConfigDirectory");
                if (configDirectory == null)
                {
                    configDirectory = Path.Combine(InstallationDataFolder, "Cfg");
                }
                var configuration = settings.Elements("Configuration").FirstOrDefault(c => SameFolder((string)c.Attribute("Directory"), nextConfigDirectory ?? configDirectory));
                searchDirectories.items.Clear();
                typePaletteFiles.Clear();
                if (configuration != null)
                {
                    searchDirectories.items.AddRange(configuration.Elements("SearchDirectory").Select(e => new SearchDirectory {
                        Path = (string)e.Attribute("Path"), SearchSubdirectories = (bool)e.Attribute("SearchSubdirectories"),
                        disabled = (bool)e.Attribute("Disabled"), Type = SearchDirectoryTypes.SearchDirectoryType_ModuleInsertPaths }));
                    typePaletteFiles = configuration.Elements("TypePaletteFile").Select(e => new PropertyObjectFile { Path = (string)e.Attribute("Path") }).ToList();
                }
                if (nextConfigDirectory != null)
                {
                    configDirectory = nextConfigDirectory;
                    nextConfigDirectory = null;
                    SaveSettings();
                }
            }
        }

        static string Bitness { get { return Environment.Is64BitProcess ? "64-bit" : "32-bit"; } }

        static string InstallationDataFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "National Instruments", "TestStand " + VERSION + " (" + Bitness + ")");
            }
        }

        static string SettingsFile
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("TESTSTAND_STANDIN_DIR") ?? InstallationDataFolder, "EngineSettings.xml"); }
        }

        /// <summary>One folder, whichever separators its path was written with.</summary>
        static bool SameFolder(string path1, string path2)
        {
            return path1 != null && path2 != null && path1.Replace('\\', '/').TrimEnd('/') == path2.Replace('\\', '/').TrimEnd('/');
        }

        static XElement LoadSettings()
        {
            return File.Exists(SettingsFile) ? XElement.Load(SettingsFile) : new XElement("EngineSettings");
        }

        /// <summary>
        /// Writes the configuration folders, and the search directories and type palette files of
        /// the folder in use; the other folders' sets stay as they are in the file.
        /// </summary>
        internal static void SaveSettings()
        {
            lock (sync)
            {
                var settings = LoadSettings();
                settings.SetAttributeValue("ConfigDirectory", configDirectory);
                settings.SetAttributeValue("NextConfigDirectory", nextConfigDirectory);
                settings.Elements("Configuration").Where(c => SameFolder((string)c.Attribute("Directory"), configDirectory)).Remove();
                settings.Add(new XElement("Configuration", new XAttribute("Directory", configDirectory),
                    searchDirectories.items.Select(sd => new XElement("SearchDirectory", new XAttribute("Path", sd.Path),
                        new XAttribute("SearchSubdirectories", sd.SearchSubdirectories), new XAttribute("Disabled", sd.Disabled))),
                    typePaletteFiles.Select(f => new XElement("TypePaletteFile", new XAttribute("Path", f.Path)))));
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
                settings.Save(SettingsFile);
            }
        }

        public string VersionString { get { return VERSION + " (" + Bitness + ")"; } }

        public SearchDirectories SearchDirectories { get { return searchDirectories; } }

        /// <summary>The station globals.</summary>
        public PropertyObject Globals { get { return globals; } }

        /// <summary>Globals that live as long as the process.</summary>
        public PropertyObject TemporaryGlobals { get { return temporaryGlobals; } }

        public StationOptions StationOptions { get { return stationOptions; } }

        public int DotNetGarbageCollectionInterval { get; set; }

        // The stand-in carries no TestStand licence of its own.
        public string LicenseType { get { return "None"; } }

        public string ApplicationLicense { get { return "None"; } }

        public string GetLicenseDescription(int options)
        {
            return "TestStand engine stand-in, no licence";
        }

        /// <summary>The station globals stay in memory for the process; there is no disk copy to write.</summary>
        public void CommitGlobalsToDisk(bool promptOnSaveConflicts)
        {
        }

        public PropertyObject NewPropertyObject(PropertyValueTypes valueType, bool asArray, string typeNameParam, int options)
        {
            return PropertyObject.New(valueType, asArray);
        }

        public SequenceFile NewSequenceFile()
        {
            return new SequenceFile(this, "");
        }

        public string GetTestStandPath(TestStandPaths path)
        {
            lock (sync) { return configDirectory; }
        }

        /// <summary>The folder is taken up by the next engine that starts.</summary>
        public void SetConfigDirectory(string path, bool flag)
        {
            lock (sync) { nextConfigDirectory = path; SaveSettings(); }
        }

        public void LoadTypePaletteFilesEx(TypeConflictHandlerTypes handler, int options)
        {
            // The palette list is held in memory; there is nothing further to load.
        }

        public void UnloadTypePaletteFiles()
        {
            // Nothing is loaded beyond the palette list itself.
        }

        public PropertyObjectFile[] GetTypePaletteFileList()
        {
            lock (sync) { return typePaletteFiles.ToArray(); }
        }

        public void SetTypePaletteFileList(object files)
        {
            lock (sync) { typePaletteFiles = ((IEnumerable)files).Cast<PropertyObjectFile>().ToList(); SaveSettings(); }
        }

        public PropertyObjectFile NewPropertyObjectFile(PropertyObjectFileTypes type)
        {
            // The project creates type palette files only.
            return new PropertyObjectFile();
        }

        /// <summary>
        /// Returns the sequence file already loaded from the path, or loads it: the file must exist;
        /// its content is not read, the stand-in holds the sequence file in memory: the one last
        /// saved to the path, else an empty one.
        /// </summary>
        public SequenceFile GetSequenceFileEx(string path, int options, TypeConflictHandlerTypes handler)
        {
            lock (sync)
            {
                SequenceFile file;
                if (!sequenceFiles.TryGetValue(path, out file))
                {
                    if (!File.Exists(path))
                    {
                        throw new FileNotFoundException("Sequence file not found.", path);
                    }
                    if (!savedFiles.TryGetValue(path, out file))
                    {
                        file = new SequenceFile(this, path);
                    }
                    sequenceFiles.Add(path, file);
                }
                return file;
            }
        }

        public bool ReleaseSequenceFileEx(SequenceFile file, int options)
        {
            lock (sync) { return sequenceFiles.Remove(file.Path); }
        }

        internal void Save(SequenceFile file, string newPath)
        {
            lock (sync)
            {
                sequenceFiles.Remove(file.Path);
                sequenceFiles[newPath] = file;
                savedFiles[newPath] = file;
            }
        }

        /// <summary>
        /// Starts an execution of the sequence of the file, or of the process model's sequence when
        /// a model is given, with the arguments as its parameters. It is named after the sequence.
        /// </summary>
        public Execution NewExecution(SequenceFile sequenceFileParam, string sequenceNameParam, SequenceFile processModelParam, bool breakAtFirstStep,
            int executionTypeMaskParam, object sequenceArgsParam, object editArgsParam, object InteractiveArgsParam)
        {
            var sequence = FindSequence(processModelParam ?? sequenceFileParam, sequenceNameParam);
            var execution = new Execution(sequenceNameParam) { Engine = this };
            lock (sync) { executions.Add(execution); }
            execution.Start(sequence, sequenceArgsParam as PropertyObject);
            return execution;
        }

        internal static Sequence FindSequence(SequenceFile file, string name)
        {
            var sequence = file.GetSequenceByName(name);
            if (sequence == null)
            {
                throw new ArgumentException("Sequence '" + name + "' not found in '" + file.Path + "'.");
            }
            return sequence;
        }

        internal static void ExecutionEnded(Execution execution)
        {
            lock (sync) { executions.Remove(execution); }
        }

        public void TerminateAll()
        {
            lock (sync) { executions.ForEach(e => e.Terminate()); }
        }

        public Sequence NewSequence()
        {
            return new Sequence();
        }

        /// <summary>A step of the type; the stand-in knows no type definitions, so it has the result
        /// properties every step has and its creator adds the type's own.</summary>
        public Step NewStep(string adapterKeyName, string stepTypeName)
        {
            return new Step(adapterKeyName, stepTypeName);
        }

        /// <summary>Posted UI messages go to the user interface that listens to the engine.</summary>
        internal static event Action<UIMessage> UIMessagePosted;

        internal static void PostUIMessage(UIMessage message)
        {
            UIMessagePosted?.Invoke(message);
        }

        public void AbortAll()
        {
            lock (sync) { executions.ForEach(e => e.Abort()); }
        }

        public void UnloadAllModules()
        {
            // The stand-in loads no code modules.
        }

        /// <summary>
        /// A rooted path is looked up as it is, a relative one in the enabled search directories.
        /// </summary>
        public void FindPath(string path, out string foundPath, out FindPathStatusValues status)
        {
            IEnumerable<string> candidates = Path.IsPathRooted(path)
                ? new[] { path }
                : searchDirectories.Cast<SearchDirectory>().Where(sd => !sd.Disabled).Select(sd => Path.Combine(sd.Path, path));
            foundPath = candidates.FirstOrDefault(p => File.Exists(p) || Directory.Exists(p)) ?? "";
            status = (foundPath.Length > 0) ? FindPathStatusValues.FindPathStatus_Success : FindPathStatusValues.FindPathStatus_NotFound;
        }
    }

    public class EngineClass : Engine
    {
    }
}
