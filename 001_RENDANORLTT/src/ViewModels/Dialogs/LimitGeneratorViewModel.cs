/*
 * Generates a named numeric limit for every qualifying signal of each DUT type, numbering error
 * numbers from a start value in fixed steps. For each DUT type OnApply first plans one error
 * number per signal and checks each against existing limits. A DUT type with any clash is skipped
 * and collected for a LimitGeneratorInfoViewModel dialog shown at the end. Otherwise the signals
 * are walked in natural name order, creating missing limits or renumbering or overwriting existing
 * ones as the two flags request. Change detection and proxy creation are off, and the database
 * connection is held open, for the run.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using RENDANOR.LTT.ViewModels.Main;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class LimitGeneratorViewModel : DialogViewModelBase
    {
        public bool OverwriteLimits { get; set; }
        public bool RenumerateLimits { get; set; }

        /// <summary>
        /// Values not above MainViewModel.SYSTEM_ERROR_RANGE are ignored by the setter, so the
        /// field keeps its previous value.
        /// </summary>
        private int errNumStartValue = 1000;
        public int ErrNumStartValue
        {
            get
            {
                return errNumStartValue;
            }
            set
            {
                if (value > MainViewModel.SYSTEM_ERROR_RANGE)
                {
                    errNumStartValue = value;
                }
            }
        }
        public int ErrNumIncrement { get; set; }
        public double DefaultMin { get; set; }
        public double DefaultMax { get; set; }
        public string LimitName { get; set; }

        public LimitGeneratorViewModel(LttConfigModel model)
        {
            DisplayName = Resources.Resources.TXT_LIM_GEN;
            Model = model;

            ErrNumStartValue = 1000;
            ErrNumIncrement = 10;
            LimitName = "default";
            DefaultMin = 0d;
            DefaultMax = 0d;
            RenumerateLimits = false;
            OverwriteLimits = false;
        }

        /// <summary>
        /// Returns true in every path, including when DUT types were skipped because of clashes.
        /// </summary>
        public override bool OnApply()
        {
            ServiceLocator.Resolve<Services.DialogService.IDialogService>().SetBusyState();

            Stopwatch swTotal = new Stopwatch();
            Stopwatch swPerLimit = new Stopwatch();
            List<long> perLimitTiming = new List<long>();

            // The connection and the two configuration switches are restored only at the end of
            // the method, after the conflict dialog has been shown.
            Model.Database.Connection.Open();
            Model.Configuration.AutoDetectChangesEnabled = false;
            Model.Configuration.ProxyCreationEnabled = false;
            List<LimitGeneratorInfo> conflictingSignals = new List<LimitGeneratorInfo>();

            foreach (DutType dt in Model.DutTypes.ToList())
            {
                swTotal.Restart();

                // Numbering restarts at the start value for each DUT type, so different DUT types
                // get the same sequence of error numbers.
                int generatedErrorNumber = ErrNumStartValue;

                // get all limits for DUT type
                IQueryable<Limit> existingLimits =
                    (RenumerateLimits || OverwriteLimits)
                            ? Model.Limits.Where(x => x.DutTypeId == dt.DutTypeId).Where(x => x.External == true)
                            : Model.Limits.Where(x => x.DutTypeId == dt.DutTypeId);

                // get all signal2dut entries with non-external, non-system signals
                List<Signal2DutType> externalSignals2DutTypes = Model.Signal2DutType
                    .Where(x => x.DutTypeId == dt.DutTypeId)
                    .Where(x => x.Signal.External == false)
                    .Where(x => !x.Signal.Name.StartsWith("SYS-")).ToList();

                // Holds the planned numbers for this DUT type; its GeneratedErrorNumbers list is
                // indexed by position in the sorted loop below.
                LimitGeneratorInfo limitGenerator = new LimitGeneratorInfo();
                limitGenerator.DutType = dt;

                // generate new error-no. for each signal and find conflicting existing limits
                for (int i = 0; i < externalSignals2DutTypes.Count; i++)
                {
                    // Planned numbers are start plus i times the increment; with start 1000 and
                    // increment 10, three signals give 1000, 1010 and 1020. When either flag is
                    // set, only external limits count as clashes.
                    Limit conflictingLimit =
                        existingLimits.Where(x => x.ErrorNumber == generatedErrorNumber).FirstOrDefault();
                    if (conflictingLimit != null)
                    {
                        limitGenerator.ConflictingSignals.Add(Model.Signals.Find(conflictingLimit.SignalId));
                        limitGenerator.ConflictingLimits.Add(conflictingLimit);
                    }
                    limitGenerator.GeneratedErrorNumbers.Add(generatedErrorNumber);
                    generatedErrorNumber += ErrNumIncrement;
                }
                // A single clash skips the whole DUT type, so no limit of it is created or
                // changed.
                if (limitGenerator.ConflictingLimits.Count > 0)
                {
                    conflictingSignals.Add(limitGenerator);
                    swTotal.Stop();
                    continue;
                }
                int index = 0;
                perLimitTiming.Clear();
                // The planned numbers are handed out in natural sort order of the signal names, so
                // the signal that sorts first receives the start value.
                foreach (Signal2DutType signal2DutType in
                    externalSignals2DutTypes.OrderBy(x => x.Signal.Name, new NaturalSortComparer(true)))
                {
                    // An existing limit is matched by its name equal to LimitName; other limits of
                    // the same signal are left alone.
                    Limit limit = signal2DutType.Limits.Where(x => LimitName.Equals(x.Name)).FirstOrDefault();
                    if (limit == null)
                    {
                        swPerLimit.Restart();
                        // no limit exists with given name - create new one
                        limit = new Limit();
                        limit.SignalId = signal2DutType.Signal.SignalId;
                        limit.DutTypeId = signal2DutType.DutType.DutTypeId;
                        limit.ErrorNumber = limitGenerator.GeneratedErrorNumbers[index];
                        limit.Name = LimitName;
                        limit.NumVal1 = DefaultMin;
                        limit.NumVal2 = DefaultMax;
                        limit.Type = "NUMERIC";
                        limit.Unit = "";
                        // createDutErrors is passed as false; the timing of each created limit
                        // goes into the per-DUT-type average logged below.
                        Model.AddLimit(limit, createDutErrors: false);
                        swPerLimit.Stop();
                        perLimitTiming.Add(swPerLimit.ElapsedMilliseconds);
                    }
                    else
                    {
                        if (RenumerateLimits)
                        {
                            // Renumbering changes the limit and every DutError that references it,
                            // keeping both on the same error number.
                            limit.ErrorNumber = limitGenerator.GeneratedErrorNumbers[index];
                            foreach (DutError dutError in Model.DutErrors.Where(x => x.LimitId == limit.LimitId))
                            {
                                dutError.ErrorNumber = limitGenerator.GeneratedErrorNumbers[index];
                            }
                        }
                        // Only the numeric bounds are overwritten; the name, type and error number
                        // stay unless renumbering also applies.
                        if (OverwriteLimits)
                        {
                            limit.NumVal1 = DefaultMin;
                            limit.NumVal2 = DefaultMax;
                        }
                    }
                    // The index advances for created and existing limits alike, keeping it in step
                    // with GeneratedErrorNumbers.
                    index++;
                }
                swTotal.Stop();
                Bootstrap.AppLog.Debug("generated limits for DUT type {0}: {1} ms", dt.Name, swTotal.ElapsedMilliseconds);
                // The average is logged as 0 when no limit was created for this DUT type.
                Bootstrap.AppLog.Debug("avg. time per limit: {0} ms",
                    perLimitTiming.Count > 0 ? perLimitTiming.Average() : 0);
            }
            if (conflictingSignals.Count > 0)
            {
                DialogService.ShowDialog(new LimitGeneratorInfoViewModel(conflictingSignals));
            }

            Model.Configuration.ProxyCreationEnabled = true;
            Model.Configuration.AutoDetectChangesEnabled = true;
            Model.Database.Connection.Close();

            return true;
        }
    }
}
