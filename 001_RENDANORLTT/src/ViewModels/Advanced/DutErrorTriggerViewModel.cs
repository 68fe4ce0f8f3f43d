/*
 * Each entry wraps one DUT error and can hold at most one of three triggers, and all entries share
 * one triggerConfigList so a change on one entry can refresh the rest. Setting a TriggerNSet
 * property clears the other two through their own setters, records TriggerIndex and asks every
 * entry in the list to re-announce TriggerNEnabled. TriggerNEnabled is true for the entry holding
 * trigger N and true for every entry while no entry holds it; otherwise it is false, and it is
 * always false while DisableAll is set.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Advanced {
    public class DutErrorTriggerViewModel : DutErrorViewModel {
        bool trigger1Set;
        bool trigger2Set;
        bool trigger3Set;
        /// <summary>
        /// Stored by reference, so all entries built with the same list see each other's
        /// TriggerNSet values.
        /// </summary>
        IList<DutErrorTriggerViewModel> triggerConfigList;

        /// <summary>
        /// Changing DisableAll raises no notification; bound Enabled values only pick it up when
        /// Reset or UpdateTriggerEnabledStatus re-announces them.
        /// </summary>
        public bool DisableAll { get; set; }

        /// <summary>
        /// 0 means no trigger, otherwise 1 to 3. When Trigger2Set becomes true on an entry holding
        /// trigger 1, clearing Trigger1Set first writes 0 and then the Trigger2Set setter writes 2,
        /// so the final index depends on the clearing coming first.
        /// </summary>
        public int TriggerIndex { get; private set; }

        public bool Trigger1Set {
            get { return trigger1Set; }
            set {
                if(trigger1Set != value) {
                    // Cleared through the property rather than the field, so the other trigger
                    // also raises its change and refreshes the list's Enabled flags for its
                    // number.
                    if(value && Trigger2Set) {
                        Trigger2Set = false;
                    }
                    if(value && Trigger3Set) {
                        Trigger3Set = false;
                    }
                    trigger1Set = value;
                    TriggerIndex = value ? 1 : 0;
                    OnPropertyChanged("Trigger1Set");
                    // If this entry is in the list, its own Enabled flag is refreshed along with
                    // the others.
                    foreach(var triggerConfig in triggerConfigList) {
                        triggerConfig.UpdateTriggerEnabledStatus(1);
                    }
                }
            }
        }

        public bool Trigger1Enabled {
            get {
                if(!DisableAll) {
                    if(!trigger1Set) {
                        // Example: if entry A holds trigger 1, A returns true from the else branch
                        // and every other entry finds a set flag and returns false. Once A clears
                        // it, all entries return true.
                        return !triggerConfigList.Select(x => x.Trigger1Set).Any(x => x);
                    } else {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Trigger2Set {
            get { return trigger2Set; }
            set {
                if(trigger2Set != value) {
                    if(value && Trigger1Set) {
                        Trigger1Set = false;
                    }
                    if(value && Trigger3Set) {
                        Trigger3Set = false;
                    }
                    trigger2Set = value;
                    TriggerIndex = value ? 2 : 0;
                    OnPropertyChanged("Trigger2Set");
                    foreach(var triggerConfig in triggerConfigList) {
                        triggerConfig.UpdateTriggerEnabledStatus(2);
                    }
                }
            }
        }

        /// <summary>
        /// 决定 Trigger2Enabled 属性的公共、只读状态，取决于某些条件，包括 DisableAll 标志和 Trigger2Set 状态。
        /// </summary>

        public bool Trigger2Enabled {
            get {
                if(!DisableAll) {
                    if(!trigger2Set) {
                        return !triggerConfigList.Select(x => x.Trigger2Set).Any(x => x);
                    } else {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Trigger3Set {
            get { return trigger3Set; }
            set {
                if(trigger3Set != value) {
                    if(value && Trigger1Set) {
                        Trigger1Set = false;
                    }
                    if(value && Trigger2Set) {
                        Trigger2Set = false;
                    }
                    trigger3Set = value;
                    TriggerIndex = value ? 3 : 0;
                    OnPropertyChanged("Trigger3Set");
                    foreach(var triggerConfig in triggerConfigList) {
                        triggerConfig.UpdateTriggerEnabledStatus(3);
                    }
                }
            }
        }

        public bool Trigger3Enabled {
            get {
                if(!DisableAll) {
                    if(!trigger3Set) {
                        return !triggerConfigList.Select(x => x.Trigger3Set).Any(x => x);
                    } else {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 初始化一个 `DutErrorTriggerViewModel` 类的新实例，并可选择使用来自“现有配置”的设置。
        /// </summary>

        public DutErrorTriggerViewModel(DutErrorViewModel errorViewModel, 
            IList<DutErrorTriggerViewModel> triggerConfigList, 
            DutErrorTriggerViewModel oldTriggerConfig = null)
            : base(errorViewModel.DutError) {
            // Copying from an old entry writes the fields directly, so no change is raised and no
            // other entry is refreshed.
            if(oldTriggerConfig == null) {
                TriggerIndex = 0;
                trigger1Set = trigger2Set = trigger3Set = false;
            } else {
                TriggerIndex = oldTriggerConfig.TriggerIndex;
                trigger1Set = oldTriggerConfig.Trigger1Set;
                trigger2Set = oldTriggerConfig.Trigger2Set;
                trigger3Set = oldTriggerConfig.Trigger3Set;
            }
            this.triggerConfigList = triggerConfigList;
        }

        /// <summary>
        /// 重置ViewModel属性为其初始条件。
        /// </summary>

        public void Reset() {
            // Triggers are cleared through their setters, so the Set properties raise a change and
            // every entry in the list is refreshed. This entry's Enabled flags are re-announced too.
            TriggerIndex = 0;
            Trigger1Set = false;
            Trigger2Set = false;
            Trigger3Set = false;
            // Needed because the setters return early on triggers that are already false and
            // announce nothing.
            OnPropertyChanged("Trigger1Enabled");
            OnPropertyChanged("Trigger2Enabled");
            OnPropertyChanged("Trigger3Enabled");
        }

        /// <summary>
        /// 根据指定的触发器编号更新触发器的启用状态。
        /// </summary>
        /// <param name="trigger">
        /// 一个整数，标识要更新的触发器。有效值为 1、2 和 3。
        /// </param>

        public void UpdateTriggerEnabledStatus(int trigger) {
            // Numbers other than 1, 2 and 3 match no case and raise nothing.
            switch(trigger) {
                case 1:
                    OnPropertyChanged("Trigger1Enabled");
                    break;
                case 2:
                    OnPropertyChanged("Trigger2Enabled");
                    break;
                case 3:
                    OnPropertyChanged("Trigger3Enabled");
                    break;
            }
        }
    }
}
