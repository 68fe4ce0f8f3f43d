/*
 * Links one test group to either a temperature sensor or a power supply as a bool for binding.
 * Reading and writing Assigned go straight to the TestGroups collection of whichever device is
 * set. The two constructors each set exactly one of the two device fields.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Wizard
{
    using TestGroup = Model.EF.TestGroup;
    public class TestGroupAssignment : PropertyChangedBase
    {
        /// <summary>
        /// Public fields, not properties, so assigning them raises no change notification.
        /// </summary>
        public PowerSupply PowerSupply;

        public TempSensor TempSensor;

        public TestGroup TestGroup;

        /// <summary>
        /// The temperature sensor is checked first; with no device set, the getter returns false
        /// and the setter does nothing.
        /// </summary>
        public bool Assigned
        {
            get
            {
                if (TempSensor != null)
                {
                    return this.TempSensor.TestGroups.Count > 0 ?
                      this.TempSensor.TestGroups.Contains(this.TestGroup) : false;
                }
                else if (PowerSupply != null)
                {
                    return this.PowerSupply.TestGroups.Count > 0 ?
                        this.PowerSupply.TestGroups.Contains(this.TestGroup) : false;
                }
                return false;
            }
            // Adding is skipped when the group is already present, so there are no duplicates.
            // Removing runs even when the group is absent. "Assigned" is raised in both cases,
            // even when nothing changed.
            set
            {
                if (TempSensor != null)
                {
                    if (value == true)
                    {
                        if (!this.TempSensor.TestGroups.Contains(this.TestGroup))
                        {
                            this.TempSensor.TestGroups.Add(this.TestGroup);
                        }
                    }
                    else
                    {
                        this.TempSensor.TestGroups.Remove(this.TestGroup);
                    }
                    OnPropertyChanged("Assigned");
                }
                else if (PowerSupply != null)
                {
                    if (value == true)
                    {
                        if (!this.PowerSupply.TestGroups.Contains(this.TestGroup))
                        {
                            this.PowerSupply.TestGroups.Add(this.TestGroup);
                        }
                    }
                    else
                    {
                        this.PowerSupply.TestGroups.Remove(this.TestGroup);
                    }
                    OnPropertyChanged("Assigned");
                }
            }
        }

        /// <summary>
        /// Stores the entity group from the edit view model, not the view model, so membership is
        /// checked against the entity itself.
        /// </summary>
        public TestGroupAssignment(TestGroupEditViewModel testGroup, TempSensor tempSensor)
        {
            this.TestGroup = testGroup.TestGroup;
            this.TempSensor = tempSensor;
        }

        public TestGroupAssignment(TestGroupEditViewModel testGroup, PowerSupply powerSupply)
        {
            this.TestGroup = testGroup.TestGroup;
            this.PowerSupply = powerSupply;
        }
    }
}
