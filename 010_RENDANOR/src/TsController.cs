/*
 * Drives a TestStand engine through an ActiveX application manager to maintain installation
 * settings and sequence files. It can point the configuration directory elsewhere, edit the search
 * directory list and the type palette, and reload the module prototypes of "G Flexible VI Adapter"
 * steps before saving a sequence file. The constructor starts the manager and keeps its engine,
 * which every later method uses, so calls only make sense between construction and shutdown.
 * Progress goes to the optional OutputMethod delegate, both from the methods and from the manager
 * events wired in the constructor. Shutdown moves the state to SHUTDOWN_PENDING, and the manager's
 * ExitApplication event then finishes the teardown and raises ShutdownFinished.
 */
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.Interop.UI;
using NationalInstruments.TestStand.Interop.UI.Ax;
using NationalInstruments.TestStand.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RENDANOR
{
    public class TsController
    {
        /// <summary>
        /// Shutdown walks through these in order: INITIALIZED after construction, SHUTDOWN_PENDING
        /// while the manager exits, and SHUTDOWN_FINISHED once ExitApplication has been handled.
        /// </summary>
        public enum TS_CTRL_STATE { INITIALIZED, SHUTDOWN_PENDING, SHUTDOWN_FINISHED };
        /// <summary>
        /// Receives each progress message; the clear flag is passed through exactly as the caller
        /// gives it.
        /// </summary>
        public delegate void OutputMethod(string message, bool clear = false);
        public enum SD_INSERT_POSITION { TOP, BOTTOM }

        // private 
        TS_CTRL_STATE state;
        /// <summary>
        /// When this is null, Output drops every message without error.
        /// </summary>
        OutputMethod output = null;
        /// <summary>
        /// Holds the file opened by LoadSequenceFile or being edited by UpdateViCalls;
        /// UnloadSequenceFile does nothing while it is null.
        /// </summary>
        SequenceFile currentSeqFile = null;
        AxApplicationMgr appManager;
        Engine engine = null;

        // public 
        public event EventHandler ShutdownFinished;
        /// <summary>
        /// Both string properties return an empty string instead of throwing while no engine is
        /// held.
        /// </summary>
        public string ConfigPath { get { return (engine == null) ? "" : engine.GetTestStandPath(TestStandPaths.TestStandPaths_Configuration); } }
        public string VersionString { get { return (engine == null) ? "" : engine.VersionString; } }
        /// <summary>
        /// Takes the first space-separated word of VersionString as an integer, e.g. "2020
        /// (64-bit)" yields 2020.
        /// </summary>
        public int Version
        {
            get
            {
                string[] v = VersionString.Split(' ');
                if (v.Length >= 1)
                {
                    int result;
                    // An empty VersionString splits into one empty word, which fails to parse and
                    // leaves result at 0.
                    int.TryParse(v[0], out result);
                    return result;
                }

                return 0;
            }
        }
        /// <summary>
        /// SetTsConfigPath uses this to choose between the "32-bit" and "64-bit" default Cfg folder
        /// names.
        /// </summary>
        public bool Is32Bit { get => VersionString.Contains("32-bit"); }

        public TsController() : this(null) { }
        public TsController(OutputMethod output)
        {
            this.output = output;

            // init app manager 
            this.appManager = new AxApplicationMgr();
            // Reading Handle creates the control's window before the manager is configured and
            // started.
            var hanlde = this.appManager.Handle;         // avoid exception 
            this.appManager.LoginOnStart = false;
            // Handlers are attached before Start so that events raised once the manager runs are
            // not missed.
            this.appManager.SequenceFileClosed += new _ApplicationMgrEvents_SequenceFileClosedEventHandler(AppManager_SequenceFileClosed);
            this.appManager.SequenceFileOpened += new _ApplicationMgrEvents_SequenceFileOpenedEventHandler(AppManager_SequenceFileOpened);
            this.appManager.ExitApplication += new EventHandler(AppManagerShutdownFinished);
            this.appManager.UIMessageEvent += new _ApplicationMgrEvents_UIMessageEventEventHandler(AppManager_UIMessageEvent);
            this.appManager.StartExecution += new _ApplicationMgrEvents_StartExecutionEventHandler(AppManager_StartExecution);
            this.appManager.EndExecution += new _ApplicationMgrEvents_EndExecutionEventHandler(AppManager_EndExecution);
            // GetEngine is only called after Start; the engine it returns backs the properties and
            // methods below.
            this.appManager.Start();

            // get App engine
            engine = appManager.GetEngine();
            Output("TestStand initialized.");

            state = TS_CTRL_STATE.INITIALIZED;
        }

        /// <summary>
        /// The config folder is "LTT TS\config" beside this tool's folder, e.g. tool in X\LTT GUI
        /// gives X\LTT TS\config. Throws before changing anything unless RENDANOR.LTT.GUI.exe sits
        /// next to this assembly.
        /// </summary>
        public string SetLttTsConfigPath()
        {
            string toolPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            string lttSettingsFolder = Path.Combine(Directory.GetParent(toolPath).FullName, "LTT TS\\config");
            // Collects bare file names, not full paths, so the executable can be matched by name
            // alone.
            var subfolders = Directory.GetFiles(toolPath).Select(x => Path.GetFileName(x)).ToArray();
            if (!subfolders.Contains("RENDANOR.LTT.GUI.exe"))
            {
                throw new Exception("Setting the TestStand config path for LTT requires this tool to be located inside the LTT GUI folder.");
            }

            // SetTsConfigPath throws if the folder does not exist, so the path is returned only
            // after it has been accepted.
            SetTsConfigPath(lttSettingsFolder);
            return lttSettingsFolder;
        }
        /// <summary>
        /// Palettes are loaded first so the list read back is populated. Files whose name starts
        /// with "RENDANOR." are dropped and the rest are written back in their original order.
        /// </summary>
        public void RemoveRendanorStepTypes()
        {
            Output("Removing LTT step types ...");

            // load LLT step types to engine 
            engine.LoadTypePaletteFilesEx(TypeConflictHandlerTypes.TypeConflictHandlerType_ReplaceAll, 0);

            // get current type palette files and remove LTT types 
            List<PropertyObjectFile> paletteFiles = engine.GetTypePaletteFileList().Cast<PropertyObjectFile>().ToList();
            // The loop runs over a snapshot array so entries can be removed from the list inside
            // it.
            foreach (var file in paletteFiles.ToArray())
            {
                // The match is case-sensitive and uses the file name only, e.g.
                // "RENDANOR.Types.ini" is dropped while "rendanor.ini" is kept.
                if (Path.GetFileName(file.Path).StartsWith("RENDANOR."))
                {
                    paletteFiles.Remove(file);
                }
            }

            engine.SetTypePaletteFileList(paletteFiles.ToArray());
        }
        /// <summary>
        /// Rebuilds the LTT entries: old ones are removed, then the tool folder and the recursive
        /// lib folder are each inserted at index 0. The lib folder is inserted second, so it ends
        /// up first, with the tool folder right below it.
        /// </summary>
        public void SetLttSearchPaths()
        {
            Output("Setting LTT search paths ...");

            string toolPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            // Resolves to a sibling of the tool folder, e.g. X\LTT GUI gives X\LTT TS\lib.
            string lttLibFolder = Path.Combine(Directory.GetParent(toolPath).FullName, "LTT TS\\lib");

            var subfolders = Directory.GetFiles(toolPath).Select(x => Path.GetFileName(x)).ToArray();
            // The check runs before any search directory is touched, so a misplaced tool leaves
            // the list unchanged.
            if (!subfolders.Contains("RENDANOR.LTT.GUI.exe"))
            {
                throw new Exception("Setting LTT search paths requires this tool to be located inside the LTT GUI folder.");
            }

            RemoveLttSearchPaths();
            // AddSearchDirectory ignores folders that do not exist, so a missing lib folder is
            // skipped without error.
            AddSearchDirectory(toolPath, false, SD_INSERT_POSITION.TOP);
            AddSearchDirectory(lttLibFolder, true, SD_INSERT_POSITION.TOP);
        }
        /// <summary>
        /// Selects module-insert entries whose path contains "LTT TS\lib" or "LTT GUI" as a
        /// case-sensitive substring, then removes them by position.
        /// </summary>
        public void RemoveLttSearchPaths()
        {
            Output("Removing LTT search paths ...");

            List<int> lttSearchPathIdx = new List<int>();
            SearchDirectories dirs = engine.SearchDirectories;
            int idx = 0;
            foreach (SearchDirectory sd in dirs)
            {
                if (sd.Type == SearchDirectoryTypes.SearchDirectoryType_ModuleInsertPaths)
                {
                    if (sd.Path.Contains(@"LTT TS\lib") || sd.Path.Contains(@"LTT GUI"))
                    {
                        lttSearchPathIdx.Add(idx);
                    }
                }
                // idx counts every entry, matching or not, so it always equals the entry's
                // position in the collection.
                idx++;
            }
            // Indices are collected in ascending order, and each removal shifts the later entries
            // up by one, so the remaining indices are decremented. For matches at 2 and 5, index 2
            // is removed first, then 5 becomes 4, which is where the original entry now sits.
            for (int i = 0; i < lttSearchPathIdx.Count; ++i)
            {
                dirs.Remove(lttSearchPathIdx[i]);
                for (int i2 = (i + 1); i2 < lttSearchPathIdx.Count; ++i2)
                {
                    lttSearchPathIdx[i2] = lttSearchPathIdx[i2] - 1;
                }
            }
        }
        /// <summary>
        /// Only one file is held at a time, so any previous file is closed first.
        /// </summary>
        public void LoadSequenceFile(string path)
        {
            UnloadSequenceFile();
            Output("load sequence file '" + path + "' ...");

            // The file is opened through the application manager, so UnloadSequenceFile also
            // closes it through the manager.
            currentSeqFile = appManager.OpenSequenceFile(path);
        }
        /// <summary>
        /// Before asking the manager to close the file, this aborts executions and unloads modules
        /// and type palettes engine-wide, not just for this file. The reference is cleared whether
        /// or not the close succeeded.
        /// </summary>
        public void UnloadSequenceFile()
        {
            if (currentSeqFile != null)
            {
                engine.AbortAll();
                currentSeqFile.UnloadModules();
                engine.UnloadAllModules();
                engine.UnloadTypePaletteFiles();

                bool success = appManager.CloseSequenceFile(currentSeqFile);

                string status = success ? "released" : "not released";
                Output("sequence file '" + currentSeqFile.Path + "' " + status);
                currentSeqFile = null;
            }
        }
        /// <summary>
        /// Gets the file from the engine rather than the manager and visits every step in every
        /// sequence and step group. Each "G Flexible VI Adapter" step whose VI can be located gets
        /// its module prototype reloaded. Afterwards the file is saved over itself and released.
        /// </summary>
        public void UpdateViCalls(string sequenceFile)
        {
            Output(string.Format("Updating sequence file '{0}' ...", sequenceFile));

            // open sequence & iterate steps 
            currentSeqFile = engine.GetSequenceFileEx(
                sequenceFile,
                (int)PropertyObjectFileOptions.PropertyObjectFileOption_UsePlatformBaseAdapter,
                TypeConflictHandlerTypes.TypeConflictHandlerType_ReplaceAll);
            for (int i = 0; i < currentSeqFile.NumSequences; ++i)
            {
                var seq = currentSeqFile.GetSequence(i);
                // Every value of StepGroups is visited, so no step group is left out.
                foreach (StepGroups caller in System.Enum.GetValues(typeof(StepGroups)))
                {
                    for (int idxStep = 0; idxStep < seq.GetNumSteps(caller); ++idxStep)
                    {
                        var step = seq.GetStep(idxStep, caller);
                        var propObj = step.AsPropertyObject();
                        // The adapter key is compared exactly and case-sensitively.
                        if (step.AdapterKeyName.Equals(@"G Flexible VI Adapter"))
                        {
                            // get VI path 
                            string foundPath = "";
                            string viPath = propObj.GetValString("TS.SData.ViCall.VIPath", (int)PropertyOptions.PropOption_NoOptions);
                            // FindPath also accepts a "not found but creatable" status as found.
                            var pathExists = FindPath(viPath, out foundPath);
                            if (pathExists)
                            {
                                // A failing step is reported and skipped, so one bad VI does not
                                // stop the rest of the file.
                                try
                                {
                                    step.Module.LoadPrototype((int)PropertyObjectFileOptions.PropertyObjectFileOption_UsePlatformBaseAdapter);
                                    Output(string.Format("\tupdating step '{0}'", step.Name));
                                }
                                catch (Exception ex)
                                {
                                    Output(string.Format("\tskipping step '{0}' (error {1})", step.Name, ex.Message));
                                }
                            }
                            else
                            {
                                Output(string.Format("\tskipping step '{0}' (VI '{1}' not found)", step.Name, viPath));
                            }
                        }
                    }
                }
            }

            // save sequence, release 
            currentSeqFile.Save(sequenceFile);
            // The file came from GetSequenceFileEx, so it is released through the engine. The
            // field is cleared so UnloadSequenceFile will not later try to close it through the
            // manager.
            currentSeqFile.UnloadModules();
            engine.ReleaseSequenceFileEx(currentSeqFile, (int)ReleaseSeqFileOptions.ReleaseSeqFileOption_Default);
            currentSeqFile = null;
            Output("... done.");
        }
        /// <summary>
        /// A non-empty path must be an existing directory, or the method throws before changing
        /// anything. Null or empty picks the default folder under common application data, e.g.
        /// version 2019 on a 64-bit engine gives ...\National Instruments\TestStand 2019
        /// (64-bit)\Cfg.
        /// </summary>
        public void SetTsConfigPath(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // check if path exists 
                if (!Directory.Exists(path))
                {
                    throw new Exception("Invalid TS configuration path '" + path + "'.");
                }
            }
            else
            {
                // no path passed: use default config path for TS
                path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                    string.Format("National Instruments\\TestStand {0} ({1})\\Cfg", Version, (Is32Bit) ? "32-bit" : "64-bit"));
            }

            // set cfg path  (changes effective at next restart)
            engine.SetConfigDirectory(path, false);
            Output("TestStand configuration path was set to '" + path + "'.\nChanges will only take effect after restart.");
        }
        /// <summary>
        /// Loads the configured palette so the list is complete, reads the given types file into a
        /// new type file, and puts it first before writing the list back. The list is not checked
        /// for an existing entry with the same path, so calling this twice inserts the file twice.
        /// </summary>
        public void AddTypesIniToPalette(string typesIniPath)
        {
            Output("Adding '" + typesIniPath + "' to types palette ...");

            // load existing files from engine 
            engine.LoadTypePaletteFilesEx(TypeConflictHandlerTypes.TypeConflictHandlerType_ReplaceAll, 0);
            List<PropertyObjectFile> paletteFiles = engine.GetTypePaletteFileList().Cast<PropertyObjectFile>().ToList();

            var file = engine.NewPropertyObjectFile(PropertyObjectFileTypes.PropertyObjectFileType_Type);
            file.Path = typesIniPath;
            // The file is read before the palette list is replaced.
            file.ReadFile(TypeConflictHandlerTypes.TypeConflictHandlerType_ReplaceAll);
            paletteFiles.Insert(0, file);

            engine.SetTypePaletteFileList(paletteFiles.ToArray());
        }
        /// <summary>
        /// Lists enabled entries whose path is not blank and appends a tab and "(recursive)" to
        /// entries that search subfolders, e.g. "C:\lib\t(recursive)".
        /// </summary>
        public IList<string> GetSearchPaths()
        {
            List<string> searchPaths = new List<string>();

            SearchDirectories dirs = engine.SearchDirectories;
            foreach (SearchDirectory sd in dirs)
            {
                if (!sd.Disabled && !string.IsNullOrEmpty(sd.Path.Trim()))
                {
                    searchPaths.Add(sd.Path + ((sd.SearchSubdirectories) ? "\t(recursive)" : ""));
                }
            }

            return searchPaths;
        }
        /// <summary>
        /// The palette files are loaded first so the returned paths reflect what is configured;
        /// type conflicts during the load replace existing types.
        /// </summary>
        public IList<string> GetTypePalette()
        {
            // load LLT step types to engine 
            engine.LoadTypePaletteFilesEx(TypeConflictHandlerTypes.TypeConflictHandlerType_ReplaceAll, 0);

            // get current type palette files 
            List<PropertyObjectFile> paletteFiles = engine.GetTypePaletteFileList().Cast<PropertyObjectFile>().ToList();
            return paletteFiles.Select(x => x.Path).ToList();
        }
        /// <summary>
        /// A folder that does not exist is ignored. If a module-insert entry with the same path
        /// already exists, it is re-enabled when needed and nothing is inserted, so repeated calls
        /// do not create duplicates.
        /// </summary>
        public void AddSearchDirectory(string path, bool withSubDirs = false, SD_INSERT_POSITION pos = SD_INSERT_POSITION.TOP)
        {
            if (Directory.Exists(path))
            {
                var dirs = engine.SearchDirectories;

                // in case the SD already exists => enable it again 
                foreach (SearchDirectory sd in dirs)
                {
                    // The comparison is exact, so a path that differs only in letter case or a
                    // trailing backslash counts as new.
                    if (sd.Type == SearchDirectoryTypes.SearchDirectoryType_ModuleInsertPaths && sd.Path.Equals(path))
                    {
                        if (sd.Disabled)
                        {
                            sd.Disabled = false;
                        }
                        return;
                    }
                }

                // insert 
                dirs.Insert(path, (pos == SD_INSERT_POSITION.TOP) ? 0 : -1, // insert at top or bottom 
                                 withSubDirs,                               // search subdirectories 
                                 "",                                        // do not sync with installed version of TS 
                                 false,                                     // exclusive 
                                 false                                      // disabled 
                           );
            }
        }
        /// <summary>
        /// On the first call this returns the manager's Shutdown result; while shutdown is pending
        /// it returns true, and after it has finished it returns false. The state changes before
        /// teardown begins, so a second call never repeats it.
        /// </summary>
        public bool Shutdown()
        {
            if (state == TS_CTRL_STATE.INITIALIZED)
            {
                Output("Shutting down ...");

                state = TS_CTRL_STATE.SHUTDOWN_PENDING;
                // This local hides the field and takes the engine fresh from the manager.
                var engine = appManager.GetEngine();
    
                // abort & unload, see NI knowledge base: https://forums.ni.com/t5/NI-TestStand-Customization/C-NI-TestStand-2012-Shut-down-Testmode-application-manager/td-p/1711115
                engine.AbortAll();
                engine.UnloadAllModules();
                engine.UnloadTypePaletteFiles();

                // shut-down 
                return appManager.Shutdown();
            }
            else if (state == TS_CTRL_STATE.SHUTDOWN_FINISHED)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs on ExitApplication: marks shutdown finished, detaches the open, close and exit
        /// handlers, disposes the manager and forces a collection of released COM objects.
        /// ShutdownFinished is raised last, so its listeners run after all of this teardown.
        /// </summary>
        private void AppManagerShutdownFinished(object sender, EventArgs e)
        {
            state = TS_CTRL_STATE.SHUTDOWN_FINISHED;
            Output("... shutdown finished.");
            appManager.SequenceFileClosed -= new _ApplicationMgrEvents_SequenceFileClosedEventHandler(AppManager_SequenceFileClosed);
            appManager.SequenceFileOpened -= new _ApplicationMgrEvents_SequenceFileOpenedEventHandler(AppManager_SequenceFileOpened);
            appManager.ExitApplication -= new EventHandler(AppManagerShutdownFinished);

            appManager.Dispose();
            TSHelper.DoSynchronousGCForCOMObjectDestruction();
            ShutdownFinished?.Invoke(this, new EventArgs());
        }
        private void AppManager_SequenceFileOpened(object sender, _ApplicationMgrEvents_SequenceFileOpenedEvent e)
        {
            // A null file produces no message.
            if (e.file == null)
            {
                return;
            }

            Output(string.Format("sequence file '{0}' loaded.", e.file.Path));
        }
        private void AppManager_SequenceFileClosed(object sender, _ApplicationMgrEvents_SequenceFileClosedEvent e)
        {
            Output(string.Format("sequence file '{0}' closed.", e.pathName));
        }
        private void AppManager_StartExecution(object sender, _ApplicationMgrEvents_StartExecutionEvent e)
        {
            Output("execution '" + e.exec.DisplayName + "' started.");
        }
        private void AppManager_EndExecution(object sender, _ApplicationMgrEvents_EndExecutionEvent e)
        {
            Output("execution '" + e.exec.DisplayName + "' ended.");
        }
        private void AppManager_UIMessageEvent(object sender, _ApplicationMgrEvents_UIMessageEventEvent e)
        {
            Output(string.Format("message {0} received (num={1} str='{2}').", e.uiMsg.Event, e.uiMsg.NumericData, e.uiMsg.StringData));
        }
        /// <summary>
        /// Cuts the path right after the first ".llb" or ".lvlibp", so a VI inside a library is
        /// looked up by its library file, e.g. "C:\a\b.llb\c.vi" becomes "C:\a\b.llb".
        /// </summary>
        private bool FindPath(string path, out string foundPath)
        {
            var status = FindPathStatusValues.FindPathStatus_Success;

            foundPath = "";
            int pos = path.IndexOf(".llb");
            if (pos >= 0)
            {
                // pos + 4 keeps the four characters of ".llb" itself.
                path = path.Substring(0, pos + 4);
            }
            pos = path.IndexOf(".lvlibp");
            if (pos >= 0)
            {
                // pos + 7 keeps the seven characters of ".lvlibp".
                path = path.Substring(0, pos + 7);
            }
            var e = appManager.GetEngine();
            e.FindPath(path, out foundPath, out status);

            // "Not found but creatable" also counts as success, so a missing file at a location
            // that could be created is treated as present.
            return (status == FindPathStatusValues.FindPathStatus_Success || status == FindPathStatusValues.FindPathStatus_NotFoundButCreatable);
        }                                     
        /// <summary>
        /// Every message goes through this method, so a null callback is tolerated everywhere.
        /// </summary>
        private void Output(string message, bool clear = false)
        {
            if (output != null)
            {
                output(message, clear);
            }
        }
    }
}
