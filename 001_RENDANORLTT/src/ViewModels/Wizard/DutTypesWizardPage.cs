using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;

namespace RENDANOR.LTT.ViewModels.Wizard
{
	/// <summary>
	/// Keeps DutTypes in step with the context and pairs every new dut type with every signal.
	/// </summary>
	public class DutTypesWizardPage : WizardPageViewModelBase
	{
		private readonly ProjectWizardViewModel ProjectWizard;

		#region properties

		/// <summary>
		/// The viewmodels of all dut types
		/// </summary>
		public ObservableCollection<SimpleDutTypeViewModel> DutTypes { get; private set; }

		#endregion

		#region constructor

		/// <summary>
		/// Dut types wizard page constructor
		/// </summary>
		/// <param name="model">Configuration data model</param>
		/// <param name="projectWizard">Project wizard viewmodel</param>
		public DutTypesWizardPage(LttConfigModel model, ProjectWizardViewModel projectWizard)
		{
			Model = model;
			ProjectWizard = projectWizard;

			//load all dut types into our own collection
			DutTypes = new ObservableCollection<SimpleDutTypeViewModel>(Model.DutTypes.ToList()
				.Select(dt => new SimpleDutTypeViewModel(dt, this, projectWizard))
				.OrderBy(x => x.Name));
			DutTypes.CollectionChanged += DutTypesCollectionChanged;

			//Setup tab header and descriptions
			DisplayName = Resources.Resources.TXT_CONFIG_DUT_TYPES;
			PageDescription = Resources.Resources.TXT_DT_WIZ;
		}

		#endregion

		#region on dut type collection changed

		private void DutTypesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			//collection changed => keep model in sync
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (object item in e.NewItems)
				{
					var dutType = item as SimpleDutTypeViewModel;
					if (dutType != null)
					{
						dutType.DataContext = this;
						dutType.ProjectWizard = ProjectWizard;

						//save dut type with signal-assignments in database
						Model.DutTypes.Add(dutType.DutType);
						// Enumerating the DbSet queries the database, so signals added but not yet
						// saved are not paired.
						foreach (Signal sig in Model.Signals)
						{
							var signal2DutType = new Signal2DutType();
							signal2DutType.DutType = dutType.DutType;
							signal2DutType.Signal = sig;
							Model.Signal2DutType.Add(signal2DutType);
						}
					}
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (object item in e.OldItems)
				{
					var dutType = item as SimpleDutTypeViewModel;
					if (dutType != null)
					{
						// Only the dut type is removed; its Signal2DutType rows are left to the
						// model's delete rules.
						Model.DutTypes.Remove(dutType.DutType);
					}
				}
			}

			ValidateApplyButton();
		}

		#endregion

		public void ValidateApplyButton()
		{
			ProjectWizard.MoveNextCommand.IsEnabled = ProjectWizard.MovePreviousCommand.IsEnabled =
				ProjectWizard.ApplyCommand.IsEnabled = DialogIsValid();
		}

		/// <summary>
		/// Validate the current state of the viewmodel
		/// *
		/// 1. Every dut type name must be unique
		/// </summary>
		private bool DialogIsValid()
		{
			var dutNames = new List<string>();

			foreach (SimpleDutTypeViewModel dut in DutTypes)
			{
				// An empty name blocks moving on even when all other names are unique.
				if (string.IsNullOrEmpty(dut.Name)) return false;
				dutNames.Add(dut.Name);
			}

			//check for duplicates
			if (dutNames.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList().Count > 0)
				return false;

			return true;
		}
	}
}
