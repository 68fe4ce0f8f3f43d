/*
 * Backs the wizard page for test groups, wrapping each stored test group in an edit view model and
 * linking it to the power supplies and temperature sensors. The constructor loads power supplies
 * and sensors, builds the groups sorted by name, and creates one view model per device. Adding a
 * group to Groups inserts its entity into the model and adds an assignment for it to each device.
 * Removing a group deletes the entity and those assignments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data.Entity;
using System.Linq;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;

namespace RENDANOR.LTT.ViewModels.Wizard
{
	public class TestGroupsWizardPage : WizardPageViewModelBase
	{
		#region properties

		private ProjectWizardViewModel ProjectWizard { get; set; }

		/// <summary>
		/// All available test groups
		/// </summary>
		public ObservableCollection<TestGroupEditViewModel> Groups { get; private set; }

		/// <summary>
		/// List of available power supplies
		/// </summary>
		public IReadOnlyCollection<PowerSupplyViewModel> AvailablePowerSupplies { get; private set; }

		/// <summary>
		/// List of available temp sensors
		/// </summary>
		public IReadOnlyCollection<TempSensorViewModel> AvailableTempSensors { get; private set; }

		#endregion

		#region constructors

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="model">Entity framework model</param>
		/// <param name="projectWizard">Viewmodel of project wizard</param>
		public TestGroupsWizardPage(LttConfigModel model, ProjectWizardViewModel projectWizard)
		{
			Model = model;
			Model.PowerSupplies.Load();
			Model.TempSensors.Load();

			ProjectWizard = projectWizard;

			//Retrieve test groups
			Groups = new ObservableCollection<TestGroupEditViewModel>(Model.TestGroups.ToList()
				.Select(tg => new TestGroupEditViewModel(tg, this, projectWizard)).OrderBy(x => x.Name));
			// The handler is attached after the initial fill, so the stored groups are not added
			// to the model a second time.
			Groups.CollectionChanged += GroupsCollectionChanged;

			//Retrieve all power supplies
			AvailablePowerSupplies = new ObservableCollection<PowerSupplyViewModel>(
				Model.PowerSupplies.ToList()
					.Select(x => new PowerSupplyViewModel(this, x)).ToList());

			//Retrieve all available temp sensors
			AvailableTempSensors = new ObservableCollection<TempSensorViewModel>(
				Model.TempSensors.ToList()
					.Select(x => new TempSensorViewModel(this, x)).ToList());

			//Setup tab header and descriptions
			DisplayName = Resources.Resources.TXT_TEST_GROUPS_CONFIG;
			PageDescription = Resources.Resources.TXT_GRP_WIZ;
		}

		#endregion

		#region functions

		#region collection changed

		private void GroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			//collection changed, keep main collection of model in sync

			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (object item in e.NewItems)
				{
					var group = item as TestGroupEditViewModel;
					if (group != null)
					{
						group.DataContext = this;
						group.ProjectWizard = ProjectWizard;
						// A new group starts with all of its TCC bits set to true.
						foreach (BitViewModel bit in group.TccMaskBits) bit.Value = true;

						// After the entity is added, each power supply and each temperature sensor
						// gets one assignment for the new group.
						Model.TestGroups.Add(group.TestGroup);

						//add to relevant assignments lists
						foreach (PowerSupplyViewModel psvm in AvailablePowerSupplies)
							psvm.TestGroupAssignments.Add(new TestGroupAssignment(group, psvm.PS));
						foreach (TempSensorViewModel tsvm in AvailableTempSensors)
							tsvm.TestGroupAssignments.Add(new TestGroupAssignment(group, tsvm.TS));
					}
				}
			}

			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (object item in e.OldItems)
				{
					var oldGroup = item as TestGroupEditViewModel;

					if (oldGroup != null)
					{
						Model.TestGroups.Remove(oldGroup.TestGroup);

						//remove from assignments
						foreach (PowerSupplyViewModel psvm in AvailablePowerSupplies)
						{
							// Matching is by the underlying TestGroup entity. Only the first
							// matching assignment in each device is removed.
							TestGroupAssignment assignedGroup =
								psvm.TestGroupAssignments.FirstOrDefault(x => x.TestGroup.Equals(oldGroup.TestGroup));
							if (assignedGroup != null) psvm.TestGroupAssignments.Remove(assignedGroup);
						}

						//remove from assignments
						foreach (TempSensorViewModel tsvm in AvailableTempSensors)
						{
							TestGroupAssignment assignedGroup =
								tsvm.TestGroupAssignments.FirstOrDefault(x => x.TestGroup.Equals(oldGroup.TestGroup));
							if (assignedGroup != null) tsvm.TestGroupAssignments.Remove(assignedGroup);
						}
					}
				}

				// Revalidation runs only in the Remove branch. After an Add, the command states
				// stay as they are until a group's name or TCC change calls ValidateApplyButton.
				ValidateApplyButton();
			}
		}

		#endregion

		public void ValidateApplyButton()
		{
			// The next, previous and apply commands all take the same validity result.
			ProjectWizard.MoveNextCommand.IsEnabled = ProjectWizard.MovePreviousCommand.IsEnabled =
				ProjectWizard.ApplyCommand.IsEnabled = DialogIsValid();
		}

		/// <summary>
		/// Validate the current state of the viewmodel
		/// *
		/// 1. Every groupname must be unique
		/// </summary>
		private bool DialogIsValid()
		{
			var groupNames = new List<string>();

			// With no Groups collection, the page counts as valid.
			if (Groups != null)
			{
				foreach (TestGroupEditViewModel testGroup in Groups)
				{
					// An empty name fails at once. Otherwise duplicate names fail, compared
					// case-sensitively: names X, Y, X leave group X with two entries.
					if (string.IsNullOrEmpty(testGroup.Name)) return false;
					groupNames.Add(testGroup.Name);
				}

				//check duplicate names
				if (groupNames.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList().Count > 0)
					return false;
			}

			return true;
		}

		#endregion
	}
}
