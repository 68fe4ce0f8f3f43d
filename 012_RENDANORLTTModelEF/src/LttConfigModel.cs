/*
 * Configures an Entity Framework context for the LTT configuration database: test stations, DUTs,
 * DUT types, test groups, test orders, limits, signals, global errors, per-order DUT errors and
 * operation-mode parameters. The static connection settings must be set before a context is built,
 * because the constructor turns them into an entity connection string for the MySQL provider.
 * External limit import is the main workflow: it normalizes step names, filters out steps that
 * cannot be taken, adds or updates limits and signals for every DUT type, creates DUT errors for
 * active orders, then deletes external limits and signals the import no longer covers. The other
 * members query or edit stations, DUTs, orders and operation modes, and check that the stored
 * configuration is consistent. OpenDbConnection and CloseDbConnection keep per-context state keyed
 * by the calling method's name, so one method must make both calls.
 */
namespace RENDANOR.LTT.Model.EF
{
    using RENDANOR.Common;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using System.Data.Entity.Validation;
    using System.Runtime.CompilerServices;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.SqlClient;

    public class LttConfigModel : DbContext
    {
        /// <summary>
        /// Static, so it applies to every context instance. When true, imported steps that share an
        /// error number are not checked for differing signal names.
        /// </summary>
        public static bool AllowDuplicateExternalErrorNumbers { get; set; } = false;
        /// <summary>
        /// Imported error numbers below this value (0 to 49) go to InvalidLimits and are skipped,
        /// apart from -1, which is ignored silently.
        /// </summary>
        private const int SYSTEM_ERROR_RANGE = 50;

        /// <summary>
        /// Keys into Localization. Validate and ValidateOpModeMapping index the dictionary
        /// directly, so every key they use must be filled first, or a KeyNotFoundException is
        /// thrown.
        /// </summary>
        public enum ResourceId
        {
            TXT_VALIDATION_DUT_ASSIGN,
            TXT_VALIDATION_MULTIPL_ORDERS,
            TXT_VALIDATION_NO_OPMODE,
            TXT_VALIDATION_NO_ORDER,
            TXT_VALIDATION_NUM_DT,
            TXT_VALIDATION_NUM_GRP,
            TXT_VALIDATION_NUM_STA,
            TXT_VALIDATION_OPMODE_NON_EXIST,
            TXT_VALIDATION_DUP_LIMITS
        };

        public static Dictionary<ResourceId, string> Localization = new Dictionary<ResourceId, string>();

        /// <summary>
        /// These four must all be non-null before a context is constructed; GetConnectionString
        /// reads them once, inside the constructor call.
        /// </summary>
        public static String ServerName { get; set; }
        public static String DbName { get; set; }
        public static String UserName { get; set; }
        public static String Password { get; set; }

        /// <summary>
        /// Used as the name of placeholder objects (EmptyDUT, placeholder test orders). It is read
        /// when those objects are created, so later changes do not affect objects already built.
        /// </summary>
        public static String NoValueString { get; set; }

        private enum SignalType { Internal, External };

        /// <summary>
        /// Comma-separated names of all ParameterType members, in declaration order.
        /// </summary>
        public static String PossibleParamTypes = String.Join(",", Enum.GetNames(typeof(ParameterType)));

        /// <summary>
        /// Holds the Configuration flags saved by OpenDbConnection, keyed by the caller's member
        /// name, until CloseDbConnection restores and removes them. It belongs to this context
        /// instance.
        /// </summary>
        private Dictionary<string, EF_Config_Settings> settingsHistory = new Dictionary<string, EF_Config_Settings>();


        /// <summary>
        /// The connection string is built from the static properties at construction time; changing
        /// them later does not affect an existing context.
        /// </summary>
        public LttConfigModel()
            : base(GetConnectionString())
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The model comes from the compiled EDMX metadata named in the connection string. This
            // override makes sure Code First model building is never used with this context.
            throw new UnintentionalCodeFirstException();
        }


        public virtual DbSet<DUT> DUTs { get; set; }
        public virtual DbSet<DutError> DutErrors { get; set; }
        public virtual DbSet<DutType> DutTypes { get; set; }
        public virtual DbSet<DutTypeParameter> DutTypeParameters { get; set; }
        public virtual DbSet<GlobalError> GlobalErrors { get; set; }
        public virtual DbSet<Limit> Limits { get; set; }
        public virtual DbSet<OperationMode> OperationModes { get; set; }
        public virtual DbSet<OperationModeMapping> OperationModeMappings { get; set; }
        public virtual DbSet<OperationModeParameter> OperationModeParameters { get; set; }
        public virtual DbSet<PowerSupply> PowerSupplies { get; set; }
        public virtual DbSet<Signal> Signals { get; set; }
        public virtual DbSet<Signal2DutType> Signal2DutType { get; set; }
        public virtual DbSet<TempSensor> TempSensors { get; set; }
        public virtual DbSet<TestGroup> TestGroups { get; set; }
        public virtual DbSet<TestOrder> TestOrders { get; set; }
        public virtual DbSet<TestStation> TestStations { get; set; }


        /// <summary>
        /// Replaces the set of external limits with the imported steps. Steps that cannot be taken
        /// are listed in importInfo; limits and signals are added or updated for every DUT type;
        /// external limits and external signals the import no longer covers are deleted. An empty
        /// list returns before the connection is opened, so nothing is removed in that case.
        /// </summary>
        public void ImportExternalLimitTests(IList<ImportedLimitTestStep> limitSteps, out ExternalLimitImportInfo importInfo)
        {
            importInfo = new ExternalLimitImportInfo();

            if (limitSteps.Count == 0)
                return;

            // Opening the connection explicitly keeps one connection across the loads and several
            // SaveChanges calls below, until it is closed at the end.
            Database.Connection.Open();

            // Loading both sets fills Limits.Local and Signals.Local, which every later lookup in
            // the import searches instead of the database.
            Limits.Load();
            Signals.Load();

            for (int i = 0; i < limitSteps.Count(); i++)
            {
                var namedStep = limitSteps[i];
                // Names are normalized before GetStepsToIgnore runs, so duplicate detection and
                // the signal conflict check compare the substituted names, such as the description
                // used for an empty signal name.
                namedStep.SignalName = GetSignalName(namedStep);
                namedStep.LimitName = GetLimitName(namedStep);
                // Writing the element back keeps the new names in the list whether the item type
                // is a class or a struct.
                limitSteps[i] = namedStep;
            }

            var stepsToIgnore = GetStepsToIgnore(limitSteps, importInfo);
            // Entities are added before the removals, so ExistingLimits and AddedLimits are
            // complete when RemoveUnusedExternalLimits decides what to keep.
            CreateExternalLimitStepEntities(limitSteps, importInfo, stepsToIgnore);
            SaveChanges();

            // Limits are removed first: RemoveExternalSignalsWithoutLimits checks Limits.Local,
            // from which the removed limits are already gone, so signals used only by removed
            // limits are removed as well.
            var limitsRemoved = RemoveUnusedExternalLimits(importInfo);
            var signalsRemoved = RemoveExternalSignalsWithoutLimits(importInfo);
            // A second save is done only when something was marked for deletion.
            if (limitsRemoved || signalsRemoved)
                SaveChanges();

            Database.Connection.Close();
        }
        /// <summary>
        /// For each step not ignored, this adds or updates one limit per DUT type, then saves and
        /// makes sure every active test order has a DUT error for the limit matching its DUT type.
        /// </summary>
        private void CreateExternalLimitStepEntities(IList<ImportedLimitTestStep> limitSteps, ExternalLimitImportInfo importInfo, List<ImportedLimitTestStep> stepsToIgnore)
        {
            // Active orders and DUT types are read once, before the loop, and reused for every
            // step.
            var activeOrders = GetActiveTestOrders();
            var allDutTypes = GetAllDutTypes();

            for (int i = 0; i < limitSteps.Count(); i++)
            {
                ImportedLimitTestStep step = limitSteps[i];

                step.SignalName = GetSignalName(step);
                step.LimitName = GetLimitName(step);

                if (stepsToIgnore.Any(x => x.StepId.Equals(step.StepId))) continue;      // if the current step is in the list of steps to be ignored, proceeding with next step

                // add or update the limit depending on whether it already exists
                // we need to check each dut type
                foreach (var currentDutType in allDutTypes)
                {
                    // A limit is identified by its error number together with its DUT type, so the
                    // same imported step can match an existing limit for one type and need a new
                    // one for another.
                    var existingLimitForDutType = Limits.Local.Where(x => x.ErrorNumber == step.LimitId).Where(x => x.DutTypeId == currentDutType.DutTypeId).FirstOrDefault();

                    if (existingLimitForDutType != null)
                        UpdateExistingLimit(existingLimitForDutType, step, currentDutType, importInfo);
                    else
                        AddNewLimit(step, currentDutType, importInfo);
                }


                // create a dut error for the limit for existing test orders
                SaveChanges();
                // Receives whether CreateDutError created a new DutError; only the result for the
                // last order is kept.
                var correspondingOrderHasCycles = false;
                foreach (var order in activeOrders)
                {
                    // Runs after the SaveChanges above, so limits added by AddNewLimit are already
                    // stored and their GlobalError is reachable through the navigation property.
                    // If no limit exists for the order's DUT type and this error number, the
                    // lookup gives null.
                    var correspondingGlobalError = Limits.Local.Where(x => x.DutTypeId == order.DUT.DutTypeId).Where(x => x.ErrorNumber == step.LimitId).Select(x => x.GlobalError).FirstOrDefault();
                    CreateDutError(correspondingGlobalError, order, out correspondingOrderHasCycles);
                }
            }
        }

        /// <summary>
        /// Renames the limit and, when the step names another signal, points the limit at that
        /// signal's mapping for this DUT type, creating the signal if needed. The limit is then
        /// recorded as existing, which keeps it from removal. If the limit's current signal is not
        /// in Signals.Local, the method returns before recording it, so RemoveUnusedExternalLimits
        /// may delete it.
        /// </summary>
        private void UpdateExistingLimit(Limit existingLimitForDutType, ImportedLimitTestStep step, DutType dutType, ExternalLimitImportInfo importInfo)
        {
            var existingSignal = Signals.Local.Where(x => x.SignalId == existingLimitForDutType.SignalId).FirstOrDefault();

            if (existingSignal == null)
                return;

            existingLimitForDutType.Name = step.LimitName;

            // Example: a limit on signal "A" and a step naming "B". If "B" is not loaded, a new
            // external signal "B" is created; otherwise "B" only gets a mapping to this DUT type.
            // "A" keeps its mappings and is removed later only if it is external and no external
            // limit uses it.
            if (!existingSignal.Name.Equals(step.SignalName))
            {
                // find signal by  name
                var signalForTestStep = Signals.Local.Where(x => x.Name.Equals(step.SignalName)).FirstOrDefault();

                if (signalForTestStep == null) // new signal
                {
                    // Unlike in AddNewLimit, the new signal is not passed to Signals.Add here; it
                    // is linked only through the mapping that the limit now references.
                    existingSignal = CreateNewSignal(step.SignalName, dutType, SignalType.External);
                    importInfo.AddedSignals.Add(existingSignal);
                    existingLimitForDutType.Signal2DutType = GetSignalMappingForDutType(existingSignal, dutType);
                }
                else // existing signal
                {
                    AddSignal2DutTypeMapping(signalForTestStep, dutType);
                    existingLimitForDutType.Signal2DutType = GetSignalMappingForDutType(signalForTestStep, dutType);
                }
            }

            // ExistingLimits holds entity references, so a limit is added once even when several
            // steps share its error number.
            if (!importInfo.ExistingLimits.Contains(existingLimitForDutType))
                importInfo.ExistingLimits.Add(existingLimitForDutType);
        }

        /// <summary>
        /// Finds or creates the step's signal, makes sure it is mapped to this DUT type, and adds
        /// an external numeric limit with an empty unit. The limit is recorded as both added and
        /// existing.
        /// </summary>
        private void AddNewLimit(ImportedLimitTestStep step, DutType dutType, ExternalLimitImportInfo importInfo)
        {
            // Signals are matched by name alone, so an existing signal is reused across DUT types;
            // AddSignal2DutTypeMapping adds the missing per-type mapping.
            var signalEntity = Signals.Local.Where(x => x.Name.Equals(step.SignalName)).FirstOrDefault();

            // check if signal exists. Create if necessary
            if (signalEntity == null)
            {
                signalEntity = CreateNewSignal(step.SignalName, dutType, SignalType.External);
                Signals.Add(signalEntity);
                importInfo.AddedSignals.Add(signalEntity);
            }
            else
            {
                AddSignal2DutTypeMapping(signalEntity, dutType);
            }

            // Create limit
            var limit = new Limit();
            limit.DutTypeId = dutType.DutTypeId;
            limit.Signal2DutType = GetSignalMappingForDutType(signalEntity, dutType);
            limit.ErrorNumber = step.LimitId;
            limit.Name = step.LimitName;
            limit.Unit = "";
            limit.Type = "NUMERIC";
            limit.External = true;
            // No DutErrors are created here and the global error's maximum count is 0; the caller
            // creates the DutErrors for active orders after saving.
            AddLimit(limit, false, 0);

            // update import info
            importInfo.AddedLimits.Add(limit);
            if (!importInfo.ExistingLimits.Contains(limit))
                importInfo.ExistingLimits.Add(limit);
        }

        /// <summary>
        /// Sorts every step into at most one of importInfo's problem lists and returns the steps to
        /// skip. The checks run in a fixed order and the first match wins: conflicting internal
        /// limit, inconsistent duplicate, the -1 marker, error number below 50, then a same-named
        /// internal signal. For example, a step numbered 10 whose number is also used by an
        /// internal limit is reported as conflicting, not invalid.
        /// </summary>
        private List<ImportedLimitTestStep> GetStepsToIgnore(IList<ImportedLimitTestStep> limitSteps, ExternalLimitImportInfo importInfo)
        {
            var stepsToIgnore = new List<ImportedLimitTestStep>();
            var inconsistentLimitErrNums = GetInconsistentLimits(limitSteps);
            // Conflicts are found only among limits already in Limits.Local, which
            // ImportExternalLimitTests has loaded.
            var conflictingLimits = GetConflictingLimits(limitSteps);     // limits with same err num but without external flag

            for (int i = 0; i < limitSteps.Count(); i++)
            {
                var step = limitSteps[i];

                // Conflicting limits, alread defined as internal limits. 
                if (conflictingLimits.Select(x => x.ErrorNumber).Any(x => x == step.LimitId))
                {
                    importInfo.ConflictingLimits.Add(step);
                    stepsToIgnore.Add(step);
                }

                // inconsistent limits, defined in imported file with same error number
                else if (!AllowDuplicateExternalErrorNumbers && inconsistentLimitErrNums.Contains(step.LimitId))
                {
                    importInfo.InconsistentLimits.Add(step);
                    stepsToIgnore.Add(step);
                }

                // default ignored step
                else if (step.LimitId == -1)
                {
                    // -1 marks a step that is skipped without being reported in any importInfo
                    // list.
                    stepsToIgnore.Add(step);
                }

                // invalid error numbers
                else if (step.LimitId < SYSTEM_ERROR_RANGE)
                {
                    importInfo.InvalidLimits.Add(step);
                    stepsToIgnore.Add(step);
                }

                // signals that exit but are no external signals
                else if (Signals.Local.ToList().Where(x => x.Name.Equals(step.SignalName)).Where(x => x.External == false).FirstOrDefault() != null)
                {
                    importInfo.ConflictingLimits.Add(step);
                    stepsToIgnore.Add(step);
                }
            }

            return stepsToIgnore;
        }

        /// <summary>
        /// Returns the error numbers used by more than one step with differing signal names. With
        /// duplicates allowed, the list stays empty.
        /// </summary>
        private List<int> GetInconsistentLimits(IList<ImportedLimitTestStep> limitSteps)
        {
            var duplicatedErrorsNums = new List<int>();

            // check duplicated error numbers
            if (!AllowDuplicateExternalErrorNumbers)
            {
                // Example: steps (100, "VBat"), (100, "VBat"), (101, "X") produce one group for
                // 100 with two steps, which is passed on; 101 is dropped because its group has a
                // single step.
                var duplicatedErrorSteps =
                    limitSteps
                    .GroupBy(x => x.LimitId).ToList()
                    .Where(x => x.Count() > 1).ToList();

                duplicatedErrorsNums = ValidateForNameDuplicates(duplicatedErrorSteps);
            }

            return duplicatedErrorsNums;
        }

        /// <summary>
        /// Returns internal limits of any DUT type whose error number also appears among the
        /// imported steps.
        /// </summary>
        private List<Limit> GetConflictingLimits(IList<ImportedLimitTestStep> limitSteps)
        {
            List<int> addedExternalErrorNumbers = limitSteps.Select(y => y.LimitId).ToList();
            return Limits.Local.Where(x => x.External == false).Where(x => addedExternalErrorNumbers.Contains(x.ErrorNumber)).ToList();
        }

        /// <summary>
        /// A repeated error number is inconsistent only when its steps disagree on the signal name.
        /// Example: 100/"VBat" twice passes, while 100/"VBat" and 100/"IBat" adds 100. Steps that
        /// repeat a number with the same signal name are not reported here.
        /// </summary>
        private List<int> ValidateForNameDuplicates(List<IGrouping<int, ImportedLimitTestStep>> duplicatedErrorSteps)
        {
            var inconsistentErrorNums = new List<int>();
            foreach (var stepGroup in duplicatedErrorSteps)
            {
                // Each group comes from GroupBy over duplicates, so it has at least two elements
                // and ElementAt(0) exists.
                var signalName = stepGroup.ElementAt(0).SignalName;
                var signalInconsistency = stepGroup.Any(y => y.SignalName != signalName);
                if (signalInconsistency)
                {
                    inconsistentErrorNums.Add(stepGroup.Key);
                }
            }
            return inconsistentErrorNums;
        }

        /// <summary>
        /// Example: a step with SignalName "" and Description "Battery voltage" gets "Battery
        /// voltage" as its signal name. SignalName must not be null, since Equals is called on it.
        /// </summary>
        private string GetSignalName(ImportedLimitTestStep step)
        {
            // some errors have no name. In this case we have to use the description instead.
            return step.SignalName.Equals(string.Empty) ? step.Description : step.SignalName;
        }

        /// <summary>
        /// Example: a step with LimitName "" and LimitId 120 gets the name "120".
        /// </summary>
        private string GetLimitName(ImportedLimitTestStep step)
        {
            // some errors have no name. In this case we have to use the error number instead.
            return step.LimitName.Equals(string.Empty) ? step.LimitId.ToString() : step.LimitName;
        }

        /// <summary>
        /// Marks for deletion every external signal that no external limit in Limits.Local still
        /// uses, stores them in importInfo.RemovedSignals, and returns whether there were any.
        /// </summary>
        private bool RemoveExternalSignalsWithoutLimits(ExternalLimitImportInfo importInfo)
        {
            var extSigIds = Limits.Local.Where(x => x.External == true).Select(x => x.SignalId).ToList();
            // ToList takes a snapshot first, because the loop below removes items from
            // Signals.Local.
            importInfo.RemovedSignals = Signals.Local.ToList().Where(x => x.External == true).Where(x => !extSigIds.Contains(x.SignalId)).ToList();
            foreach (var signal in importInfo.RemovedSignals)
            {
                // Removing an entity from DbSet.Local marks it as Deleted; the next SaveChanges
                // deletes it.
                Signals.Local.Remove(signal);
            }
            return importInfo.RemovedSignals.Count > 0;
        }

        /// <summary>
        /// Marks for deletion every external limit whose error number was neither added nor updated
        /// in this import. Example: external limits 100, 110 and 120 exist and the import has steps
        /// 100 and 110, so limit 120 is removed for every DUT type. A step that was ignored does
        /// not count as present, so its existing external limit is removed as well.
        /// </summary>
        private bool RemoveUnusedExternalLimits(ExternalLimitImportInfo importInfo)
        {
            var addedErrorNumbers = importInfo.AddedLimits.Select(x => x.ErrorNumber).ToList();
            var existingErrorNumbers = importInfo.ExistingLimits.Select(x => x.ErrorNumber).ToList();
            importInfo.RemovedLimits = Limits.Local.ToList().Where(x => x.External == true).Where(x => !addedErrorNumbers.Contains(x.ErrorNumber)).Where(x => !existingErrorNumbers.Contains(x.ErrorNumber)).ToList();

            foreach (var limit in importInfo.RemovedLimits)
            {
                Limits.Local.Remove(limit);
            }
            return importInfo.RemovedLimits.Count > 0;
        }

        /// <summary>
        /// Builds an EF entity connection string from the static settings. If any of the four is
        /// null, the result is an empty string.
        /// </summary>
        private static string GetConnectionString()
        {
            if (ServerName == null || DbName == null || UserName == null || Password == null)
                return "";

            // The provider part is built with SqlConnectionStringBuilder, and its keyword text is
            // passed on to the MySQL provider named below.
            SqlConnectionStringBuilder sqlBuilder = new SqlConnectionStringBuilder();

            // Set the properties for the data source.
            sqlBuilder.DataSource = ServerName;
            sqlBuilder.InitialCatalog = DbName;
            sqlBuilder.UserID = UserName;
            sqlBuilder.Password = Password;
            // With PersistSecurityInfo set, the password remains part of the connection's
            // ConnectionString after the connection is opened.
            sqlBuilder.PersistSecurityInfo = true;

            // Build the SqlConnection connection string.
            var providerString = sqlBuilder.ToString();

            // Return the connection string.
            return new EntityConnectionStringBuilder
            {
                Metadata = "res://*/EF.LttConfigModel.csdl|res://*/EF.LttConfigModel.ssdl|res://*/EF.LttConfigModel.msl",
                Provider = "MySql.Data.MySqlClient",
                ProviderConnectionString = providerString
            }.ToString();
        }



        /// <summary>
        /// With logging on, EF writes the generated SQL and timing to the console through
        /// Console.Write.
        /// </summary>
        public void EnableLog(bool enabled)
        {
            if (enabled)
            {
                Database.Log = Console.Write;
            }
            else
            {
                Database.Log = null;
            }
        }

        /// <summary>
        /// The pair of Configuration flags that OpenDbConnection saves and CloseDbConnection
        /// restores.
        /// </summary>
        private class EF_Config_Settings
        {
            public bool AutoDetectChangesEnabled = true;
            public bool ProxyCreationEnabled = true;
        }

        private DUT emptyDUT;

        /// <summary>
        /// Created lazily and cached per context, with every id set to -1 and every name set to
        /// NoValueString as it is at first access. The object is not added to any DbSet.
        /// </summary>
        public DUT EmptyDUT
        {
            get
            {
                if (emptyDUT == null)
                {
                    emptyDUT = new DUT
                    {
                        DutId = -1,
                        Name = NoValueString,
                        DutTypeId = -1,
                        TestGroupId = -1,
                        DutType = new DutType { Name = NoValueString, DutTypeId = -1 },
                        TestGroup = new TestGroup { Name = NoValueString, TestGroupId = -1 }
                    };
                }
                return emptyDUT;
            }
        }

        /// <summary>
        /// The new signal gets a mapping only for the given DUT type; other types are added later
        /// through AddSignal2DutTypeMapping.
        /// </summary>
        private Signal CreateNewSignal(string signalName, DutType dutType, SignalType signalType)
        {
            Signal signalEntity = new Signal();
            signalEntity.Name = signalName;
            signalEntity.External = signalType == SignalType.External;
            AddSignal2DutTypeMapping(signalEntity, dutType);
            return signalEntity;
        }
        /// <summary>
        /// Adds at most one mapping per DUT type, so calling it again for the same type changes
        /// nothing. Signal2DutType must be a non-null collection.
        /// </summary>
        private void AddSignal2DutTypeMapping(Signal signal, DutType dutType)
        {
            // verify available mapping with current dut Type
            if (!signal.Signal2DutType.Any(x => x.DutTypeId == dutType.DutTypeId))
            {
                Signal2DutType map = new Signal2DutType();
                map.Signal = signal;
                map.DutTypeId = dutType.DutTypeId;
                signal.Signal2DutType.Add(map);
            }
        }

        /// <summary>
        /// Returns null when either argument is null or the signal has no mapping for the type; the
        /// caller then stores a null mapping on the limit.
        /// </summary>
        private Signal2DutType GetSignalMappingForDutType(Signal signal, DutType dutType)
        {
            if (signal == null || dutType == null) return null;

            return signal.Signal2DutType.Where(x => x.DutTypeId == dutType.DutTypeId).FirstOrDefault();
        }

        /// <summary>
        /// Queries the database directly, so groups added but not saved are not included.
        /// </summary>
        public int[] GetGroupIds()
        {
            return TestGroups.Select(x => x.TestGroupId).ToArray();
        }

        public string GetGroupName(int groupId)
        {
            var grp = TestGroups.Find(groupId);
            if (grp != null)
            {
                return grp.Name;
            }
            else
            {
                return "unknown group";
            }
        }

        /// <summary>
        /// Returns the indexes of stations that hold a DUT of the group, sorted ascending. Null
        /// means the group was not found; a group without stationed DUTs gives an empty array.
        /// </summary>
        public int[] GetStationIndizesForGroup(int groupId)
        {
            var grp = TestGroups.Find(groupId);
            if (grp != null && grp.DUTs != null)
            {
                return grp.DUTs.Where(x => x.TestStation != null).Select(x => x.TestStation.TestStationIndex).OrderBy(x => x).ToArray();                
            }
            else
            {
                return null;
            }
        }

        public int[] GetStationDisplayIndizesForGroup(int groupId)
        {
            var grp = TestGroups.Find(groupId);
            if (grp != null && grp.DUTs != null)
            {
                return grp.DUTs.Where(x => x.TestStation != null).Select(x => x.TestStation.DisplayIndex).OrderBy(x => x).ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the power supply ids of the group, sorted ascending, or null if the group does
        /// not exist.
        /// </summary>
        public int[] GetPowerSupplyIndizesForGroup(int groupId)
        {
            var grp = TestGroups.Find(groupId);
            if (grp != null)
            {
                return grp.PowerSupplies.Select(x => x.PowerSupplyId).OrderBy(x => x).ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the temperature sensor ids of the group, sorted ascending, or null if the group
        /// does not exist.
        /// </summary>
        public int[] GetTempSensIndizesForGroup(int groupId)
        {
            var grp = TestGroups.Find(groupId);
            if (grp != null && grp.DUTs != null)
            {
                return grp.TempSensors.Select(x => x.TempSensorId).OrderBy(x => x).ToArray();                                
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the operation mode of the DUT at a station by comparing the masked TCC value with
        /// the group's mappings; returns "" when no DUT, group, mapping or mode is found.
        /// </summary>
        public String GetOperationMode(int testStationIndex, ulong tccValue)
        {
            // Including the mappings loads them together with the DUT and its test group.
            var dut = DUTs.Include("TestGroup.OperationModeMappings").Where(x => x.TestStationIndex == testStationIndex).FirstOrDefault();
            if (dut != null && dut.TestGroup != null)
            {
                UInt64 bitMask = (UInt64)dut.TestGroup.TccMask;
                // Only the bits set in TccMask count. Example: mask 0x0F and tccValue 0x1234 give
                // 0x4; a mapping with TccValue 0xA4 matches because 0xA4 & 0x0F is also 0x4, and
                // the first matching mapping wins.
                UInt64 maskedTCC = tccValue & bitMask;
                var modeMapping = dut.TestGroup.OperationModeMappings.Where(x => (x.TccValue & (long)bitMask) == (long)maskedTCC).FirstOrDefault();
                if (modeMapping != null && modeMapping.OperationMode != null)
                {
                    return modeMapping.OperationMode.Name;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the named mode's parameters that are shared (no test group) or belong to the
        /// given group, converted to Parameter objects; returns null if the mode does not exist.
        /// Any failure, such as a type string that is not a ParameterType name, is rethrown wrapped
        /// with the mode and group names.
        /// </summary>
        public Parameter[] GetOperationModeParameters(TestGroup group, string opmodeName)
        {
            Parameter[] paramList = null;
            try
            {
                var opmode = OperationModes.Where(x => x.Name.Equals(opmodeName)).FirstOrDefault();
                if (opmode != null)
                {
                    // ToList runs the query before the Select, so Enum.Parse runs in memory rather
                    // than in LINQ to Entities.
                    paramList =                    
                    OperationModeParameters
                        .Where(x => x.TestGroupId == null || x.TestGroupId == group.TestGroupId)
                        .Where(x => x.OperationModeId == opmode.OperationModeId)
                        .ToList()
                        .Select(x => new Parameter() { 
                            Name = x.Name, Value = x.Value, Description = x.Description, Type = (ParameterType)Enum.Parse(typeof(ParameterType), x.Type) 
                        })
                        .ToArray();
                }
            }
            catch (Exception e)
            {
                throw new Exception($"Error getting operation mode parameters for {opmodeName} in group {group.Name}", e);  
            }

            return paramList;

        }

        /// <summary>
        /// Returns the existing mode with this name or a new one added to the context; the new mode
        /// is stored only on the next SaveChanges.
        /// </summary>
        public OperationMode InsertOperationMode(string name)
        {
            OperationMode om = null;

            om = OperationModes.Where(x => x.Name.Equals(name)).FirstOrDefault();
            if (om == null)
            {
                om = new OperationMode();
                om.Name = name;
                OperationModes.Add(om);
            }

            return om;
        }

        /// <summary>
        /// Makes the mode's stored parameters match the given list for every test group, without
        /// saving. Missing parameters are added per group; existing ones keep their Value but get
        /// the new Description and Type; names no longer in the list are removed.
        /// </summary>
        public void SyncOpModeParametersWithTestSequence(OperationMode om, IList<Parameter> paramList)
        {
            var grpIds = GetGroupIds();

            // insert or update parameters
            for (int i = 0; i < grpIds.Length; i++)
            {
                int grpID = grpIds[i];
                foreach (var param in paramList)
                {
                    // A shared parameter (TestGroupId null) counts as present for every group.
                    // Example: with groups 1, 2 and 3 and no "Vmax" parameter, three rows are
                    // added, one per group, but a shared "Vmax" row prevents all three.
                    var opModepParam = om.OperationModeParameters.Where(x => x.TestGroupId == null || x.TestGroupId == grpID).Where(x => x.Name.Equals(param.Name)).FirstOrDefault();
                    if (opModepParam == null)
                    {
                        om.OperationModeParameters.Add(new OperationModeParameter() {
                            TestGroupId = grpID,
                            Name = param.Name,
                            Value = param.Value.ToString(),
                            Description = param.Description,
                            Type = param.Type.ToString()
                        });
                    }
                    else
                    {
                        opModepParam.Description = param.Description;
                        opModepParam.Type = param.Type.ToString();
                    }
                }
            }

            // remove parameters that are not used any more
            foreach (OperationModeParameter opar in om.OperationModeParameters.ToList())
            {
                // The loop runs over a ToList snapshot, because removing an entity from the DbSet
                // can also drop it from om.OperationModeParameters during iteration.
                if (!paramList.Any(x => x.Name.Equals(opar.Name)))
                {
                    OperationModeParameters.Remove(opar);
                }
            }

        }

        /// <summary>
        /// The DUT is only added to the context; it gets its database id on the next SaveChanges.
        /// </summary>
        public DUT CreateNewDut(string name, DutType type, TestGroup grp)
        {
            var dut = new DUT
            {
                Name = name,
                DutTypeId = type.DutTypeId,
                TestGroupId = grp.TestGroupId
            };
            DUTs.Add(dut);

            return dut;
        }

        /// <summary>
        /// Returns the first DUT of each valid station in station order; dutTypeId 0 returns all of
        /// them, any other value only DUTs of that type.
        /// </summary>
        public IList<DUT> GetAssignedDuts(int dutTypeId = 0)
        {
            if (dutTypeId == 0)
            {
                return GetValidTestStations().
                    Select(x => x.DUTs.FirstOrDefault()).
                    ToList();
            }
            else
            {
                return GetValidTestStations().
                    Select(x => x.DUTs.FirstOrDefault()).
                    Where(x => x.DutTypeId == dutTypeId).
                    ToList();
            }
        }

        /// <summary>
        /// Loads all DUTs into Local first, so the result also holds DUTs added but not yet saved,
        /// sorted by name.
        /// </summary>
        public IList<DUT> GetAllDuts()
        {
            this.DUTs.Load();
            return DUTs.Local.OrderBy(x => x.Name).ToList();
        }


        public IList<DutType> GetAllDutTypes()
        {
            DutTypes.Load();
            return DutTypes.Local.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Distinct works on entity references, so each DUT type appears once among the assigned
        /// DUTs.
        /// </summary>
        public IList<DutType> GetUsedDutTypes()
        {
            return GetAssignedDuts().
                Select(x => x.DutType).
                Distinct().
                ToList();
        }

        /// <summary>
        /// The station is looked up by key; null is returned when the station or its DUT collection
        /// is missing, or the first DUT otherwise (null if there is none).
        /// </summary>
        public DUT GetDut(int testStationIndex)
        {

            var ts = TestStations.Find(testStationIndex);
            if (ts != null && ts.DUTs != null)
            {
                return ts.DUTs.FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// The database is searched first and Local second, so a DUT added in this context but not
        /// yet saved is also found. Either SingleOrDefault throws when two DUTs share the name.
        /// </summary>
        public DUT GetDutByName(string dutName)
        {
            var dut = DUTs.Where(x => x.Name.Equals(dutName)).SingleOrDefault();

            if (dut == null)
                dut = DUTs.Local.Where(x => x.Name.Equals(dutName)).SingleOrDefault();

            return dut;
        }


        /// <summary>
        /// Removes the DUT currently at the station from it, then sets the new DUT's station key.
        /// Nothing is saved. The empty placeholder DUT is never assigned, and an unknown station
        /// index only clears the old assignment.
        /// </summary>
        public void AssignDut(DUT dut, int testStationIndex)
        {
            var oldDut = GetDut(testStationIndex);
            if (oldDut != null)
            {
                oldDut.TestStation = null;
            }

            if (!dut.IsEmptyDut)
            {
                TestStation ts = TestStations.Find(testStationIndex);
                if (ts != null)
                {
                    dut.TestStationIndex = ts.TestStationIndex;
                }
            }
        }

        /// <summary>
        /// A value of 0 or less returns the active orders of all DUT types.
        /// </summary>
        public List<TestOrder> GetActiveTestOrders(int dutTypeID = 0)
        {
            if (dutTypeID > 0)
            {
                return TestOrders.Where(x => x.DUT.DutTypeId == dutTypeID).Where(x => x.Active == true).ToList();
            }
            else
            {
                return TestOrders.Where(x => x.Active == true).ToList();
            }
        }
        /// <summary>
        /// Returns the single active order of the DUT at the station. If there is none and
        /// createNew is true, a placeholder order filled with NoValueString is returned, but it is
        /// not added to the context. With no DUT at the station the placeholder's DUT is null.
        /// </summary>
        public TestOrder GetActiveTestOrder(int testStationIndex, bool createNew = true)
        {
            TestOrder testOrder = null;
            var dut = GetDut(testStationIndex);
            if (dut != null)
            {
                // SingleOrDefault throws when the DUT has more than one active order, the case
                // Validate reports as an error.
                testOrder = TestOrders.Where(x => x.DutId == dut.DutId).SingleOrDefault(x => x.Active == true);
            }
            if (testOrder == null & createNew)
            {
                testOrder = new TestOrder
                {
                    DUT = dut,
                    TestOrderName = NoValueString,
                    QualificationName = NoValueString,
                    CableId = NoValueString,
                    TempChamberId = NoValueString,
                    VibrationAxis = NoValueString
                };
            }

            return testOrder;
        }



        /// <summary>
        /// Cable, temperature chamber and vibration axis are changed in place. For the other
        /// properties the current order is made inactive and replaced by an order with the new
        /// value: an equal stored order is reused if one exists, otherwise the copy is used. The
        /// returned order is active and in config mode.
        /// </summary>
        public TestOrder ChangeTestOrderProperty(TestOrder testOrder, Object value, TestOrderProperty type)
        {
            switch (type)
            {
                case TestOrderProperty.CableId:
                case TestOrderProperty.TempChamberId:
                case TestOrderProperty.VibrationAxis:
                    {
                        SetTestOrderProperty(testOrder, value, type);
                        return testOrder;
                    }                
                default:
                    {
                        /*we have to do a bit more work here, since the hash code changes for these properties*/
                        testOrder.Active = false;
                        // The copy is made before leaving config mode on the old order, and the
                        // second argument is passed as false.
                        var copyOrder = new TestOrder(testOrder, false);
                        testOrder.LeaveConfigMode();

                        /*The property change has to be done on the copy. Otherwise testOrder.GetHashCode will return another value*/
                        SetTestOrderProperty(copyOrder, value, type);

                        /*looking for an existing database entry*/
                        var existingOrder = TestOrders.ToList().Where(x => x.Equals(copyOrder)).FirstOrDefault();
                        // The search loads all orders and compares them with TestOrder.Equals in
                        // memory, since a custom Equals cannot be translated into SQL.
                        if (existingOrder != null)
                        {
                            existingOrder.CheckValidAndSetActive();
                            existingOrder.EnterConfigMode();
                            return existingOrder;
                        }

                        /*use the copy as the new entry*/
                        copyOrder.CheckValidAndSetActive();
                        // The copy is not added to TestOrders here; how it reaches the database
                        // depends on the caller.
                        copyOrder.EnterConfigMode();
                        return copyOrder;
                    }
            }
        }

        /// <summary>
        /// Duplicates are removed in the database; the natural-order sort runs in memory after
        /// AsEnumerable because the comparer cannot be translated into SQL.
        /// </summary>
        public IList<DUT> GetAllDutsForOrder(string orderId)
        {
            return TestOrders.Where(x => x.TestOrderName == orderId).Select(x => x.DUT).Distinct().AsEnumerable().OrderBy(x => x.Name, new NaturalSortComparer(true)).ToList();
        }


        /// <summary>
        /// The methods without "Local" in the name query the database; the "Local" versions load
        /// all orders first and read Local, so values from unsaved orders are included. Entries
        /// equal to the empty string are left out.
        /// </summary>
        public IList<string> GetAllProjectIDs()
        {
            return TestOrders.Where(x => !x.QualificationName.Equals(String.Empty)).Select(x => x.QualificationName).Distinct().OrderBy(x => x).ToList();
        }
        public IList<string> GetAllLocalProjectIDs()
        {
            this.TestOrders.Load();
            return TestOrders.Local.Where(x => !x.QualificationName.Equals(String.Empty)).Select(x => x.QualificationName).Distinct().OrderBy(x => x).ToList();
        }
        public IList<string> GetAllOrderIDs()
        {
            return TestOrders.Select(x => x.TestOrderName).Distinct().OrderBy(x => x).ToList();
        }
        public IList<string> GetAllLocalOrderIDs()
        {
            this.TestOrders.Load();
            return TestOrders.Local.Select(x => x.TestOrderName).Distinct().OrderBy(x => x).ToList();
        }
        public IList<string> GetAllLocalCabelIDs()
        {
            this.TestOrders.Load();
            return TestOrders.Local.Where(x => !x.CableId.Equals(String.Empty)).Select(x => x.CableId).Distinct().OrderBy(x => x).ToList();
        }
        public IList<string> GetAllCabelIDs()
        {
            return TestOrders.Where(x => !x.CableId.Equals(String.Empty)).Select(x => x.CableId).Distinct().OrderBy(x => x).ToList();
        }
        public IList<string> GetAllTempChamberIDs()
        {
            return TestOrders.Where(x => !x.TempChamberId.Equals(String.Empty)).Select(x => x.TempChamberId).Distinct().OrderBy(x => x).ToList();
        }
        public IList<string> GetAllLocalTempChamberIDs()
        {
            this.TestOrders.Load();
            return TestOrders.Local.Where(x => !x.TempChamberId.Equals(String.Empty)).Select(x => x.TempChamberId).Distinct().OrderBy(x => x).ToList();
        }

        public IList<TestGroup> GetAllTestGroups()
        {
            return TestGroups.OrderBy(x => x.Name).ToList();
        }


        /// <summary>
        /// Uses GetActiveTestOrder with createNew set to true. If no active order exists, the first
        /// count goes to a new placeholder order, which is not stored, and it returns 1.
        /// </summary>
        public UInt32 IncrementCycleCounter(int testStationIndex)
        {
            // Each call adds one cycle to the station's active order and saves immediately. The
            // result is 0 only when GetActiveTestOrder returns null.
            var testOrder = GetActiveTestOrder(testStationIndex, true);
            if (testOrder != null)
            {
                testOrder.Cycles += 1;
                SaveChanges();
                return Convert.ToUInt32(testOrder.Cycles);
            }
            return 0;
        }

        public IList<TestOrder> GetAllTestOrdersWithProjectId(string projectId)
        {
            return TestOrders.Where(x => x.QualificationName.Equals(projectId)).ToList();
        }

        public IList<TestOrder> GetAllTestOrdersWithNoProjectId(string projectId)
        {
            return TestOrders.Where(x => !x.QualificationName.Equals(projectId)).ToList();
        }

        public IList<TestOrder> GetAllTestOrdersWithTestOrderId(string testOrderId)
        {
            return TestOrders.Where(x => x.TestOrderName.Equals(testOrderId)).ToList();
        }

        public IList<TestOrder> GetAllTestOrdersWithNoTestOrderId(string testOrderId)
        {
            return TestOrders.Where(x => !x.TestOrderName.Equals(testOrderId)).ToList();
        }

        /// <summary>
        /// The string cases use "as", so a value of another type sets the property to null. A value
        /// that is not a DUT leaves the DUT case unchanged; otherwise both the foreign key and the
        /// navigation property are set.
        /// </summary>
        private void SetTestOrderProperty(TestOrder order, object value, TestOrderProperty type)
        {
            switch (type)
            {
                case TestOrderProperty.DUT:
                    {
                        var dut = value as DUT;
                        if (dut != null)
                        {
                            order.DutId = dut.DutId;
                            order.DUT = dut;
                        }
                        break;
                    }
                case TestOrderProperty.QualificationName:
                    {
                        order.QualificationName = value as String;
                        break;
                    }
                case TestOrderProperty.TestOrderId:
                    {
                        order.TestOrderName = value as String;
                        break;
                    }
                case TestOrderProperty.CableId:
                    {
                        order.CableId = value as String;
                        break;
                    }
                case TestOrderProperty.TempChamberId:
                    {
                        order.TempChamberId = value as String;
                        break;
                    }
                case TestOrderProperty.VibrationAxis:
                    {
                        order.VibrationAxis = value as String;
                        break;
                    }
            }
        }

        /// <summary>
        /// For each pair of default signal and default limit at the same index, makes sure the
        /// signal exists with a mapping to every DUT type and that each DUT type has a limit with
        /// the default's error number. defaultLimits must have at least as many items as
        /// defaultSignals.
        /// </summary>
        public void CreateDefaultErrors(IList<Signal> defaultSignals, IList<Limit> defaultLimits)
        {
            Database.Connection.Open();
            // The two current settings are saved here and written back at the end; each value
            // returns to the setting it was read from. Both are turned off while the defaults are
            // created.
            bool autoDetectChangesEnabled = Configuration.ProxyCreationEnabled;
            bool proxyCreationEnabled = Configuration.AutoDetectChangesEnabled;
            Configuration.ProxyCreationEnabled = false;
            Configuration.AutoDetectChangesEnabled = false;

            // DUT type ids are read once from the database; types added later get no default
            // limits from this call.
            var dutTypeIDs = DutTypes.Select(x => x.DutTypeId).ToList();

            for (int i = 0; i < defaultSignals.Count; i++)
            {
                var defaultSignal = defaultSignals[i];
                var defaultLimit = defaultLimits[i];

                // Local is searched first, so a signal added earlier in this call or in this
                // context is found before the database is asked.
                var signal = Signals.Local.Where(x => x.Name.Equals(defaultSignal.Name)).FirstOrDefault();
                if (signal == null)
                {
                    signal = Signals.Include("Signal2DutType").Where(x => x.Name.Equals(defaultSignal.Name)).FirstOrDefault();                    
                }

                if (signal == null)
                {
                    signal = defaultSignal;
                    Signals.Add(signal);

                    foreach (var dtID in dutTypeIDs)
                    {
                        var dutTypeMap = new Signal2DutType();
                        dutTypeMap.Signal = signal;
                        dutTypeMap.DutTypeId = dtID;
                        Signal2DutType.Add(dutTypeMap);
                    }
                    // A new signal is saved at once so that it has its SignalId before the limits
                    // below copy it.
                    SaveChanges();
                }

                foreach (var dtID in dutTypeIDs)
                {
                    // Example: with DUT types 1 and 2 and default error number 5, a limit is
                    // created only for the types where no limit numbered 5 exists, either in Local
                    // or in the database.
                    var limit = Limits.Local.Where(x => x.DutTypeId == dtID).Where(x => x.ErrorNumber == defaultLimit.ErrorNumber).FirstOrDefault();

                    if (limit == null)
                    {                        
                        limit = Limits.Include("GlobalError").Where(x => x.DutTypeId == dtID).Where(x => x.ErrorNumber == defaultLimit.ErrorNumber).FirstOrDefault();                        
                    }

                    if (limit == null)
                    {
                        limit = new Limit(defaultLimit);
                        limit.DutTypeId = dtID;
                        limit.SignalId = signal.SignalId;
                        limit.Unit = "";
                        limit.Type = "NUMERIC";
                        // Default limits get a global error with maximum count 1, and a DutError
                        // for each active order of that DUT type.
                        AddLimit(limit, true, 1);
                    }
                }
            }
            // Saved once after all pairs, so limits and global errors are stored together.
            SaveChanges();
            Configuration.ProxyCreationEnabled = autoDetectChangesEnabled;
            Configuration.AutoDetectChangesEnabled = proxyCreationEnabled;
            Database.Connection.Close();
        }

        /// <summary>
        /// If the station has no active order, a placeholder order is used, whose OrderId is
        /// unlikely to match any DutError, so the result is then null.
        /// </summary>
        public DutError GetDutError(int testStationIndex, int errorNumber)
        {
            DutError err = null;
            var order = GetActiveTestOrder(testStationIndex, true);
            if (order != null)
            {
                err = DutErrors.Where(x => x.OrderId == order.OrderId).Where(x => x.DutId == order.DutId).Where(x => x.ErrorNumber == errorNumber).FirstOrDefault();
            }
            return err;
        }

        /// <summary>
        /// Takes the first limit with this error number of any DUT type; both names stay "unknown"
        /// if there is none. The limit must have a mapping with a signal once it is found.
        /// </summary>
        public void GetSignalAndLimitName(int errorNumber, out string signalName, out string limitName)
        {
            signalName = "unknown";
            limitName = "unknown";

            var limit = Limits.Include("Signal2DutType.Signal").Where(x => x.ErrorNumber == errorNumber).FirstOrDefault();
            if (limit != null)
            {
                signalName = limit.Signal2DutType.Signal.Name;
                limitName = limit.Name;
            }
        }


        /// <summary>
        /// Adds the limit together with a new enabled GlobalError and, if requested, a DutError for
        /// each active order of the limit's DUT type. Nothing is saved here.
        /// </summary>
        public void AddLimit(Limit limit, bool createDutErrors = true, int maxErrCount = 0)
        {
            Limits.Add(limit);

            var globalError = new GlobalError();
            globalError.Limit = limit;
            globalError.ErrorEnabled = true;
            // maxErrCount must fit in -128..127; the cast wraps larger values, for example 200
            // becomes -56.
            globalError.ErrorMaxCount = (sbyte)maxErrCount;

            GlobalErrors.Add(globalError);

            if (createDutErrors)
            {
                var cycles = false;

                foreach (var order in GetActiveTestOrders(limit.DutTypeId))
                {
                    CreateDutError(globalError, order, out cycles);
                }
            }
        }

        /// <summary>
        /// Filled with a message per deleted DutError during each UpdateDutErrors call; every call
        /// starts with a new list.
        /// </summary>
        public List<string> UpdateDutErrorsStatus { get; set; }
        /// <summary>
        /// Makes sure the order has a DutError for every global error of its DUT's type, optionally
        /// deleting DutErrors that belong to limits of another type. Returns true if at least one
        /// DutError was created, false when the order has no DUT. Nothing is saved here.
        /// </summary>
        public bool UpdateDutErrors(TestOrder order, bool deleteUnusedDutErrors = false)
        {
            if (order.DUT == null)
            {
                return false;
            }
            UpdateDutErrorsStatus = new List<string>();

            var orderHasCycles = false;
            // Turns off automatic change detection for this method; CloseDbConnection, called from
            // the same method, restores the earlier setting.
            OpenDbConnection(autoDetectChanges: false);

            // remove unused dut errors(e.g. if DUT has been changed). Note that we cannot remove the gloabl errors, since other order may still use it
            if (deleteUnusedDutErrors == true)
            {
                // DutErrors of this order and DUT whose limit belongs to a different DUT type than
                // the DUT now has, for example after the order's DUT was changed to one of another
                // type.
                var unusedDutErrors = DutErrors.Include("GlobalError.Limit").Where(x => x.OrderId == order.OrderId).Where(x => x.DutId == order.DutId).Where(x => x.GlobalError.Limit.DutTypeId != order.DUT.DutTypeId).ToList();
                foreach (DutError err in unusedDutErrors)
                {                    
                    if (err.GlobalError.Limit == null)
                    {
                        UpdateDutErrorsStatus.Add($"Deleted unused DutError {err.ErrorNumber} for DUT {err.DutId} and order {err.OrderId}: Limit ID {err.GlobalError.LimitId} does no longer exist");
                    }
                    else
                    {
                        UpdateDutErrorsStatus.Add($"Deleted unused DutError {err.ErrorNumber} for DUT {err.DutId} and order {err.OrderId}: DUT has type {order.DUT.DutTypeId} but this DutError is for type {err.GlobalError.Limit.DutTypeId}");
                    }

                    DutErrors.Remove(err);
                }
            }

            // create a dut error for each global error (if not yet existing)
            var globalErrors = GlobalErrors.Include("Limit").Where(x => x.Limit.DutTypeId == order.DUT.DutTypeId).ToList();
            // Set by each CreateDutError call; the |= keeps the result true once any call created
            // an error.
            bool newError = false;
            foreach (var globalError in globalErrors)
            {
                CreateDutError(globalError, order, out newError);
                orderHasCycles |= newError;
            }
            CloseDbConnection();

            return orderHasCycles;
        }

        /// <summary>
        /// Creates a DutError for the given global error and order unless one already exists for
        /// the same limit and order. The new error starts with zero counts and takes its number,
        /// enabled flag and maximum count from the global error and its limit.
        /// </summary>
        public void CreateDutError(GlobalError globalError, TestOrder order, out bool newError)
        {
            newError = false;

            DutError err = null;
            // This query goes to the database, so a DutError added but not yet saved is not found
            // and can be added a second time.
            err = DutErrors.Where(x => x.LimitId == globalError.LimitId).Where(x => x.OrderId == order.OrderId).FirstOrDefault();

            if (err == null)
            {
                newError = true;
                err = new DutError();
                err.GlobalError = globalError;
                err.TestOrder = order;
                err.ErrorTotalCount = 0;
                err.ErrorTempCount = 0;
                err.ErrorNumber = globalError.Limit.ErrorNumber;
                err.ErrorEnabled = globalError.ErrorEnabled;
                err.ErrorMaxCount = globalError.ErrorMaxCount;

                DutErrors.Add(err);
            }
        }


        /// <summary>
        /// A station is valid when it holds at least one DUT and its first DUT has exactly one
        /// active order. The second filter runs in memory after ToList, on the included DUTs and
        /// orders; the result is sorted by station index.
        /// </summary>
        public IList<TestStation> GetValidTestStations()
        {
            var validStations = TestStations.Include("DUTs").Include("DUTs.DutType").Include("DUTs.TestGroup").Include("DUTs.TestOrders").Where(x => x.DUTs.Count() > 0).ToList().Where(x => x.DUTs.FirstOrDefault().TestOrders.Where(y => y.Active).Count() == 1).OrderBy(x => x.TestStationIndex).ToList();
            return validStations;
        }

        /// <summary>
        /// With zero set, every index is lowered by one, for example station indexes 1, 2 and 5
        /// become 0, 1 and 4.
        /// </summary>
        public Int32[] GetValidTestStationIndizes(bool zero = true)
        {
            var validStations = GetValidTestStations().Select(x => x.TestStationIndex - (zero ? 1 : 0)).ToArray();
            return validStations;
        }

        public Int32[] GetValidTestStationDisplayIndizes(bool zero = true)
        {
            var validStations = GetValidTestStations().Select(x => x.DisplayIndex - (zero ? 1 : 0)).ToArray();
            return validStations;
        }

        /// <summary>
        /// Opens the connection and, when a caller name is present, saves the current
        /// change-detection and proxy settings under that name before applying the requested ones.
        /// CallerMemberName fills the name automatically, so the CloseDbConnection call in the same
        /// method finds the saved entry.
        /// </summary>
        public void OpenDbConnection(bool autoDetectChanges = true, bool proxyCreationEnabled = true, [CallerMemberName] string callerName = null)
        {
            Database.Connection.Open();

            if (!string.IsNullOrEmpty(callerName))
            {
                EF_Config_Settings prevSetting = new EF_Config_Settings();
                prevSetting.AutoDetectChangesEnabled = Configuration.AutoDetectChangesEnabled;
                prevSetting.ProxyCreationEnabled = Configuration.ProxyCreationEnabled;

                // A second open from the same method replaces the entry, so only the settings from
                // before the latest open are restored.
                settingsHistory[callerName] = prevSetting;
                Configuration.AutoDetectChangesEnabled = autoDetectChanges;
                Configuration.ProxyCreationEnabled = proxyCreationEnabled;
            }
        }

        /// <summary>
        /// Closes the connection and restores the settings that OpenDbConnection saved for the same
        /// caller name, then drops the entry; without an entry the settings stay as they are.
        /// </summary>
        public void CloseDbConnection([CallerMemberName] string callerName = null)
        {
            Database.Connection.Close();

            if (!string.IsNullOrEmpty(callerName))
            {
                if (settingsHistory.ContainsKey(callerName))
                {
                    Configuration.AutoDetectChangesEnabled = settingsHistory[callerName].AutoDetectChangesEnabled;
                    Configuration.ProxyCreationEnabled = settingsHistory[callerName].ProxyCreationEnabled;

                    settingsHistory.Remove(callerName);
                }
            }
        }

        /// <summary>
        /// Checks the configuration in two stages. If stations, DUT types or groups are missing, or
        /// no station is valid, it returns false with info messages and changes nothing. Otherwise
        /// it repairs and reports DUT assignments, multiple active orders, duplicate error numbers
        /// and orphaned records, then saves. Only info and error messages make the result false;
        /// messages in errorMessagesToLog do not.
        /// </summary>
        public bool Validate(out IList<string> infoMessages, out IList<string> errorMessages, out IList<string> errorMessagesToLog)
        {
            infoMessages = new List<String>();
            errorMessages = new List<String>();
            errorMessagesToLog = new List<String>();

            if (TestStations.Count() == 0)
            {
                infoMessages.Add(Localization[ResourceId.TXT_VALIDATION_NUM_STA]);
            }
            if (DutTypes.Count() == 0)
            {
                infoMessages.Add(Localization[ResourceId.TXT_VALIDATION_NUM_DT]);
            }
            if (TestGroups.Count() == 0)
            {
                infoMessages.Add(Localization[ResourceId.TXT_VALIDATION_NUM_GRP]);
            }


            // The missing-order check runs only when stations, DUT types and groups all exist, so
            // only the most basic problem is reported first.
            if (infoMessages.Count() == 0 && GetValidTestStations().Count() == 0)
            {
                infoMessages.Add(Localization[ResourceId.TXT_VALIDATION_NO_ORDER]);
            }

            if (infoMessages.Count() > 0)
            {
                return false;
            }


            /* verify that each station has at most one DUT and each DUT is assigned to at most one station */
            var invalidStations = TestStations.Where(x => x.DUTs.Count() > 1).Select(x => x.TestStationIndex).ToList();

            // For each station with several DUTs, all but the last are taken off the station and
            // each removal is logged.
            if (invalidStations.Count() > 0)
            {
                var invalidIndizes = String.Join(",", invalidStations);
                errorMessagesToLog.Add(String.Format(Localization[ResourceId.TXT_VALIDATION_DUT_ASSIGN], invalidIndizes));

                foreach (var invalidTsIndex in invalidStations)
                {
                    // Example: a station with DUTs A, B and C keeps C, and A and B get a null
                    // station.
                    var dutsToRemove = TestStations.Where(x => x.TestStationIndex.Equals(invalidTsIndex)).SelectMany(x => x.DUTs).ToList();
                    dutsToRemove.RemoveAt(dutsToRemove.Count - 1);   // remove last dut (arbitrary decision)
                    foreach (var dut in dutsToRemove)
                    {
                        errorMessagesToLog.Add($"Removed DUT {dut.Name} from station {invalidTsIndex}");
                        dut.TestStation = null;
                    }
                }
            }

            /* verify that each dut has at most one active order*/
            var duts = DUTs.Where(x => x.TestOrders.Where(y => y.Active == true).Count() > 1).Select(x => x.Name).ToList();

            // Lists the names of DUTs with more than one active order. They are reported, not
            // repaired.
            if (duts.Count() > 0)
            {
                var multipleOrders = String.Join(",", duts);
                errorMessages.Add(String.Format(Localization[ResourceId.TXT_VALIDATION_MULTIPL_ORDERS], multipleOrders));
            }

            /* verify that the error numbers of the limits are unique for each dut type */
            String duplicateErrorNumberString = "";
            // Duplicates are checked separately for each DUT type, because the same error number
            // may appear once per type.
            foreach (var duttype in DutTypes.ToList())
            {
                /*get a list of dut types with the same error number*/
                var duplicates = Limits.Where(x => x.DutTypeId == duttype.DutTypeId).GroupBy(x => x.ErrorNumber).Where(grp => grp.Count() > 1).ToList();
                if (duplicates.Count > 0)
                {
                    // Example: type 1 has duplicate numbers 100 and 101 and type 2 has 100, giving
                    // "100,101,100".
                    duplicateErrorNumberString += (duplicateErrorNumberString.Length > 0 ? "," : "") + String.Join(",", duplicates.Select(x => x.Key));
                }
            }
            if (!String.IsNullOrEmpty(duplicateErrorNumberString))
            {
                errorMessages.Add(Localization[ResourceId.TXT_VALIDATION_DUP_LIMITS] + ": " + duplicateErrorNumberString);
            }

            // DutErrors whose LimitId matches no GlobalError are removed and logged.
            var existingLimitIds = GlobalErrors.Select(x => x.LimitId).ToList();
            foreach (var derror in DutErrors.Where(x => !existingLimitIds.Contains(x.LimitId)).ToList())
            {
                errorMessagesToLog.Add(String.Format($"Remove non existing DUT error with limit ID {derror.LimitId} and error number {derror.ErrorNumber}"));
                DutErrors.Remove(derror);
            }

            // DUT type parameters whose DutType is null after loading into memory are removed.
            var unusedDutTypeParameters = DutTypeParameters.ToList().Where(x => x.DutType == null).ToList();
            DutTypeParameters.RemoveRange(unusedDutTypeParameters);

            // Saves every repair above, along with any other pending change in this context.
            SaveChanges();

            return infoMessages.Count() == 0 && errorMessages.Count() == 0;
        }

        /// <summary>
        /// Appends a message for each test group of an assigned DUT that has no operation-mode
        /// mapping, or whose mapping names a mode missing from validOpModes. Returns true when no
        /// message was added; messages already in the list do not count.
        /// </summary>
        public bool ValidateOpModeMapping(IList<String> validOpModes, ref IList<String> messages)
        {
            int messageCount = messages.Count();

            // check that oeperationmode mappings for each test group with an associated order are valid
            var assignedDuts = GetAssignedDuts();
            if (assignedDuts.Count > 0)
            {
                // The variable holds test groups, not operation modes; Distinct removes groups
                // shared by several DUTs.
                var opModes = assignedDuts
                    .Where(x => x.TestGroup != null)
                    .Select(x => x.TestGroup)
                    .Distinct()
                    .ToList();    // this removes duplicates

                foreach (var opMode in opModes)
                {
                    if (opMode.OperationModeMappings.Count() == 0)
                    {
                        messages.Add(String.Format(Localization[ResourceId.TXT_VALIDATION_NO_OPMODE], opMode.Name));
                    }
                    foreach (var modeMap in opMode.OperationModeMappings)
                    {
                        if (modeMap.OperationMode != null && !(validOpModes.Contains(modeMap.OperationMode.Name)))
                        {
                            messages.Add(String.Format(Localization[ResourceId.TXT_VALIDATION_OPMODE_NON_EXIST], modeMap.OperationMode.Name));
                        }
                    }
                }
            }

            return messages.Count() == messageCount;
        }


        /// <summary>
        /// Validation errors are rethrown as a new DbEntityValidationException whose message lists
        /// every validation message, one per line; any other exception propagates unchanged.
        /// </summary>
        public override int SaveChanges()
        {
            try
            {
                return base.SaveChanges();
            }
            catch (DbEntityValidationException dbEx)
            {
                var errorMessages = dbEx.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);

                // Join the list to a single string.
                var fullErrorMessage = String.Join(Environment.NewLine, errorMessages);

                // Combine the original exception message with the new one.
                var exceptionMessage = "Validation failed for one or more entities:" + Environment.NewLine + fullErrorMessage;

                // Throw a new DbEntityValidationException with the improved exception message.
                throw new DbEntityValidationException(exceptionMessage, dbEx.EntityValidationErrors);
            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// Reading Entry attaches an untracked object to the context, in which case the state is
        /// Detached.
        /// </summary>
        public EntityState GetEntityState<T>(T obj) where T : class
        {
            return Entry(obj).State;
        }

        /// <summary>
        /// Enumerating the DbSet runs a database query, so the states belong to the entities
        /// returned by it.
        /// </summary>
        public List<EntityState> CheckEntityStates<T>(DbSet<T> set) where T : class
        {
            List<EntityState> states = new List<EntityState>();
            foreach (var item in set)
            {
                var state = GetEntityState(item);
                states.Add(state);
            }
            return states;
        }

        public List<EntityState>CheckEntityStates<T>(IList<T> set) where T : class
        {
            List<EntityState> states = new List<EntityState>();
            foreach (var item in set)
            {
                var state = GetEntityState(item);
                states.Add(state);
            }
            return states;
        }

        /// <summary>
        /// Stops tracking the entity through the underlying ObjectContext; later changes to it are
        /// not saved.
        /// </summary>
        public void Detach(object entity)
        {
            ((IObjectContextAdapter)this).ObjectContext.Detach(entity);
        }

        public bool IsDisposed { get; set; }
        /// <summary>
        /// IsDisposed is set to the disposing argument, so it is true after Dispose() and stays
        /// false when the finalizer path disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.IsDisposed = disposing;
        }
    }
}
