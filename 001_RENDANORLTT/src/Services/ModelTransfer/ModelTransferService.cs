/*
 * Moves the test configuration between the Entity Framework model and other formats. The model is
 * exported to a test-config file, and module and signal lists are imported from engine config
 * files. Per-DUT-type limits go both ways between the model and XML or Excel files. Limit sync
 * works per DUT type with a LimitSyncInfo record. First, items present on one side and absent on
 * the other are collected. Then they are deleted, on the file side directly or on the model side
 * after the user confirms in a dialog. Finally the remaining items are added or updated. The
 * import methods work on a caller-supplied context and never call SaveChanges, so the caller must
 * persist the result.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Config.VariableResolver;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.ViewModels.Dialogs;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using Strings = RENDANOR.LTT.Resources.Resources;

namespace RENDANOR.LTT.Services.ModelTransfer
{
    public class ModelTransferService : IModelTransferService
    {
        /// <summary>
        /// Prefixes used to build mapping names from module ids; for example, PowerSupplyId 3
        /// becomes "PS3" and TempSensorId 2 becomes "TS2".
        /// </summary>
        private const string PS_PREFIX = "PS";
        private const string TS_PREFIX = "TS";

        // The error numbers below this value are considered system errors.
        // System errors have limits that are valid for all DUT types.
        private const int SYSTEM_ERROR_RANGE = 50;

        /// <summary>
        /// One resolver instance, shared by both limit-file paths (export and import), expands the
        /// file pattern with the current DUT type name.
        /// </summary>
        private VariableResolver varResolver = new VariableResolver();

        /// <summary>
        /// Builds an LttTestConfig from the database and writes it to path. It covers the stations
        /// of active test orders, DUT type and group name lists, PS/TS mappings per group, and
        /// operation modes with their per-group masks and parameters.
        /// </summary>
        public void ExportTestConfig(string path)
        {
            LttTestConfig config = new LttTestConfig();

            using (LttConfigModel model = new LttConfigModel())
            {
                // ToList loads the active orders up front, so the loop can change Active on the
                // loaded entities without iterating a live query.
                foreach (TestOrder testOrder in model.TestOrders.Where(x => x.Active).ToList())
                {
                    // An active order whose DUT has no test station is switched inactive and left
                    // out of the export; the SaveChanges call below persists that flag.
                    if (testOrder.DUT.TestStation == null)
                    {
                        testOrder.Active = false;
                        continue;
                    }

                    config.TestStationConfig.TestStations.Add
                    (
                        new LttTestStationConfig()
                        {
                            DisplayIndex = testOrder.DUT?.TestStation?.DisplayIndex ?? -1,
                            ProjectID = testOrder.QualificationName,
                            TestOrderId = testOrder.TestOrderName,
                            DutName = testOrder.DUT?.Name,
                            DutType = testOrder.DUT?.DutType?.Name,
                            Group = testOrder.DUT?.TestGroup?.Name,
                            CableId = testOrder.CableId,
                            TempChamberId = testOrder.TempChamberId,
                            VibrationAxis = testOrder.VibrationAxis
                        }
                    );
                }

                // The only change to the database here is deactivating orders that have no
                // station; it is saved before the rest of the config is read.
                model.SaveChanges();

                List<DutType> dutTypes = model.DutTypes.ToList();
                // The names are joined without spaces; types "A" and "B" give "A,B".
                config.DutTypes = string.Join(",", dutTypes.Select(x => x.Name).ToArray());

                List<TestGroup> groups = model.TestGroups.ToList();
                config.TestGroups = string.Join(",", groups.Select(x => x.Name).ToArray());

                foreach (TestGroup grp in groups)
                {
                    // Index is the zero-based position derived from the id: PowerSupplyId 1
                    // becomes Name "PS1", Index 0. The items are sorted by that index.
                    List<LttMappingItem> psItems = grp.PowerSupplies.Select(x => new LttMappingItem() { Name = PS_PREFIX + x.PowerSupplyId.ToString(), Index = x.PowerSupplyId - 1 }).OrderBy(x => x.Index).ToList();
                    List<LttMappingItem> tsItems = grp.TempSensors.Select(x => new LttMappingItem() { Name = TS_PREFIX + x.TempSensorId.ToString(), Index = x.TempSensorId - 1 }).OrderBy(x => x.Index).ToList();

                    config.PsMappings.Add(new LttPsMapping() { Group = grp.Name, Mappings = psItems });
                    config.TsMappings.Add(new LttTsMapping() { Group = grp.Name, Mappings = tsItems });
                }

                // Operation modes are exported in name order, so the file order does not depend on
                // database order.
                foreach (OperationMode op in model.OperationModes.OrderBy(x => x.Name).ToList())
                {
                    LttOpMode opMode = new LttOpMode() { Name = op.Name };
                    config.OpModeConfig.OperationModes.Add(opMode);

                    //These are the mappings that are being show in the op modes table.
                    foreach (var mapping in op.OperationModeMappings)
                    {
                        // The stored TCC value is ANDed with the group's mask, so only that
                        // group's bits are exported; for example, value 0b1111 with mask 0b0101
                        // gives 0b0101.
                        opMode.Mappings.Add(new LttOpModeMapping() { Group = mapping.TestGroup.Name, TccValue = (mapping.TccValue & mapping.TestGroup.TccMask) });
                    }

                    // Every group is added to every operation mode, even when it has no
                    // parameters, so each mode carries the full set of group masks.
                    foreach (TestGroup grp in groups)
                    {
                        //These are the TCC bit masks of every group that are defined.
                        LttOpModeTestGroup testGroup = new LttOpModeTestGroup() { Name = grp.Name, TccMask = grp.TccMask };
                        opMode.TestGroups.Add(testGroup);

                        // A parameter with a null TestGroupId applies to all groups and is copied
                        // into each group. The others go only to the group whose id matches.
                        foreach (OperationModeParameter par in op.OperationModeParameters.Where(x => x.TestGroupId == null || x.TestGroupId == grp.TestGroupId))
                        {
                            testGroup.Parameters.Add(new LttOpModeParameter() { Name = par.Name, Value = par.Value });
                        }
                    }
                }
            }

            // Written after the context is disposed; the config object is fully built in memory by
            // now.
            GlobalConfig.Save(path, config);
        }

        /// <summary>
        /// Reloads the modules config and mirrors its PS and TS module lists into the PowerSupplies
        /// and TempSensors tables. Each row's id comes from the module name; rows are created or
        /// renamed as needed, and rows whose name no longer appears are removed. All of this is
        /// saved in one SaveChanges.
        /// </summary>
        public void ImportModulesConfig()
        {
            // Forcing to reload the engine config file (Modules.xml) manually from this GUI-side code.

            using (LttConfigModel model = new LttConfigModel())
            {
                // Replaces the shared GlobalConfig.ModulesConfig, so all later readers see the
                // reloaded file, not only this method.
                GlobalConfig.ModulesConfig = GlobalConfig.LoadModulesConfig();
                string[] psModules = GlobalConfig.ModulesConfig.GetModuleNames(ModuleType.PS);
                string[] tsModules = GlobalConfig.ModulesConfig.GetModuleNames(ModuleType.TS);

                foreach (string module in GlobalConfig.ModulesConfig.GetModuleNames(ModuleType.PS))
                {
                    // An index of 0 means the name could not be turned into an index. Throwing
                    // here leaves the using block before SaveChanges, so none of the pending
                    // changes are written.
                    int index = LttModulesConfig.GetModuleIndex(module);
                    if (index == 0)
                        throw new CustomException(string.Format("Invalid PS module name {0}.", module), true);

                    // Find looks the row up by primary key. An existing row is renamed to the
                    // module name; otherwise a new row is created with that id.
                    PowerSupply ps = model.PowerSupplies.Find(index);

                    if (ps == null)
                    {
                        ps = model.PowerSupplies.Add(new PowerSupply());
                        ps.PowerSupplyId = index;
                    }

                    ps.Name = module;
                }

                // ToList takes a snapshot, so rows can be removed while looping. A row survives
                // only if its Name is in the list, and the loop above has just set the names of
                // all listed modules.
                foreach (PowerSupply ps in model.PowerSupplies.ToList())
                {
                    if (!psModules.Contains(ps.Name))
                        model.PowerSupplies.Remove(ps);
                }

                foreach (string tsm in GlobalConfig.ModulesConfig.GetModuleNames(ModuleType.TS))
                {
                    int index = LttModulesConfig.GetModuleIndex(tsm);
                    if (index == 0)
                        throw new CustomException(string.Format("Invalid TS module name {0}.", tsm), true);

                    // Same lookup as for power supplies: the primary key is derived from the TS
                    // module name.
                    TempSensor ts = model.TempSensors.Find(index); ;

                    if (ts == null)
                    {
                        ts = model.TempSensors.Add(new TempSensor());
                        ts.TempSensorId = index;
                    }

                    ts.Name = tsm;
                }

                // Temperature sensor rows whose name is not among the current TS modules are
                // removed.
                foreach (TempSensor ts in model.TempSensors.ToList())
                {
                    if (!tsModules.Contains(ts.Name))
                        model.TempSensors.Remove(ts);
                }

                // Additions, renames and removals for both tables are committed together here.
                model.SaveChanges();
            }
        }

        /// <summary>
        /// Adds one Signal per "ANALOG" item name in the MesSy config at path, and maps each new
        /// signal to every DUT type. Changes stay pending in the caller's model.
        /// </summary>
        public void ImportSignalsConfig(LttConfigModel model, string path, bool merge)
        {
            LttMesSyConfig mesSyConfig = GlobalConfig.LoadMesSyConfig(path);

            string[] signals = mesSyConfig.GetItemNames("ANALOG");
            // Without merge, the existing signals are discarded first, so the imported names
            // replace the signal list instead of extending it.
            if (!merge)
            {
                model.Signals.Local.Clear();
                model.Signals.RemoveRange(model.Signals.ToList());
            }
            // Loading fills DutTypes.Local, which the mapping loop below walks to reach every DUT
            // type.
            model.DutTypes.Load();

            foreach (string signal in signals)
            {
                // Existence is checked against the tracked signals (Local) by exact,
                // case-sensitive name. A signal added earlier in this loop is already in Local, so
                // a name repeated in the file is added only once.
                if (model.Signals.Local.FirstOrDefault(x => x.Name.Equals(signal)) == null)
                {
                    var s = new Signal();
                    s.Name = signal;
                    model.Signals.Add(s);

                    // Each new signal gets a Signal2DutType row for every DUT type.
                    foreach (DutType dutType in model.DutTypes.Local)
                    {
                        var dutTypeMapping = new Signal2DutType();
                        dutTypeMapping.Signal = s;
                        dutTypeMapping.DutType = dutType;
                        model.Signal2DutType.Add(dutTypeMapping);
                    }

                }
            }
        }

        /// <summary>
        /// For each DUT type, rewrites its XML limit file from the model. It loads the current
        /// file, drops signals and limits that the model lacks, appends the model's exportable
        /// limits, and then saves the file, or deletes it when no limits remain.
        /// </summary>
        public void ExportLimitDataToXml(string limitsBasePath, string limitFilePattern)
        {
            using (LttConfigModel model = new LttConfigModel())
            {
                foreach (DutType dutType in model.DutTypes.ToList())
                {
                    IVariableResolverData limitsVrd = new VariableResolverData() { DutType = dutType.Name };
                    // Here the base path and pattern are concatenated directly, so limitsBasePath
                    // must already end with a separator.
                    string limitsPath = varResolver.Resolve(limitsBasePath + limitFilePattern, limitsVrd);

                    LttLimitConfig limitsFromConfig = GlobalConfig.Load<LttLimitConfig>(limitsPath, true);
                    limitsFromConfig.DutType = dutType.Name;

                    // Runs in the model-to-file direction: it lists config signals missing from
                    // the model and config limits whose error number the model lacks for this DUT
                    // type.
                    LimitSyncInfo syncInfo = FindMissingSignalsAndLimitsInModel(dutType, model, limitsFromConfig);

                    // Unlike the import direction, the removals from the file are done without
                    // asking the user.
                    if (!syncInfo.IsInSync)
                        DeleteMissingSignalsAndLimitsFromConfig(model, limitsFromConfig, syncInfo);

                    AddSignalsAndLimitsToConfig(model, limitsFromConfig, syncInfo);

                    // A file is kept only if at least one of its signals has a limit; otherwise it
                    // is deleted rather than saved empty.
                    if (limitsFromConfig.Signals.Any(x => x.Limits.Count > 0))
                        GlobalConfig.Save<LttLimitConfig>(limitsPath, limitsFromConfig);
                    else
                        System.IO.File.Delete(limitsPath);
                }
            }
        }

        /// <summary>
        /// Writes one worksheet per DUT type with the exportable limits of that type. It starts
        /// from a fresh file, because any existing file at the path is deleted first.
        /// </summary>
        public void ExportLimitDataToExcel(string excelFilePath)
        {
            if (System.IO.File.Exists(excelFilePath))
                System.IO.File.Delete(excelFilePath);

            using (LttConfigModel model = new LttConfigModel())
            {
                // The enum names become the header row in declaration order (Signal, ID, Limit,
                // Min, Max, String, Unit), which matches the seven columns written per row below.
                string[] headers = Enum.GetNames(typeof(ExcelHeader));
                List<Signal> signals = model.Signals.ToList();
                List<DutType> dutTypes = model.DutTypes.ToList();
                List<Signal2DutType> dutTypeMappings = model.Signal2DutType.ToList();
                ExcelPackage excelPkg = new ExcelPackage(new System.IO.FileInfo(excelFilePath));
                ExcelWorkbook workbook = excelPkg.Workbook;

                foreach (DutType dutType in dutTypes)
                {
                    ExcelWorksheet ws = workbook.Worksheets.Add(dutType.Name);

                    for (int i = 0; i < headers.Length; i++)
                    {
                        // EPPlus cell addresses are 1-based, so header i goes in column i + 1.
                        ExcelRange header = ws.Cells[1, i + 1];
                        header.Value = headers[i];
                        header.Style.Font.Bold = true;
                    }

                    // Row 1 holds the headers, so data starts at row 2 and the counter advances
                    // only when a row is written.
                    int startRow = 2;

                    // We are exporting only the limits which have Error numbers >= 50
                    // The GUI application logic is to treat all limits < 50 as system limits and as the ones that are the same for all DUT types.
                    foreach (var limit in model.Limits.Where(x => x.DutTypeId == dutType.DutTypeId).Where(x => !x.External).Where(x => x.ErrorNumber >= SYSTEM_ERROR_RANGE).ToList())
                    {
                        // A limit whose signal is not in the loaded signal list produces no row.
                        Signal signal = signals.Where(x => x.SignalId.Equals(limit.SignalId)).FirstOrDefault();

                        if (signal != null)
                        {
                            ws.Cells[startRow, 1].Value = signal.Name;
                            ws.Cells[startRow, 2].Value = limit.ErrorNumber;
                            ws.Cells[startRow, 3].Value = limit.Name;
                            ws.Cells[startRow, 4].Value = limit.NumVal1;
                            ws.Cells[startRow, 5].Value = limit.NumVal2;
                            ws.Cells[startRow, 6].Value = limit.StringVal;
                            ws.Cells[startRow, 7].Value = limit.Unit;
                            startRow++;
                        }
                    }

                    // Freezing at (2, 1) keeps the header row visible while scrolling.
                    ws.View.FreezePanes(2, 1);
                    ws.Cells.AutoFitColumns();
                }

                // The whole workbook is written to excelFilePath in one Save after all sheets are
                // filled.
                excelPkg.Save();
            }
        }

        /// <summary>
        /// Imports each DUT type's XML limit file into the caller's model. DUT types without a file
        /// are skipped. Afterwards it shows either a detail dialog, when any counter changed, or a
        /// plain done message. The preceding Load calls fill the Local collections that the private
        /// helpers search.
        /// </summary>
        public void ImportLimitData(LttConfigModel model, string limitsBasePath, string limitFilePattern)
        {
            model.Signal2DutType.Load();
            model.Signals.Load();
            model.Limits.Load();
            model.DutTypes.Load();

            // The busy state is set here and set again at the end, around the per-DUT-type work.
            ServiceLocator.Resolve<IDialogService>().SetBusyState();

            List<LimitSyncInfo> syncInfos = new List<LimitSyncInfo>();
            foreach (DutType dutType in model.DutTypes.ToList())
            {
                IVariableResolverData limitsVrd = new VariableResolverData() { DutType = dutType.Name };
                // Unlike the XML export, base path and pattern are joined with Path.Combine.
                string limitsPath = varResolver.Resolve(System.IO.Path.Combine(limitsBasePath, limitFilePattern), limitsVrd);

                if (System.IO.File.Exists(limitsPath))
                {
                    LttLimitConfig config = GlobalConfig.Load<LttLimitConfig>(limitsPath, true);

                    syncInfos.Add(ImportLimitData(model, config, dutType));
                }
            }

            // The detailed summary is shown if any DUT type recorded a deletion, addition,
            // modification or skip; otherwise a short confirmation is enough.
            if (syncInfos.Where(x => x.DeletedLimitsCount > 0 || x.AddedSignalsCount > 0 || x.AddedLimitsCount > 0 || x.ModifiedSignalsCount > 0 || x.ModifiedLimitsCount > 0 || x.SkippedLimitsCount > 0).ToList().Count > 0)
                ServiceLocator.Resolve<IDialogService>().ShowDialog(new LimitImportInfoViewModel(syncInfos));
            else
                ServiceLocator.Resolve<IDialogService>().ShowMessageBox(Strings.TXT_LIM_IMPORT, Strings.TXT_LIM_IMPORT + " " + Strings.TXT_DONE.ToLower());

            ServiceLocator.Resolve<IDialogService>().SetBusyState();
        }

        /// <summary>
        /// Imports limits from an Excel workbook in the layout ExportLimitDataToExcel writes. Each
        /// sheet is rebuilt into an in-memory LttLimitConfig named after the sheet, then run
        /// through the same per-DUT-type import as the XML files.
        /// </summary>
        public void ImportLimitData(LttConfigModel model, string excelFilePath)
        {
            model.Signal2DutType.Load();
            model.Signals.Load();
            model.Limits.Load();
            model.DutTypes.Load();

            ServiceLocator.Resolve<IDialogService>().SetBusyState();

            List<LimitSyncInfo> syncInfos = new List<LimitSyncInfo>();

            ExcelPackage excelPkg = new ExcelPackage(new System.IO.FileInfo(excelFilePath));

            foreach (ExcelWorksheet ws in excelPkg.Workbook.Worksheets)
            {
                LttLimitConfig limitsFromConfig = new LttLimitConfig();
                limitsFromConfig.DutType = ws.Name;
                // A sheet with no used cells has a null Dimension and is skipped before any column
                // lookup.
                if (ws.Dimension == null)
                    continue;
                int lastRow = ws.Dimension.End.Row;

                // Columns are found by header text, so their order in the sheet can vary; a
                // missing header aborts the import with an exception.
                Dictionary<string, int> cols = GetColIndexes(ws);
                // Row 1 is the header; every row up to the last used one is read.
                for (int i = 2; i <= lastRow; i++)
                {
                    LttLimitConfig.Signal signal = new LttLimitConfig.Signal();
                    // A row with an empty Signal cell is ignored entirely.
                    string signalName = ws.Cells[i, cols["Signal"]].Value?.ToString().Trim();
                    if (signalName != null)
                    {
                        // Rows that share a signal name add their limits to the same signal
                        // object, so one signal can span many rows.
                        if (limitsFromConfig.GetSignalNames().Any(x => x.Equals(signalName)))
                            signal = limitsFromConfig.Signals.Where(x => x.Name.Equals(signalName)).FirstOrDefault();
                        else
                        {
                            signal.Name = signalName;
                            limitsFromConfig.AddSignal(signal);
                        }

                        string limitStrVal = ws.Cells[i, cols["Limit"]].Value?.ToString().Trim();
                        // Convert.ToInt32 turns an empty ID cell into 0, and the check below then
                        // drops that limit.
                        int limitId = Convert.ToInt32(ws.Cells[i, cols["ID"]].Value);
                        object limitMinVal = ws.Cells[i, cols["Min"]].Value;
                        object limitMaxVal = ws.Cells[i, cols["Max"]].Value;

                        // A limit is added only when Min, Max and the limit name are present and
                        // the ID is non-zero. The signal itself has already been added, so a
                        // signal row without a valid limit still appears with no limits.
                        if (limitMinVal != null && limitMaxVal != null && limitStrVal != null && limitId != 0)
                        {
                            var newLim = new LttLimitConfig.Limit()
                            {
                                Name = limitStrVal,
                                ID = limitId,
                                NumVal1 = (double)limitMinVal,
                                NumVal2 = (double)limitMaxVal,
                                StringVal = ws.Cells[i, cols["String"]].Value?.ToString().Trim()
                            };
                            signal.Limits.Add(newLim);
                        }
                    }
                }
                // The sheet name is matched to a DUT type case-insensitively and ignoring outer
                // spaces; sheets without a matching type are not imported.
                DutType dutType = model.DutTypes.Where(x => x.Name.ToLower().Trim() == limitsFromConfig.DutType.ToLower().Trim()).FirstOrDefault();
                if (dutType != null)
                    syncInfos.Add(ImportLimitData(model, limitsFromConfig, dutType));
            }

            if (syncInfos.Where(x => x.DeletedLimitsCount > 0 || x.AddedSignalsCount > 0 || x.AddedLimitsCount > 0 || x.ModifiedSignalsCount > 0 || x.ModifiedLimitsCount > 0 || x.SkippedLimitsCount > 0).ToList().Count > 0)
                ServiceLocator.Resolve<IDialogService>().ShowDialog(new LimitImportInfoViewModel(syncInfos));
            else
                ServiceLocator.Resolve<IDialogService>().ShowMessageBox(Strings.TXT_LIM_IMPORT, Strings.TXT_LIM_IMPORT + " " + Strings.TXT_DONE.ToLower());

            ServiceLocator.Resolve<IDialogService>().SetBusyState();
        }

        /// <summary>
        /// Runs in the file-to-model direction. For this DUT type, it walks the model's
        /// non-external limits with error number &gt;= SYSTEM_ERROR_RANGE. It records signal names
        /// absent from the config, and limits whose error number is not under the same-named config
        /// signal. Only Local is searched, so the tables must have been loaded first.
        /// </summary>
        private LimitSyncInfo FindMissingSignalsAndLimitsInConfig(DutType dutType, LttConfigModel model, LttLimitConfig limitConfig)
        {
            // Collecting missing signals and limits to later ask the user whether to delete missing items from the model.

            LimitSyncInfo syncInfo = new LimitSyncInfo(dutType, LimitSyncInfo.SyncType.FILE_TO_MODEL);

            // Here we are collecting limits that does NOT exist in the XML config file.

            foreach (Limit limitFromModel in model.Limits.Local.Where(x => x.DutTypeId == dutType.DutTypeId).Where(x => !x.External).Where(x => x.ErrorNumber >= SYSTEM_ERROR_RANGE).ToList())
            {
                Signal signalFromModel = limitFromModel.Signal2DutType.Signal;

                LttLimitConfig.Signal signalFromConfig = limitConfig.Signals.FirstOrDefault(x => x.Name.Equals(signalFromModel.Name));
                // Each missing signal name is recorded once, however many of its limits are seen.
                if (signalFromConfig == null && !syncInfo.MisssingSignals.Contains(signalFromModel.Name))
                    syncInfo.MisssingSignals.Add(signalFromModel.Name);

                if (signalFromConfig != null)
                {
                    // Within the matching config signal, a limit matches when its ID equals the
                    // model's ErrorNumber.
                    LttLimitConfig.Limit limitFromConfig = signalFromConfig.Limits.Where(x => x.ID == limitFromModel.ErrorNumber).FirstOrDefault();
                    if (limitFromConfig == null)
                    {
                        LimitData missingLimit = new LimitData() { SignalName = signalFromConfig.Name, LimitName = limitFromModel.Name, ID = limitFromModel.ErrorNumber };
                        if (!syncInfo.MissingLimits.Contains(missingLimit))
                            syncInfo.MissingLimits.Add(missingLimit);
                    }
                }
            }

            return syncInfo;
        }

        /// <summary>
        /// Applies a file-to-model sync result to the model. For each missing signal, its mapping
        /// to this DUT type is removed, and the signal itself is removed once no mapping to any
        /// type is left. Each missing limit is then removed by DUT type and error number. Counters
        /// and log lines record each deletion.
        /// </summary>
        private void DeleteMissingSignalsAndLimitsFromModel(LttConfigModel model, LimitSyncInfo syncInfo)
        {
            // Here we are going to delete from the Model (DB) all limits that don't exist in the XML config file (that exist in the Model but does not exist in the config file).

            foreach (string sig in syncInfo.MisssingSignals)
            {
                // Removing mapping for current DutType.
                var map = model.Signal2DutType.Local.Where(x => x.Signal.Name == sig && x.DutTypeId == syncInfo.DutType.DutTypeId).FirstOrDefault();
                if (map != null)
                    model.Signal2DutType.Remove(map);

                // Checking the signal for remaining mappings - if there are none left, the signal is being removed from the Model.
                map = model.Signal2DutType.Local.Where(x => x.Signal.Name == sig).FirstOrDefault();
                if (map == null)
                {
                    Signal signal = model.Signals.Local.Where(x => x.Name == sig).FirstOrDefault();
                    if (signal != null)
                    {
                        model.Signals.Remove(signal);
                        syncInfo.DeletedSignalsCount++;

                        Bootstrap.AppLog.Info("Limit import (DUT type '{0}'): signal '{1}' deleted", syncInfo.DutType.Name, signal.Name);
                    }
                }
            }

            // Deleting limits from the model that doesn't exist in config file
            foreach (LimitData lim in syncInfo.MissingLimits)
            {
                // The limit is found by DUT type and error number alone; the signal name stored in
                // LimitData is not used here.
                Limit limit = model.Limits.Local.Where(x => x.DutTypeId == syncInfo.DutType.DutTypeId).Where(x => x.ErrorNumber == lim.ID).FirstOrDefault();
                if (limit != null)
                {
                    model.Limits.Remove(limit);
                    syncInfo.DeletedLimitsCount++;

                    Bootstrap.AppLog.Info("Limit import (DUT type '{0}'): limit '{1}' deleted", syncInfo.DutType.Name, lim.ID);
                }
            }
        }

        /// <summary>
        /// For every limit in the config, the model limit with the same error number under this DUT
        /// type is updated if it exists; otherwise a new limit, and if needed a signal and mapping,
        /// are added.
        /// </summary>
        private void AddOrUpdateSignalsAndLimitsInModel(LttConfigModel model, LttLimitConfig limitConfig, LimitSyncInfo syncInfo)
        {
            foreach (LttLimitConfig.Signal signalFromConfig in limitConfig.Signals)
            {
                // Here we have to check a couple of things:
                // 1. Whether the signal in the model has the same name as in the config
                // 2. Whether we have to update the limits in the model with from the config data

                foreach (LttLimitConfig.Limit limitFromConfig in signalFromConfig.Limits)
                {
                    // Here we have a limit definition (i.e. E8002015) in the config and let's see if that exist in the model
                    Limit limitFromModel = model.Limits.Local.Where(x => x.Signal2DutType.DutTypeId == syncInfo.DutType.DutTypeId).Where(x => x.ErrorNumber == limitFromConfig.ID).FirstOrDefault();
                    if (limitFromModel != null)
                        UpdateLimit(model, limitFromModel, signalFromConfig, limitFromConfig, syncInfo);
                    else
                        AddNewLimitAndSignal(model, limitFromModel, signalFromConfig, limitFromConfig, syncInfo);
                }
            }
        }

        /// <summary>
        /// Copies each field that differs from the config limit onto the model limit and counts one
        /// modification if any field changed. If the model limit belongs to a signal with a
        /// different name than the config signal, nothing is changed and the limit is counted as
        /// skipped.
        /// </summary>
        private void UpdateLimit(LttConfigModel model, Limit limitFromModel, LttLimitConfig.Signal signalFromConfig, LttLimitConfig.Limit limitFromConfig, LimitSyncInfo syncInfo)
        {
            // Find looks up the signal by key, checking tracked entities before querying the
            // database.
            Signal signalFromModel = model.Signals.Find(limitFromModel.SignalId);

            // A limit whose signal name differs from the one in the config is skipped
            if (!signalFromModel.Name.Equals(signalFromConfig.Name))
            {
                syncInfo.SkippedLimitsCount++;

                Bootstrap.AppLog.Info("Limit import (DUT type '{0}'): limit '{1}' (signal '{2}') skipped!", syncInfo.DutType.Name, limitFromConfig.ID, signalFromConfig.Name);
                return;
            }


            bool modified = false;

            if (limitFromModel.Name != limitFromConfig.Name)
            {
                limitFromModel.Name = limitFromConfig.Name;
                modified = true;
            }

            if (limitFromModel.NumVal1 != limitFromConfig.NumVal1)
            {
                limitFromModel.NumVal1 = limitFromConfig.NumVal1;
                modified = true;
            }

            if (limitFromModel.NumVal2 != limitFromConfig.NumVal2)
            {
                limitFromModel.NumVal2 = limitFromConfig.NumVal2;
                modified = true;
            }

            if (limitFromModel.StringVal != limitFromConfig.StringVal)
            {
                limitFromModel.StringVal = limitFromConfig.StringVal;
                modified = true;
            }

            // The model stores the limit type as the enum member name, so the comparison is done
            // on that string.
            if (limitFromModel.Type != limitFromConfig.Type.ToString())
            {
                limitFromModel.Type = limitFromConfig.Type.ToString();
                modified = true;
            }

            // A null unit in the config leaves the model's unit unchanged instead of clearing it.
            if (limitFromConfig.Unit != null)
            {
                if (limitFromModel.Unit != limitFromConfig.Unit)
                {
                    limitFromModel.Unit = limitFromConfig.Unit;
                    modified = true;
                }
            }

            if (modified)
            {
                syncInfo.ModifiedLimitsCount++;

                Bootstrap.AppLog.Info("Limit import (DUT type '{0}'): limit '{1}' (signal '{2}') modified", syncInfo.DutType.Name, limitFromConfig.ID, signalFromConfig.Name);
            }

            // Updating the signal

            int cnt = 0;

            if (signalFromModel.Name != signalFromConfig.Name)
            {
                signalFromModel.Name = signalFromConfig.Name;
                modified = true;
            }

            if (signalFromModel.Description != signalFromConfig.Description)
            {
                signalFromModel.Description = signalFromConfig.Description;
                modified = true;
            }

            if (cnt != 0)
            {
                syncInfo.ModifiedSignalsCount++;

                Bootstrap.AppLog.Info("Limit import (DUT type '{0}'): signal '{1}' renamed to '{2}'", syncInfo.DutType.Name, signalFromModel.Name, signalFromConfig.Name);
            }
        }

        /// <summary>
        /// Adds a limit for a config entry that has no model counterpart. The signal is reused by
        /// name if tracked, otherwise created together with a mapping to this DUT type. An existing
        /// signal without a mapping for this type gets one. The new limit is attached to that
        /// mapping. The incoming limitFromModel value is not read; the parameter is simply
        /// overwritten.
        /// </summary>
        private void AddNewLimitAndSignal(LttConfigModel model, Limit limitFromModel, LttLimitConfig.Signal signalFromConfig, LttLimitConfig.Limit limitFromConfig, LimitSyncInfo syncInfo)
        {
            // We are going to check whether we have the signal, if not - add it to the model.
            Signal signalFromModel = model.Signals.Local.Where(x => x.Name.Equals(signalFromConfig.Name)).FirstOrDefault();
            Signal2DutType map = null;

            if (signalFromModel == null)
            {
                signalFromModel = new Signal();
                signalFromModel.SignalId = syncInfo.AddedSignalsCount;
                signalFromModel.Name = signalFromConfig.Name;
                signalFromModel.Description = signalFromConfig.Description;

                map = new Signal2DutType();
                map.Signal = signalFromModel;
                map.DutType = syncInfo.DutType;

                signalFromModel.Signal2DutType.Add(map);

                model.Signals.Add(signalFromModel);
                syncInfo.AddedSignalsCount++;

                Bootstrap.AppLog.Debug("Limit import (DUT type '{0}'): signal '{1}' added", syncInfo.DutType.Name, signalFromConfig.Name);
            }
            else
            {
                // An existing signal may already be mapped to other DUT types; only the mapping
                // for the DUT type being imported is relevant.
                map = signalFromModel.Signal2DutType.Where(x => x.DutTypeId == syncInfo.DutType.DutTypeId).FirstOrDefault();
                if (map == null)
                {
                    // Missing signal to DUT type mapping
                    map = new Signal2DutType();
                    map.Signal = signalFromModel;
                    map.DutTypeId = syncInfo.DutType.DutTypeId;

                    signalFromModel.Signal2DutType.Add(map);

                    Bootstrap.AppLog.Debug("Limit import (DUT type '{0}'): DT mapping added for signal '{1}'", syncInfo.DutType.Name, signalFromConfig.Name);
                }
            }

            limitFromModel = new Limit();
            limitFromModel.Signal2DutType = map;
            limitFromModel.ErrorNumber = limitFromConfig.ID;
            limitFromModel.Name = limitFromConfig.Name;
            limitFromModel.NumVal1 = limitFromConfig.NumVal1;
            limitFromModel.NumVal2 = limitFromConfig.NumVal2;
            limitFromModel.StringVal = limitFromConfig.StringVal;
            limitFromModel.Type = limitFromConfig.Type.ToString();
            // A missing unit is stored as an empty string.
            limitFromModel.Unit = limitFromConfig.Unit != null ? limitFromConfig.Unit : "";

            model.AddLimit(limitFromModel, true, 0);
            syncInfo.AddedLimitsCount++;

            Bootstrap.AppLog.Debug("Limit import (DUT type '{0}'): limit '{1}' (signal '{2}') added", syncInfo.DutType.Name, limitFromConfig.ID, signalFromConfig.Name);

        }

        /// <summary>
        /// Maps the six required header names to their 1-based column numbers by reading row 1
        /// case-insensitively. For example, headers "Signal, ID, Limit, Min, Max, String, Unit"
        /// give Signal=1, ID=2, Limit=3, Min=4, Max=5, String=6, and Unit is ignored. A later
        /// duplicate header overwrites the earlier column.
        /// </summary>
        private Dictionary<string, int> GetColIndexes(ExcelWorksheet ws)
        {
            Dictionary<string, int> cols = new Dictionary<string, int>()
            {
                // These keys must match the first row in the XLSX file
                { "Signal", 0 },
                { "Limit", 0 },
                { "ID", 0 },
                { "Min", 0 },
                { "Max", 0 },
                { "String", 0 }
            };

            // ws.Dimension must not be null here; the caller skips empty sheets before calling
            // this.
            int colCount = ws.Dimension.End.Column;
            for (int col = 1; col <= colCount; col++)
            {
                // An empty header cell gives null, which falls to the default branch and is
                // ignored.
                switch ((ws.Cells[1, col].Value)?.ToString().ToLower().Trim())
                {
                    case "signal":
                        cols["Signal"] = col;
                        break;
                    case "limit":
                        cols["Limit"] = col;
                        break;
                    case "id":
                        cols["ID"] = col;
                        break;
                    case "min":
                        cols["Min"] = col;
                        break;
                    case "max":
                        cols["Max"] = col;
                        break;
                    case "string":
                        cols["String"] = col;
                        break;
                    default:
                        break;
                }
            }

            // Any key still at 0 means its header was not found, because real columns start at 1.
            if (cols.Any(x => x.Value == 0))
                throw new CustomException(Strings.ERR_INVALID_EXCEL_FILE, true);

            return cols;
        }

        /// <summary>
        /// Syncs one DUT type from a limit config into the model and returns the sync record. It
        /// finds model items missing from the config, deletes them only after the user agrees, then
        /// adds or updates every config limit, logging how long each phase took.
        /// </summary>
        private LimitSyncInfo ImportLimitData(LttConfigModel model, LttLimitConfig config, DutType dutType)
        {
            // The connection stays open across the many lookups below and is closed at the end of
            // this method.
            model.Database.Connection.Open();
            bool recordsProxySync = model.Configuration.AutoDetectChangesEnabled;
            // Automatic change detection is turned off during the bulk changes, and the saved
            // setting is restored before returning.
            model.Configuration.AutoDetectChangesEnabled = false;

            long time = 0;

            Stopwatch sw = new Stopwatch();

            sw.Restart();
            LimitSyncInfo syncInfo = FindMissingSignalsAndLimitsInConfig(dutType, model, config);
            sw.Stop();
            time += sw.ElapsedMilliseconds;

            // Because of the short-circuit, the confirmation dialog appears only when the config
            // lacks model items; the model is changed only if the user confirms.
            if (!syncInfo.IsInSync && AskForDeletion(syncInfo))
            {
                ServiceLocator.Resolve<IDialogService>().SetBusyState();

                sw.Restart();
                DeleteMissingSignalsAndLimitsFromModel(model, syncInfo);
                sw.Stop();

                time += sw.ElapsedMilliseconds;
            }

            // This total is the divisor for the average time and the guard against dividing by
            // zero.
            int dtLimitCnt = config.Signals.Sum(x => x.Limits.Count());
            Bootstrap.AppLog.Info("Limit import (DUT type '{0}'): add/update '{1}' limits", dutType.Name, dtLimitCnt);

            sw.Restart();
            AddOrUpdateSignalsAndLimitsInModel(model, config, syncInfo);
            sw.Stop();
            time += sw.ElapsedMilliseconds;

            if (dtLimitCnt > 0)
            {
                // The division is done on whole numbers before conversion, so 1000 ms over 3
                // limits logs 333.
                double limTime = sw.ElapsedMilliseconds / dtLimitCnt;

                Bootstrap.AppLog.Info("Limit import (DUT type '{0}'): avg. limit add/update time was '{1}' ms", dutType.Name, limTime);
                Bootstrap.AppLog.Info("Limit import (DUT type '{0}') finished in {1} ms", dutType.Name, time);
            }

            model.Configuration.AutoDetectChangesEnabled = recordsProxySync;
            model.Database.Connection.Close();

            return syncInfo;
        }

        /// <summary>
        /// Runs in the model-to-file direction for the XML export. It collects config signals whose
        /// name is not in the model, and limits of model-known signals whose ID has no model limit
        /// for this DUT type. Unlike the file-to-model search, this queries the database, not
        /// Local.
        /// </summary>
        private LimitSyncInfo FindMissingSignalsAndLimitsInModel(DutType dutType, LttConfigModel model, LttLimitConfig limitConfig)
        {
            LimitSyncInfo syncInfo = new LimitSyncInfo(dutType, LimitSyncInfo.SyncType.MODEL_TO_FILE);

            // Here we are going to collect limits that exist in the XML config file but does NOT exist in the model (in Model).

            foreach (LttLimitConfig.Signal signalFromConfig in limitConfig.Signals)
            {
                Signal signalFromModel = model.Signals.Where(x => x.Name.Equals(signalFromConfig.Name)).FirstOrDefault();
                if (signalFromModel == null && !syncInfo.MisssingSignals.Contains(signalFromConfig.Name))
                    syncInfo.MisssingSignals.Add(signalFromConfig.Name);

                if (signalFromModel != null)
                {
                    foreach (LttLimitConfig.Limit limitFromConfig in signalFromConfig.Limits)
                    {
                        // The limit is matched by DUT type and error number only, regardless of
                        // which signal owns it in the model.
                        Limit limitFromModel = model.Limits.Where(x => x.DutTypeId == dutType.DutTypeId).Where(x => x.ErrorNumber == limitFromConfig.ID).FirstOrDefault();
                        if (limitFromModel == null)
                        {
                            LimitData missingLimit = new LimitData() { SignalName = signalFromConfig.Name, LimitName = limitFromConfig.Name, ID = limitFromConfig.ID };
                            if (!syncInfo.MissingLimits.Contains(missingLimit))
                                syncInfo.MissingLimits.Add(missingLimit);
                        }
                    }
                }
            }

            return syncInfo;
        }

        /// <summary>
        /// Removes every signal and limit listed in syncInfo from the in-memory config, counting
        /// each one; the file is written later by the caller.
        /// </summary>
        private void DeleteMissingSignalsAndLimitsFromConfig(LttConfigModel model, LttLimitConfig limitConfig, LimitSyncInfo syncInfo)
        {
            // Here we are going to remove from the limits config all signals and limits that don't exist in the Model (DB).

            foreach (string signalName in syncInfo.MisssingSignals)
            {
                limitConfig.RemoveSignal(signalName);
                syncInfo.DeletedSignalsCount++;
            }

            foreach (LimitData limit in syncInfo.MissingLimits)
            {
                limitConfig.RemoveLimit(limit);
                syncInfo.DeletedLimitsCount++;
            }
        }

        /// <summary>
        /// Groups this DUT type's exportable model limits by signal id. For each signal it builds a
        /// config signal with its name, description and converted limits, then adds it to the
        /// config.
        /// </summary>
        private void AddSignalsAndLimitsToConfig(LttConfigModel model, LttLimitConfig limitConfig, LimitSyncInfo syncInfo)
        {
            // Here we are going to get the limits from the Model and see what signals and limits are in it and add them to the limits config (file). We are doing this from Model to Config (file)

            List<Limit> limits = model.Limits.Where(x => x.DutTypeId == syncInfo.DutType.DutTypeId).Where(x => x.External == false).Where(x => x.ErrorNumber >= SYSTEM_ERROR_RANGE).ToList(); // External limits are the limits we get from the source of truth. No point adding them to the config file.

            // The system limits (error number lower than SYSTEM_ERROR_RANGE, like 30255001) are not being exported at all.

            foreach (int signalId in limits.Select(x => x.SignalId).Distinct())
            {
                LttLimitConfig.Signal signal = model.Signals.Where(x => x.SignalId == signalId).Select(x => new LttLimitConfig.Signal() { Name = x.Name, Description = x.Description }).FirstOrDefault();
                // The stored Type must be a LimitDataType member name, because Enum.Parse throws
                // on anything else. Null numeric values are exported as 0.
                signal.Limits = limits.Where(x => x.SignalId == signalId).Select(x => new LttLimitConfig.Limit() { Name = x.Name, ID = x.ErrorNumber, Unit = x.Unit, Type = (LimitDataType)Enum.Parse(typeof(LimitDataType), x.Type), NumVal1 = x.NumVal1.GetValueOrDefault(0), NumVal2 = x.NumVal2.GetValueOrDefault(0), StringVal = x.StringVal }).ToList();

                limitConfig.AddSignal(signal);
            }
        }

        /// <summary>
        /// Asks the user whether to delete the listed model items, and only when at least one
        /// signal or limit is missing. A dialog closed without a result counts as no.
        /// </summary>
        private bool AskForDeletion(LimitSyncInfo syncInfo)
        {
            if (syncInfo.MisssingSignals.Count > 0 || syncInfo.MissingLimits.Count > 0)
            {
                bool doCleanup = ServiceLocator.Resolve<IDialogService>().ShowDialog(new LimitImportInfoViewModel(syncInfo)) ?? false;
                // The busy state is set again once the dialog closes, before the deletion work
                // continues.
                ServiceLocator.Resolve<IDialogService>().SetBusyState();

                return doCleanup;
            }

            return false;
        }

        /// <summary>
        /// The sync result for one DUT type in one direction. It holds the names and limits found
        /// on one side only, plus counters for each kind of change, and feeds both the deletion
        /// prompt and the final import summary.
        /// </summary>
        public class LimitSyncInfo
        {
            public SyncType Type { get; private set; }

            public List<string> MisssingSignals { get; private set; }

            public List<LimitData> MissingLimits { get; private set; }

            /// <summary>
            /// True only when both missing lists are empty; the change counters do not affect it.
            /// </summary>
            public bool IsInSync
            {
                get { return MisssingSignals.Count == 0 && MissingLimits.Count == 0; }
            }

            public int AddedLimitsCount { get; set; }

            public int AddedSignalsCount { get; set; }

            public int DeletedLimitsCount { get; set; }

            public int DeletedSignalsCount { get; set; }

            public int ModifiedSignalsCount { get; set; }

            public int ModifiedLimitsCount { get; set; }

            public int SkippedLimitsCount { get; set; }

            public DutType DutType { get; private set; }

            public LimitSyncInfo(DutType dutType, SyncType type)
            {
                MisssingSignals = new List<string>();
                MissingLimits = new List<LimitData>();
                DutType = dutType;
                Type = type;
            }

            /// <summary>
            /// Says which side is the source: MODEL_TO_FILE for the XML export, FILE_TO_MODEL for
            /// imports.
            /// </summary>
            public enum SyncType
            {
                MODEL_TO_FILE, FILE_TO_MODEL
            }
        }

        /// <summary>
        /// The member names are the Excel header texts, and the values 1 to 7 equal the column
        /// numbers they occupy, from Signal in column 1 to Unit in column 7.
        /// </summary>
        public enum ExcelHeader
        {
            Signal = 1, ID, Limit, Min, Max, String, Unit
        }
    }
}
