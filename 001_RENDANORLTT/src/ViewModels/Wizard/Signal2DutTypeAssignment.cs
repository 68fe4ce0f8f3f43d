/*
 * Shows whether a signal is linked to a DUT type as a bool for binding. Setting it adds or removes
 * a Signal2DutType entry in the signal's own collection.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Wizard
{
    public class Signal2DutTypeAssignment : PropertyChangedBase
    {
        public DutType dutType;
        public Signal signal;

        /// <summary>
        /// Reads the current collection on every call, so it reflects links made elsewhere. It is
        /// false when there is no signal.
        /// </summary>
        public bool Assigned
        {
            get
            {
                if (signal == null)
                    return false;
                return signal.Signal2DutType.Any(x => x.DutType.Equals(dutType));
            }
            // Setting true adds a link only when none exists, so there are no duplicates. Setting
            // false removes the first match. A notification is raised only when the collection
            // really changed.
            set
            {
                if (signal == null)
                    return;
                var found = signal.Signal2DutType.FirstOrDefault(x => x.DutType.Equals(dutType));

                if (value == true && found == null)
                {
                    Signal2DutType s2dt = new Signal2DutType();
                    s2dt.Signal = signal;
                    s2dt.DutType = dutType;
                    signal.Signal2DutType.Add(s2dt);
                    OnPropertyChanged("Assigned");
                }
                else if (value == false)
                {
                    if (found != null)
                    {
                        signal.Signal2DutType.Remove(found);
                        OnPropertyChanged("Assigned");
                    }
                }
            }
        }

        public Signal2DutTypeAssignment(Signal signal, DutType dutType)
        {
            this.dutType = dutType;
            this.signal = signal;
        }
    }
}
