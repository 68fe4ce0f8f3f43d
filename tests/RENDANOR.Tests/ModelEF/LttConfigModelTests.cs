using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Model.EF;
using Xunit;

namespace RENDANOR.Tests.ModelEF
{
    [Collection("LttConfigDb")]
    public class LttConfigModelTests
    {
        [Fact]
        public void StartUpCreatesTheDatabaseFromTheScriptAndThe001StatementsRunOnIt()
        {
            using (var cfg = new ConfigDb(create: false))
            {
                using (var m = new LttConfigModel())
                    Assert.False(m.Database.Exists());
                cfg.CreateFromScript();
                using (var m = new LttConfigModel())
                {
                    Assert.True(m.Database.Exists());
                    m.Database.ExecuteSqlCommand("ALTER TABLE `OperationModeParameter` CHANGE `Type` `Type` ENUM('STRING','NUMBER','BOOL','ENUM') CHARACTER SET latin1 COLLATE latin1_general_ci NOT NULL DEFAULT 'STRING';");
                    m.Database.ExecuteSqlCommand("ALTER TABLE `GlobalError` CHANGE `ErrorMaxCount` `ErrorMaxCount` INT NOT NULL DEFAULT '0';ALTER TABLE `DutError` CHANGE `ErrorMaxCount` `ErrorMaxCount` INT NOT NULL DEFAULT '0';");
                    Assert.Equal(0, m.TestStations.Count());
                }
            }
        }

        [Fact]
        public void ValidateReportsMissingBasicsThenRepairsStationsAndReportsOrdersAndDuplicateLimits()
        {
            using (new ConfigDb())
            {
                IList<string> info, errors, toLog;
                using (var m = new LttConfigModel())
                {
                    Assert.False(m.Validate(out info, out errors, out toLog));
                    Assert.Equal(new[] { "TXT_VALIDATION_NUM_STA {0}", "TXT_VALIDATION_NUM_DT {0}", "TXT_VALIDATION_NUM_GRP {0}" }, info);

                    var o1 = ConfigDb.Seed(m);
                    var d1 = o1.DUT;
                    var t2 = new DutType { Name = "T2" };
                    // A second DUT at station 1 and a second active order for D1.
                    m.DUTs.Add(new DUT { Name = "D2", DutType = d1.DutType, TestGroup = d1.TestGroup, TestStation = d1.TestStation });
                    m.TestOrders.Add(new TestOrder { DUT = d1, TestOrderName = "O2", Active = true });
                    foreach (var type in new[] { d1.DutType, t2 })
                    {
                        var map = new Signal2DutType { DutType = type, Signal = new Signal { Name = "S-" + type.Name } };
                        foreach (var num in type == t2 ? new[] { 7, 7 } : new[] { 5, 5, 6 })
                            m.Limits.Add(new Limit { Signal2DutType = map, ErrorNumber = num, Name = "L" + num });
                    }
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    // D1 has two active orders, so no station is valid yet.
                    Assert.False(m.Validate(out info, out errors, out toLog));
                    Assert.Equal(new[] { "TXT_VALIDATION_NO_ORDER {0}" }, info);

                    m.TestOrders.Single(x => x.TestOrderName == "O2").Active = false;
                    m.TestOrders.Add(new TestOrder { DUT = m.DUTs.Single(x => x.Name == "D2"), TestOrderName = "O3", Active = true });
                    m.TestOrders.Add(new TestOrder { DUT = m.DUTs.Single(x => x.Name == "D2"), TestOrderName = "O4", Active = true });
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    Assert.False(m.Validate(out info, out errors, out toLog));
                    Assert.Empty(info);
                    Assert.Equal(new[] { "TXT_VALIDATION_MULTIPL_ORDERS D2", "TXT_VALIDATION_DUP_LIMITS {0}: 5,7" }, errors);
                    Assert.Equal(new[] { "TXT_VALIDATION_DUT_ASSIGN 1", "Removed DUT D1 from station 1" }, toLog);
                }
                using (var m = new LttConfigModel())
                {
                    Assert.Null(m.DUTs.Single(x => x.Name == "D1").TestStationIndex);
                    Assert.Equal(1, m.DUTs.Single(x => x.Name == "D2").TestStationIndex);
                }
            }
        }

        [Fact]
        public void ValidateOpModeMappingFlagsGroupsWithoutMappingsAndUnknownModes()
        {
            using (new ConfigDb())
            {
                using (var m = new LttConfigModel())
                {
                    var o1 = ConfigDb.Seed(m);
                    var g2 = new TestGroup { Name = "G2" };
                    var s2 = new TestStation { TestStationIndex = 2, DisplayIndex = 12 };
                    m.TestOrders.Add(new TestOrder { DUT = new DUT { Name = "D2", DutType = o1.DUT.DutType, TestGroup = g2, TestStation = s2 }, TestOrderName = "O2", Active = true });
                    o1.DUT.TestGroup.OperationModeMappings.Add(new OperationModeMapping { OperationMode = new OperationMode { Name = "Run" }, TccValue = 1 });
                    o1.DUT.TestGroup.OperationModeMappings.Add(new OperationModeMapping { OperationMode = new OperationMode { Name = "Old" }, TccValue = 2 });
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    IList<string> messages = new List<string> { "earlier" };
                    Assert.False(m.ValidateOpModeMapping(new[] { "Run" }, ref messages));
                    Assert.Equal(new[] { "earlier", "TXT_VALIDATION_OPMODE_NON_EXIST Old", "TXT_VALIDATION_NO_OPMODE G2" }, messages.OrderBy(x => x != "earlier").ThenByDescending(x => x));
                    messages = new List<string>();
                    m.TestGroups.Single(x => x.Name == "G2").OperationModeMappings.Add(new OperationModeMapping { OperationMode = m.OperationModes.Single(x => x.Name == "Run") });
                    m.SaveChanges();
                    Assert.True(m.ValidateOpModeMapping(new[] { "Run", "Old" }, ref messages));
                }
            }
        }

        [Fact]
        public void AssignDutMovesTheStationAndTheStationQueriesFollow()
        {
            using (new ConfigDb())
            {
                int groupId, d2Type;
                using (var m = new LttConfigModel())
                {
                    var o1 = ConfigDb.Seed(m);
                    m.TestStations.Add(new TestStation { TestStationIndex = 2, DisplayIndex = 12 });
                    var t2 = m.DutTypes.Add(new DutType { Name = "T2" });
                    m.SaveChanges();
                    var d2 = m.CreateNewDut("D2", t2, o1.DUT.TestGroup);
                    m.TestOrders.Add(new TestOrder { DUT = d2, TestOrderName = "O2", Active = true });
                    m.SaveChanges();
                    groupId = o1.DUT.TestGroupId.Value;
                    d2Type = d2.DutTypeId.Value;
                    Assert.Equal(new[] { 1 }, m.GetValidTestStationIndizes(false));
                }
                using (var m = new LttConfigModel())
                {
                    m.AssignDut(m.GetDutByName("D2"), 2);
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    Assert.Equal(new[] { 0, 1 }, m.GetValidTestStationIndizes());
                    Assert.Equal(new[] { 11, 12 }, m.GetValidTestStationDisplayIndizes(false));
                    Assert.Equal(new[] { 1, 2 }, m.GetStationIndizesForGroup(groupId));
                    Assert.Equal("D2", m.GetAssignedDuts(d2Type).Single().Name);
                    Assert.Equal("O2", m.GetActiveTestOrder(2).TestOrderName);
                    // The empty DUT only clears the station.
                    m.AssignDut(m.EmptyDUT, 1);
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    Assert.Null(m.GetDut(1));
                    Assert.Equal("D2", m.GetDut(2).Name);
                    Assert.Null(m.GetStationIndizesForGroup(999));
                }
            }
        }

        [Fact]
        public void GetOperationModeMatchesTheMaskedTccBitsOfTheStationsGroup()
        {
            using (new ConfigDb())
            {
                using (var m = new LttConfigModel())
                {
                    var group = ConfigDb.Seed(m).DUT.TestGroup;
                    var mapping = new OperationModeMapping { OperationMode = new OperationMode { Name = "Run" }, TestGroup = group };
                    // TCC3 on through the bit view: 0x04, only bits 0-3 count (mask 0x0F).
                    mapping.TccBits.Single(b => b.DisplayName == "TCC3").Value = true;
                    group.OperationModeMappings.Add(mapping);
                    group.OperationModeMappings.Add(new OperationModeMapping { OperationMode = new OperationMode { Name = "Idle" }, TccValue = 0x10 });
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    Assert.Equal("Run", m.GetOperationMode(1, 0x1234));
                    Assert.Equal("Idle", m.GetOperationMode(1, 0x1230));
                    Assert.Equal("", m.GetOperationMode(1, 0x1235));
                    Assert.Equal("", m.GetOperationMode(5, 0x04));
                }
            }
        }

        [Fact]
        public void OperationModeParametersOfAGroupIncludeThoseForEveryGroupAlsoAfterASync()
        {
            using (new ConfigDb())
            {
                using (var m = new LttConfigModel())
                {
                    var group = ConfigDb.Seed(m).DUT.TestGroup;
                    var om = m.InsertOperationMode("Run");
                    om.OperationModeParameters.Add(new OperationModeParameter { Name = "All", Value = "1", Type = "NUMBER" });
                    om.OperationModeParameters.Add(new OperationModeParameter { Name = "Own", Value = "a", Type = "STRING", TestGroup = group });
                    om.OperationModeParameters.Add(new OperationModeParameter { Name = "Other", Value = "b", Type = "STRING", TestGroup = new TestGroup { Name = "G2" } });
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    var group = m.TestGroups.Single(x => x.Name == "G1");
                    Assert.Equal(new[] { "All=1", "Own=a" }, m.GetOperationModeParameters(group, "Run").Select(x => x.Name + "=" + x.Value).OrderBy(x => x).ToArray());

                    // A sequence listing the shared parameter adds no copy of it for the groups.
                    m.SyncOpModeParametersWithTestSequence(m.InsertOperationMode("Run"), new[] {
                        new Parameter { Name = "All", Value = "2", Type = ParameterType.NUMBER },
                        new Parameter { Name = "Own", Value = "c", Type = ParameterType.STRING },
                        new Parameter { Name = "Other", Value = "d", Type = ParameterType.STRING } });
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    var group = m.TestGroups.Single(x => x.Name == "G1");
                    Assert.Equal(new[] { "All=1", "Other=d", "Own=a" }, m.GetOperationModeParameters(group, "Run").Select(x => x.Name + "=" + x.Value).OrderBy(x => x).ToArray());

                    // A parameter the sequence no longer lists is deleted for every group.
                    m.SyncOpModeParametersWithTestSequence(m.InsertOperationMode("Run"), new[] { new Parameter { Name = "All", Value = "2", Type = ParameterType.NUMBER } });
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    Assert.Equal(new[] { "All" }, m.OperationModeParameters.Select(x => x.Name).ToArray());
                }
            }
        }

        [Fact]
        public void CreateDefaultErrorsAddsSignalsLimitsAndDutErrorsOnce()
        {
            using (new ConfigDb())
            {
                using (var m = new LttConfigModel())
                {
                    ConfigDb.Seed(m);
                    m.DutTypes.Add(new DutType { Name = "T2" });
                    m.SaveChanges();
                }
                for (int run = 0; run < 2; run++)
                    using (var m = new LttConfigModel())
                        m.CreateDefaultErrors(new[] { new Signal { Name = "SYS-0" }, new Signal { Name = "SYS-5" } },
                            new[] { new Limit { Name = "", ErrorNumber = 0 }, new Limit { Name = "", ErrorNumber = 5 } });
                using (var m = new LttConfigModel())
                {
                    Assert.Equal(new[] { "SYS-0", "SYS-5" }, m.Signals.OrderBy(x => x.Name).Select(x => x.Name));
                    Assert.Equal(4, m.Signal2DutType.Count());
                    var limits = m.Limits.Include("GlobalError").Include("Signal2DutType.Signal").ToList();
                    Assert.Equal(4, limits.Count);
                    Assert.All(limits, l => Assert.Equal(1, l.GlobalError.ErrorMaxCount));
                    Assert.All(limits, l => Assert.Equal("SYS-" + l.ErrorNumber, l.Signal2DutType.Signal.Name));
                    // Only the active order of T1 gets counters.
                    var errors = m.DutErrors.Include("TestOrder").ToList();
                    Assert.Equal(new[] { 0, 5 }, errors.Select(x => x.ErrorNumber).OrderBy(x => x));
                    Assert.All(errors, e => Assert.Equal("O1", e.TestOrder.TestOrderName));
                    Assert.All(errors, e => Assert.Equal(e.TestOrder.DutId, e.DutId));
                }
            }
        }

        [Fact]
        public void UpdateDutErrorsReplacesTheCountersOfAnOrderWhoseDutChangedType()
        {
            using (new ConfigDb())
            {
                using (var m = new LttConfigModel())
                {
                    ConfigDb.Seed(m);
                    m.DutTypes.Add(new DutType { Name = "T2" });
                    m.SaveChanges();
                    m.CreateDefaultErrors(new[] { new Signal { Name = "SYS-0" } }, new[] { new Limit { Name = "", ErrorNumber = 0 } });
                }
                using (var m = new LttConfigModel())
                {
                    var order = m.TestOrders.Single();
                    Assert.False(m.UpdateDutErrors(order, true));
                    Assert.Empty(m.UpdateDutErrorsStatus);
                    order.DUT.DutType = m.DutTypes.Single(x => x.Name == "T2");
                    m.SaveChanges();
                    Assert.True(m.UpdateDutErrors(order, true));
                    Assert.Single(m.UpdateDutErrorsStatus);
                    Assert.StartsWith("Deleted unused DutError 0 for DUT", m.UpdateDutErrorsStatus[0]);
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    var err = m.DutErrors.Include("GlobalError.Limit").Single();
                    Assert.Equal(m.DutTypes.Single(x => x.Name == "T2").DutTypeId, err.GlobalError.Limit.DutTypeId);
                    Assert.False(m.UpdateDutErrors(new TestOrder()));
                }
            }
        }

        [Fact]
        public void ImportExternalLimitTestsAddsUpdatesRemovesAndSortsOutBadSteps()
        {
            using (new ConfigDb())
            {
                using (var m = new LttConfigModel())
                {
                    ConfigDb.Seed(m);
                    var type = m.DutTypes.Single();
                    var internalMap = new Signal2DutType { DutType = type, Signal = new Signal { Name = "Internal" } };
                    m.AddLimit(new Limit { Signal2DutType = internalMap, ErrorNumber = 60, Name = "I60" });
                    var oldMap = new Signal2DutType { DutType = type, Signal = new Signal { Name = "OldExt", External = true } };
                    m.AddLimit(new Limit { Signal2DutType = oldMap, ErrorNumber = 130, Name = "E130", External = true });
                    m.AddLimit(new Limit { Signal2DutType = oldMap, ErrorNumber = 100, Name = "before", External = true });
                    m.SaveChanges();
                }
                var steps = new List<ImportedLimitTestStep>
                {
                    Step("1", 100, "SigA", "Lim100"),
                    Step("2", 101, "", "", "DescB"),
                    Step("3", 60, "SigC", "Conflict"),
                    Step("4", 10, "SigD", "TooLow"),
                    Step("5", 120, "SigE", "E1"),
                    Step("6", 120, "SigF", "E2"),
                    Step("7", -1, "SigG", "Ignored"),
                };
                ExternalLimitImportInfo info;
                using (var m = new LttConfigModel())
                    m.ImportExternalLimitTests(steps, out info);

                Assert.Equal(new[] { "101" }, info.AddedLimits.Select(x => x.Name));
                Assert.Equal(new[] { "SigA", "DescB" }, info.AddedSignals.Select(x => x.Name));
                Assert.Equal(new[] { "Lim100", "101" }, info.ExistingLimits.Select(x => x.Name));
                Assert.Equal(new[] { "3" }, info.ConflictingLimits.Select(x => x.StepId));
                Assert.Equal(new[] { "5", "6" }, info.InconsistentLimits.Select(x => x.StepId));
                Assert.Equal(new[] { "4" }, info.InvalidLimits.Select(x => x.StepId));
                Assert.Equal(new[] { 130 }, info.RemovedLimits.Select(x => x.ErrorNumber));
                Assert.Equal(new[] { "OldExt" }, info.RemovedSignals.Select(x => x.Name));
                using (var m = new LttConfigModel())
                {
                    var limits = m.Limits.Include("Signal2DutType.Signal").OrderBy(x => x.ErrorNumber).ToList();
                    Assert.Equal(new[] { "I60:Internal", "Lim100:SigA", "101:DescB" }, limits.Select(x => x.Name + ":" + x.Signal2DutType.Signal.Name));
                    Assert.Equal(new[] { 60, 100, 101 }, m.DutErrors.Select(x => x.ErrorNumber).OrderBy(x => x));
                }
            }
        }

        [Fact]
        public void ImportExternalLimitTestsIgnoresStepsOnInternalSignalsAndUnnamedStepsWithOtherDescriptions()
        {
            using (new ConfigDb())
            {
                using (var m = new LttConfigModel())
                {
                    ConfigDb.Seed(m);
                    m.AddLimit(new Limit { Signal2DutType = new Signal2DutType { DutType = m.DutTypes.Single(), Signal = new Signal { Name = "Internal" } }, ErrorNumber = 60, Name = "I60" });
                    m.SaveChanges();
                }
                var steps = new List<ImportedLimitTestStep> { Step("1", 140, "Internal", "OnInternal"), Step("2", 150, "", "", "DescX"), Step("3", 150, "", "", "DescY") };
                ExternalLimitImportInfo info;
                using (var m = new LttConfigModel())
                    m.ImportExternalLimitTests(steps, out info);

                Assert.Equal(new[] { "1" }, info.ConflictingLimits.Select(x => x.StepId));
                Assert.Equal(new[] { "2", "3" }, info.InconsistentLimits.Select(x => x.StepId));
                using (var m = new LttConfigModel())
                    Assert.Equal(new[] { 60 }, m.Limits.Select(x => x.ErrorNumber));
            }
        }

        private static ImportedLimitTestStep Step(string id, int limitId, string signal, string limit, string description = "")
        {
            return new ImportedLimitTestStep { StepId = id, LimitId = limitId, SignalName = signal, LimitName = limit, Description = description };
        }

        [Fact]
        public void ChangeTestOrderPropertyEditsInPlaceOrSwitchesToACopyOrAnExistingOrder()
        {
            using (new ConfigDb())
            {
                using (var m = new LttConfigModel())
                {
                    var o1 = ConfigDb.Seed(m);
                    m.TestOrders.Add(new TestOrder { DUT = o1.DUT, TestOrderName = "O1", QualificationName = "Q2", CableId = "", TempChamberId = "", VibrationAxis = "" });
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    var active = m.GetActiveTestOrder(1);
                    Assert.Same(active, m.ChangeTestOrderProperty(active, "C9", TestOrderProperty.CableId));
                    Assert.Equal("C9", active.CableId);

                    var copy = m.ChangeTestOrderProperty(active, "Q3", TestOrderProperty.QualificationName);
                    Assert.False(active.Active);
                    Assert.NotSame(active, copy);
                    Assert.Equal(0, copy.OrderId);
                    Assert.Equal("Q3", copy.QualificationName);
                    Assert.True(copy.Active);
                    Assert.True(copy.IsInConfigMode);

                    var existing = m.ChangeTestOrderProperty(copy, "Q2", TestOrderProperty.QualificationName);
                    Assert.Equal("Q2", existing.QualificationName);
                    Assert.NotEqual(0, existing.OrderId);
                    Assert.True(existing.Active);
                    m.SaveChanges();
                }
                using (var m = new LttConfigModel())
                {
                    Assert.Equal(new[] { "Q2" }, m.TestOrders.Where(x => x.Active).Select(x => x.QualificationName));
                    Assert.Equal("C9", m.TestOrders.Single(x => x.QualificationName == "Q1").CableId);
                }
            }
        }
    }
}
