/*
 * Wraps a Signal entity for display and keeps its non-external limits in an observable collection,
 * which feeds a sorted, filterable view. The second constructor builds that collection from a
 * Signal2DutType and subscribes to its changes. From then on, each limit added through the
 * collection is numbered, reset to defaults and passed to model.AddLimit, and each removed limit
 * is taken out of model.Limits. CopyFrom merges limits from another signal view model while that
 * handler is detached, so copied limits keep their values. FilterLimitData sets a prefix filter on
 * the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.Resources;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Entity;
using System.Windows.Data;

namespace RENDANOR.LTT.ViewModels.Advanced
{
    public class SignalViewModel : PropertyChangedBase
    {
        private LimitViewModelCollection limits;

        private bool toggleStatus;

        private LimitConfigViewModel LimitConfigViewModel;

        private string errorNumberFilter;

        private RENDANOR.LTT.Model.EF.LttConfigModel model;

        private DutType dutType;

        public Signal Signal { get; private set; }

        public int SignalId
        {
            get { return Signal.SignalId; }
            set { if (Signal.SignalId != value) Signal.SignalId = value; }
        }

        public string Name
        {
            get { return Signal.Name; }
            set { if (Signal.Name != value) Signal.Name = value; }
        }

        public string Description {
            get { return Signal.Description; }
            set { if (Signal.Description != value) Signal.Description = value; }
        }

        public LimitViewModelCollection Limits
        {
            get {
                return limits;
            }
            set
            {
                // A null value or the same collection is ignored. The old collection's handler is
                // detached before the new one is hooked, so a replaced collection no longer drives
                // the model.
                if (limits != value && value != null)
                {
                    if (limits != null)
                    {
                        limits.CollectionChanged -= LimitsCollectionChanged;
                    }
                    limits = value;
                    limits.CollectionChanged += LimitsCollectionChanged;
                }
            }
        }

        public ICollectionView LimitsView { get; private set; }

        /// <summary>
        /// Only a bare Signal is created here, and Limits, LimitsView, model and dutType stay null.
        /// CopyFrom returns at once on such an instance.
        /// </summary>
        public SignalViewModel()
        {
            Signal = new Signal();
        }

        public SignalViewModel(Signal2DutType s2d, RENDANOR.LTT.Model.EF.LttConfigModel model, LimitConfigViewModel limitConfigViewModel)
        {
            LimitConfigViewModel = limitConfigViewModel;
            this.model = model;
            dutType = s2d.DutType;
            Signal = s2d.Signal;
            // Limits marked External are skipped. The initial items go through the base
            // constructor, so they raise no Add events and are not renumbered by
            // LimitsCollectionChanged.
            Limits = new LimitViewModelCollection(s2d.Limits.Where(x => !x.External).Select(
                x => new LimitViewModel(x, LimitConfigViewModel, model)
                ));
            // GetDefaultView returns the shared default view of this collection, so the sort and
            // filter set here apply to every binding on it.
            LimitsView = CollectionViewSource.GetDefaultView(Limits);
            // The property is named as text, so renaming ErrorNumber on LimitViewModel requires
            // changing this string too.
            LimitsView.SortDescriptions.Add(new SortDescription("ErrorNumber", ListSortDirection.Ascending));
            LimitsView.Filter = new Predicate<object>(ApplyLimitDataFilter);
        }

        public void FilterLimitData(string errorNumber)
        {
            errorNumberFilter = errorNumber;
            // Refresh runs ApplyLimitDataFilter again over all items, and a null or empty
            // errorNumber shows every limit.
            LimitsView.Refresh();
        }

        private bool ApplyLimitDataFilter(object item)
        {
            // Keeps items whose ErrorNumber text starts with the filter, ignoring case. For
            // example, a filter of "1" keeps 1, 10 and 12 but drops 21.
            return (string.IsNullOrEmpty(errorNumberFilter) ||
                (item as LimitViewModel).ErrorNumber.ToString().StartsWith(errorNumberFilter, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Copies missing limits from src to own limit collection
        /// </summary>
        /// <param name="src">Source Signal model</param>
        public void CopyFrom(SignalViewModel src, bool overwriteExisting = false)
        {
            if (limits == null)
                return;
            // Detaching first stops the limits added below from being renumbered, reset to
            // defaults and passed to model.AddLimit a second time by the handler.
            limits.CollectionChanged -= LimitsCollectionChanged;
            model.Database.Connection.Open();
            // Change detection stays off and the connection stays open for the whole loop. Both
            // are restored after it in reverse order.
            model.Configuration.AutoDetectChangesEnabled = false;

            foreach (LimitViewModel srcLimits in src.Limits)
            {
                // A limit counts as present only when SignalId and ErrorNumber both match.
                LimitViewModel limit = Limits.FirstOrDefault(
                    x => (x.SignalId == srcLimits.SignalId) && (x.ErrorNumber == srcLimits.ErrorNumber));
                if (limit == null)
                {
                    limit = new LimitViewModel(srcLimits, LimitConfigViewModel, model);
                    limit.DutTypeId = dutType.DutTypeId;
                    limits.Add(limit);
                    model.AddLimit(limit.Limit, true, 0);
                }
                else if (overwriteExisting)
                {
                    // Only the two numeric values and the string value are overwritten. The
                    // existing limit's other fields stay as they are.
                    limit.NumVal1 = srcLimits.NumVal1;
                    limit.NumVal2 = srcLimits.NumVal2;
                    limit.StringVal = srcLimits.StringVal;
                }
            }

            limits.CollectionChanged += LimitsCollectionChanged;
            model.Configuration.AutoDetectChangesEnabled = true;
            model.Database.Connection.Close();
            // Tells bindings that Limits changed after the bulk merge.
            OnPropertyChanged(nameof(Limits));

        }

        public bool IsExpanded { get { return toggleStatus; } set { if (toggleStatus != value) { toggleStatus = value; OnPropertyChanged("IsExpanded"); } } } 

        /// <summary>
        /// Only Add and Remove actions are handled. Replace, Move and Reset are ignored.
        /// </summary>
        private void LimitsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object newItem in e.NewItems)
                {
                    LimitViewModel item = newItem as LimitViewModel;
                    if (item != null)
                    {
                        item.LimitConfigViewModel = LimitConfigViewModel;
                        item.Model = model;
                        item.DutTypeId = dutType.DutTypeId;
                        item.SignalId = SignalId;

                        // Count already includes the new item, so a count of 1 means it is the
                        // first limit.
                        if (Limits.Count == 1)
                        {
                            item.ErrorNumber = "0";
                            item.Name = Resources.Resources.TXT_DEFAULT;
                        }
                        else
                        {
                            // The new number is one above the highest existing one, so existing
                            // numbers 0, 1 and 4 give 5. The name suffix follows the count
                            // instead, so with three limits the name ends in "2". Convert.ToInt32
                            // throws if an ErrorNumber is not numeric text.
                            int maxNo = Limits.Select(x => Convert.ToInt32(x.ErrorNumber)).Max();
                            item.ErrorNumber = (maxNo + 1).ToString();
                            item.Name = Resources.Resources.TXT_DEFAULT + (Limits.Count - 1).ToString();
                        }
                        
                        // These defaults overwrite whatever values the added object already
                        // carried.
                        item.NumVal1 = 0;
                        item.NumVal2 = 0;
                        item.Type = "NUMERIC";
                        item.Unit = "";

                        model.AddLimit(item.Limit, true, 0);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object oldItem in e.OldItems)
                {
                    LimitViewModel item = oldItem as LimitViewModel;
                    if (item != null)
                    {
                        // The limit is only removed from the model's Limits set, and nothing here
                        // saves the model.
                        model.Limits.Remove(item.Limit);
                    }
                }
            }
        }
    }
}
