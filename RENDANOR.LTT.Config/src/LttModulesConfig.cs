using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Config
{
    /// <summary>
    /// Kinds of hardware modules; the name is also the prefix of the module names, e.g. "PS1".
    /// </summary>
    public enum ModuleType
    {
        PS,
        TS,
        TCC
    }

    public class ModParam
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <summary>
    /// One hardware module: its name (e.g. "PS1", "UPS"), the driver library it runs with and the
    /// driver's parameters.
    /// </summary>
    public class ModConfig
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Path { get; set; }
        [XmlAttribute]
        public string UseGlobalLock { get; set; }
        [XmlArrayItem("Param")]
        public List<ModParam> Parameters { get; set; } = new List<ModParam>();
    }

    /// <summary>
    /// The modules file (Paths.ModuleConfigFile), also the layout of the driver template file.
    /// </summary>
    public class LttModulesConfig
    {
        [XmlArrayItem("Module")]
        public List<ModConfig> Modules { get; set; } = new List<ModConfig>();

        /// <summary>
        /// Names of the modules of a type, in file order: the type name followed by a number.
        /// </summary>
        public string[] GetModuleNames(ModuleType type)
        {
            string prefix = type.ToString();
            return Modules.Select(x => x.Name)
                .Where(x => x != null && x.StartsWith(prefix) && GetModuleIndex(x) > 0 && x == prefix + GetModuleIndex(x))
                .ToArray();
        }

        /// <summary>
        /// The number at the end of a module name, e.g. 3 for "PS3"; 0 when there is none.
        /// </summary>
        public static int GetModuleIndex(string moduleName)
        {
            if (string.IsNullOrEmpty(moduleName))
                return 0;
            int start = moduleName.Length;
            while (start > 0 && char.IsDigit(moduleName[start - 1]))
                start--;
            int index;
            return int.TryParse(moduleName.Substring(start), out index) ? index : 0;
        }

        /// <summary>
        /// Value of a module parameter, null when the module or the parameter is missing.
        /// </summary>
        public string GetModuleParamValue(string moduleName, string paramName)
        {
            return FindParam(moduleName, paramName)?.Value;
        }

        public bool ModuleParamValueExists(string moduleName, string paramName)
        {
            return FindParam(moduleName, paramName) != null;
        }

        /// <summary>
        /// Sets a parameter of an existing module, adding the parameter when it is missing; a
        /// missing module is left alone.
        /// </summary>
        public void SetModuleParamValue(string moduleName, string paramName, string value)
        {
            ModConfig module = Modules.FirstOrDefault(x => x.Name == moduleName);
            if (module == null)
                return;
            ModParam param = module.Parameters.FirstOrDefault(x => x.Name == paramName);
            if (param == null)
                module.Parameters.Add(new ModParam { Name = paramName, Value = value });
            else
                param.Value = value;
        }

        public void SetModulePath(string moduleName, string path)
        {
            ModConfig module = Modules.FirstOrDefault(x => x.Name == moduleName);
            if (module != null)
                module.Path = path;
        }

        /// <summary>
        /// Copies of the parameters of the first module whose driver path contains the given
        /// driver name (e.g. "PS.Sim"); an empty list when there is none.
        /// </summary>
        public List<ModParam> GetModuleParams(string driverName)
        {
            ModConfig module = Modules.FirstOrDefault(x => x.Path != null && x.Path.Contains(driverName));
            return module == null ? new List<ModParam>() : Copy(module.Parameters);
        }

        internal static List<ModParam> Copy(IEnumerable<ModParam> parameters)
        {
            return parameters.Select(x => new ModParam { Name = x.Name, Value = x.Value }).ToList();
        }

        private ModParam FindParam(string moduleName, string paramName)
        {
            return Modules.FirstOrDefault(x => x.Name == moduleName)?.Parameters.FirstOrDefault(x => x.Name == paramName);
        }
    }

    /// <summary>
    /// Parameters last used per module and driver, so switching a module back to a driver brings
    /// its values back.
    /// </summary>
    public class LttModConfigParamCache
    {
        [XmlArrayItem("Module")]
        public List<ModConfig> Entries { get; set; } = new List<ModConfig>();

        /// <summary>
        /// Copies of the cached parameters of the module with a driver path containing the driver
        /// name, or null when nothing is cached for that pair.
        /// </summary>
        public List<ModParam> GetModuleParams(string moduleName, string driverName)
        {
            ModConfig entry = Entries.FirstOrDefault(x => x.Name == moduleName && x.Path != null && x.Path.Contains(driverName));
            return entry == null ? null : LttModulesConfig.Copy(entry.Parameters);
        }

        /// <summary>
        /// Stores the module's current parameters under its name and driver path.
        /// </summary>
        public void SetModuleParameters(ModConfig module)
        {
            Entries.RemoveAll(x => x.Name == module.Name && x.Path == module.Path);
            Entries.Add(new ModConfig { Name = module.Name, Path = module.Path, Parameters = LttModulesConfig.Copy(module.Parameters) });
        }
    }
}
