/*
 * Edits the driver path and parameters of each hardware module in the modules configuration,
 * except the module named UPS. Load reads the current configuration, a template of available
 * drivers and a parameter cache. It then builds one ModulePathConfig per module and a flat list of
 * ModuleParamConfig rows, and subscribes to path changes. Choosing another driver replaces that
 * module's rows with cached values for that driver, or with template defaults when none are
 * cached. OnApply writes the rows and paths back into GlobalConfig.ModulesConfig, refreshes the
 * cache and saves the configuration file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.ViewModels.Base;
using System.ComponentModel;
using System.Collections;
using System.Text.RegularExpressions;
using RENDANOR.Common;
using System.IO;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class ModuleConfigViewModel : DialogViewModelBase
    {
        /// <summary>
        /// These file names are combined with GlobalConfig.ConfigPath in Load.
        /// </summary>
        private const string _paramCacheFileName = "ltt_module_config_param_cache.xml";
        private string _paramCachePath;
        
        private const string _configTemplateFileName = "ltt_module_config_template.xml";
        private string _templateConfigPath;

        /// <summary>
        /// Holds every Path from the template's modules. Each ModulePathConfig filters this shared
        /// list by type, and GetFinalPath maps display names back to one of these entries.
        /// </summary>
        private IList<string> _driverPaths;

        private List<ModulePathConfig> _modulePaths;
        /// <summary>
        /// _moduleParams holds the editable rows of all modules together, told apart by Module.
        /// _originalModuleParams holds separate copies made at the same time, which
        /// ModuleConfigHasChanged compares against.
        /// </summary>
        private ObservableCollection<ModuleParamConfig> _moduleParams;
        private IList<ModuleParamConfig> _originalModuleParams;
        /// <summary>
        /// Holds the paths captured at Load and at the last OnApply. ModulePathHasChanged compares
        /// them element by element, in order.
        /// </summary>
        private List<string> _initialModulePaths = new List<string>();
        private List<string> _actualModulePaths = new List<string>();

        private LttModulesConfig _modulesTemplate;

        private LttModConfigParamCache _paramCache;
        public List<ModulePathConfig> ModulePaths
        {
            get { return _modulePaths; }
            set { _modulePaths = value; OnPropertyChanged(nameof(ModulePaths)); }
        }

        public ObservableCollection<ModuleParamConfig> ModuleParams
        {
            get { return _moduleParams; }
            set { _moduleParams = value; OnPropertyChanged(nameof(ModuleParams)); }
        }

        public bool ModulePathHasChanged => !_initialModulePaths.SequenceEqual(_actualModulePaths);

        public ModuleConfigViewModel()
        {
            DisplayName = Resources.Resources.TXT_MODULES_CONFIG;

            ModulePaths = new List<ModulePathConfig>();
            ModuleParams = new ObservableCollection<ModuleParamConfig>();
            _originalModuleParams = new List<ModuleParamConfig>();
            _driverPaths = new List<string>();
        }

        /// <summary>
        /// Runs on every property change of a ModulePathConfig. Only a Path that differs from the
        /// previous one reloads that module's parameter rows.
        /// </summary>
        private void OnModuleDriverChanged(object sender, PropertyChangedEventArgs e)
        {
            var mpc = (ModulePathConfig)sender;
            if (mpc.Path == mpc.PreviousPath) return;

            ShowModuleParameters(mpc);
        }

        public void Load()
        {
            // Everything is rebuilt here, so calling Load again discards unapplied edits.
            ModulePaths = new List<ModulePathConfig>();
            ModuleParams = new ObservableCollection<ModuleParamConfig>();
            _originalModuleParams = new List<ModuleParamConfig>();
            _driverPaths = new List<string>();

            GlobalConfig.ModulesConfig = GlobalConfig.LoadModulesConfig();
            _templateConfigPath = Path.Combine(GlobalConfig.ConfigPath, _configTemplateFileName);
            // The template must be loaded before GetDriverPaths runs, because that method returns
            // an empty list when the template is missing.
            _modulesTemplate = GlobalConfig.Load<LttModulesConfig>(_templateConfigPath, true);

            _paramCachePath = Path.Combine(GlobalConfig.ConfigPath, _paramCacheFileName);
            _paramCache = GlobalConfig.Load<LttModConfigParamCache>(_paramCachePath, true);

            _driverPaths = GetDriverPaths();

            foreach (var module in GlobalConfig.ModulesConfig.Modules)
            {
                if (module.Name == "UPS") continue;
                AddNewModuleParams(module.Parameters, module.Name);

                AddNewModulePath(module.Name, module.Path);
            }

            _initialModulePaths = ModulePaths.Select(x => x.Path).ToList();

            // Subscribing only after all paths are added keeps the initial Path assignments from
            // reloading parameters.
            foreach (var modulePathConfig in _modulePaths)
                modulePathConfig.PropertyChanged += OnModuleDriverChanged;
            
            // Seeds the cache with the parameters currently stored, so switching away from a
            // driver and back restores them.
            UpdateModuleParamCache();
        }



        public override bool OnApply()
        {
            // Parameters are written first. Each module's Parameters list is replaced by the rows
            // tagged with its name, so a module with no rows ends with an empty list.
            ApplyModuleParameters(); 
            ApplyModuleConfigPaths();

            // The cache is refreshed with the parameters just applied, so it holds them under the
            // newly chosen drivers.
            UpdateModuleParamCache();
            GlobalConfig.Save<LttModulesConfig>(GlobalConfig.MainConfig.Paths.ModuleConfigFile, GlobalConfig.ModulesConfig, false);
            _actualModulePaths = ModulePaths.Select(x => x.Path).ToList();
            return true;
        }

        private void ShowModuleParameters(ModulePathConfig selectedModule)
        {
            RemoveOldModuleParams(selectedModule.Name);

            // The cache is keyed by module name and driver full name, so each driver keeps its own
            // last-used values for each module.
            var newModParams = _paramCache.GetModuleParams(selectedModule.Name, selectedModule.ModuleFullName);
            if (newModParams == null)
            {
                newModParams = _modulesTemplate.GetModuleParams(selectedModule.ModuleFullName);
            }

            AddNewModuleParams(newModParams, selectedModule.Name);
        }

        private void UpdateModuleParamCache()
        {
            foreach (var module in GlobalConfig.ModulesConfig.Modules)
            {
                if (module.Name == "UPS") continue;
                _paramCache.SetModuleParameters(module);
            }

            GlobalConfig.Save(_paramCachePath, _paramCache, false);
        }

        private void ApplyModuleParameters()
        {
            foreach (var mod in GlobalConfig.ModulesConfig.Modules)
            {
                if (mod.Name.Equals("UPS")) continue;
                mod.Parameters = ModuleParams.Where(x => x.Module.Equals(mod.Name)).Select(x => new ModParam { Name = x.Name, Value = x.Value }).ToList();
            }
        }

        private void ApplyModuleConfigPaths()
        {
            foreach (var mod in _modulePaths)
            {
                string path = GetFinalPath(mod);
                GlobalConfig.ModulesConfig.SetModulePath(mod.Name, path);
            }
        }

        private string GetFinalPath(ModulePathConfig path)
        {
            if (path.Path == null)
                return string.Empty;

            // A display name is resolved back to a full driver path by substring search on
            // ModuleFullName. For example, "PS.Xyz" picks the first template path containing it,
            // or null when none does. A selection containing "none" is stored as "none".
            if (!path.Path.Contains("none"))
                return _driverPaths.Where(x => x.Contains(path.ModuleFullName)).FirstOrDefault();
            return "none";
        }

        private bool AskToSaveChanges(ModulePathConfig modulePathConfig)
        {
            // The question text uses the PreviousPath of the matching module entry. Only an
            // explicit yes returns true, so a cancelled dialog returns false.
            var previousPath = _modulePaths.Where(x => x.Name == modulePathConfig.Name).FirstOrDefault();

            var previousModuleName = previousPath.PreviousPath == null ? string.Empty : previousPath.PreviousPath;
            var message = $"The module {modulePathConfig.Name} - {previousModuleName} has been modified. Do you want to save the changes?";

            var result = DialogService.ShowAskBox($"{modulePathConfig.Name} - Save changes", message, false);
            return result.HasValue && result.Value;
        }

        private bool ModuleConfigHasChanged(ModulePathConfig modulePathConfig)
        {
            var moduleParams = this._moduleParams.Where(x => x.Module == modulePathConfig.Name);
            foreach (var moduleParam in moduleParams)
            {
                var originalModPath = this._originalModuleParams.Where(x => (x.Module == moduleParam.Module) && (x.Name == moduleParam.Name)).FirstOrDefault();
                // This uses the value-equality operator, so a changed value, or a row with no
                // original counterpart (null), counts as a change.
                if (moduleParam != originalModPath) return true;
            }

            return false;
        }

        private void RemoveOldModuleParams(string moduleName)
        {
            // ToList snapshots the matches so the collections can be changed while the loop runs.
            foreach (var module in _moduleParams.Where(x => x.Module.Equals(moduleName)).ToList())
            {
                _moduleParams.Remove(module);
            }

            foreach (var module in _originalModuleParams.Where(x => x.Module.Equals(moduleName)).ToList())
            {
                _originalModuleParams.Remove(module);
            }
        }

        private void AddNewModuleParams(List<ModParam> modParams, string moduleName)
        {
            foreach (var modParam in modParams)
            {
                // Two separate instances are created per parameter, so editing the displayed row
                // leaves the original copy unchanged for comparison.
                _moduleParams.Add(new ModuleParamConfig { Module = moduleName, Name = modParam.Name, Value = modParam.Value });
                _originalModuleParams.Add(new ModuleParamConfig { Module = moduleName, Name = modParam.Name, Value = modParam.Value });
            }
        }

        private void AddNewModulePath(string name, string path)
        {
            // Path is set after construction. The setter therefore converts a full driver path to
            // its display name and records PreviousPath as null.
            _modulePaths.Add(new ModulePathConfig(_driverPaths) { Name = name, Path = path });
        }

        private List<string> GetDriverPaths()
        {
            if(_modulesTemplate != null)
                return _modulesTemplate.Modules.Select(x => x.Path).ToList();
            return new List<string>();
        }
    }

    public class ModuleParamConfig
    {

        public string Module { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Compares all three strings by value, matching GetHashCode, so rows can be compared by
        /// content.
        /// </summary>
        public bool Equals(ModuleParamConfig other)
        {
            if (other is null)
                return false;
            return Module == other.Module && Name == other.Name && Value == other.Value;
        }

        public override bool Equals(object obj) => Equals(obj as ModuleParamConfig);

        public override int GetHashCode()
        {
            var hashCode = -60723603;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Module);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Value);
            return hashCode;
        }

        public static bool operator ==(ModuleParamConfig obj1, ModuleParamConfig obj2)
        {
            // The reference check also covers the case where both are null. Otherwise a null on
            // only one side makes them unequal.
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }
            if (obj1 is null)
            {
                return false;
            }
            if (obj2 is null)
            {
                return false;
            }
            return obj1.Equals(obj2);
        }

        public static bool operator !=(ModuleParamConfig obj1, ModuleParamConfig obj2) => !(obj1 == obj2);
    }

    public class ModulePathConfig : PropertyChangedBase
    {
        private string _path;
        private IList<string> _paths;

        public string Name { get; set; }
        public string ModuleType { get; set; }

        public string ModuleFullName
        {
            get
            {
                // Joins the type set by the Paths getter with the display name, so "PS" and "Xyz"
                // give "PS.Xyz". That is the form searched for in driver paths and used as the
                // cache key.
                return $"{ModuleType}.{Path}";
            }
        }

        public string PreviousModuleFullName
        {
            get
            {
                return $"{ModuleType}.{PreviousPath}";
            }
        }

        public string PreviousPath { get; set; }
        public string Path
        {
            get => _path;
            set
            {
                // A null or empty value is ignored, which keeps both the current path and
                // PreviousPath.
                if(string.IsNullOrEmpty(value)) return;
                // PreviousPath is captured before the change so OnModuleDriverChanged can tell
                // whether the path really changed.
                PreviousPath = Path;
                _path= value.Contains(@"\") ? ConvertModulePathToDisplayName(value) : value;
                OnPropertyChanged(nameof(Path));
            }
        }

        /// <summary>
        /// Reading this also sets ModuleType from the Name prefix: PS, TS, MT, or TCC for names
        /// starting with TCC or UPS. A name with none of these prefixes gives an empty list and
        /// leaves ModuleType unchanged.
        /// </summary>
        public IList<string> Paths
        {
            get
            {
                var paths = new List<string>();
                if(Name.StartsWith("PS"))
                {
                    // Driver paths are split on dots, and the fifth segment is the type. For
                    // example, .\lib\RENDANOR.Mod\RENDANOR.Mod.PS.Xyz.lvlibp yields "PS" at index
                    // 4, so every path needs at least five segments.
                    paths = _paths.Where(x => x.Split(new char[] { '.' })[4] == "PS").ToList();
                    ModuleType = "PS";
                }
                else if (Name.StartsWith("TS"))
                {
                    paths = _paths.Where(x => x.Split(new char[] { '.' })[4] == "TS").ToList();
                    ModuleType = "TS";
                }
                else if (Name.StartsWith("TCC") || Name.StartsWith("UPS"))
                {
                    paths = _paths.Where(x => x.Split(new char[] { '.' })[4] == "TCC").ToList();
                    ModuleType = "TCC";
                }
                else if (Name.StartsWith("MT"))
                {
                    paths = _paths.Where(x => x.Split(new char[] { '.' })[4] == "MT").ToList();
                    ModuleType = "MT";
                }


                return ConvertModulePathsToDisplayNames(paths);
            }
            set
            {
                _paths = value;
            }
        }

        public ModulePathConfig(IList<string> paths)
        {
            Paths = paths;
        }

        private List<string> ConvertModulePathsToDisplayNames(List<string> pathToMod)
        {
            var displayName = new List<string>();
            foreach (var p in pathToMod)
            {
                displayName.Add(ConvertModulePathToDisplayName(p));
            }

            return displayName;
        }

        private string ConvertModulePathToDisplayName(string pathToMod)
        {
            // Removes the folder prefix up to and including the type segment, then the .lvlibp
            // extension, so the example path above becomes "Xyz".
            return Regex.Replace(pathToMod, @".\\lib\\RENDANOR.Mod\\RENDANOR.Mod.[A-z]+.", "").Replace(".lvlibp", "");
        }
    }
}
