using System.Collections.Generic;
using System.ComponentModel;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;

namespace RENDANOR.LTT.ViewModels.Wizard
{
    using TestGroup = Model.EF.TestGroup;
	/// <summary>
	/// Wraps one TestGroup entity for a wizard grid row, validating its name against the other rows
	/// of DataContext.Groups.
	/// </summary>
	public class TestGroupEditViewModel : IDataErrorInfo, INotifyPropertyChanged
	{
		#region properties

		/// <summary>
		/// Test group name
		/// </summary>
		public string Name
		{
			get { return TestGroup.Name; }
			set
			{
				if (TestGroup.Name != value)
				{
					TestGroup.Name = value;
					// DataContext is null after the parameterless constructor, so setting Name
					// before the page assigns DataContext throws.
					DataContext.ValidateApplyButton();
					// Raises "Error" so bindings re-read validation; other rows with the same name
					// are not notified and keep their old error text.
					NotifyErrorChanged();
				}
			}
		}

		public int MaxRuntime
		{
			get { return TestGroup.MaxRuntime; }
			set
			{
				// MaxRuntime does not revalidate or notify, since validity depends only on names.
				if (TestGroup.MaxRuntime != value) TestGroup.MaxRuntime = value;
			}
		}

		/// <summary>
		/// TCC bits associated with this test group
		/// </summary>
		public int TccMask
		{
			get { return TestGroup.TccMask; }
			set
			{
				if (TestGroup.TccMask != value)
				{
					TestGroup.TccMask = value;
					DataContext.ValidateApplyButton();
				}
			}
		}

		/// <summary>
		/// Individual TCC bits as view models
		/// </summary>
		public IList<BitViewModel> TccMaskBits { get; set; }

		/// <summary>
		/// Test Group model
		/// </summary>
		public TestGroup TestGroup { get; private set; }

		/// <summary>
		/// Datacontext on which this view model depends on
		/// </summary>
		public TestGroupsWizardPage DataContext { get; set; }

		/// <summary>
		/// Saves the project wizard instance
		/// </summary>
		public ProjectWizardViewModel ProjectWizard { get; set; }

		#endregion

		#region constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public TestGroupEditViewModel() : this(new TestGroup(), null, null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="testGroup">Underlying test group</param>
		public TestGroupEditViewModel(TestGroup testGroup, TestGroupsWizardPage dataContext,
			ProjectWizardViewModel projectWizard)
		{
			TestGroup = testGroup;
			DataContext = dataContext;
			ProjectWizard = projectWizard;
			// The bit list is built once from the mask at construction; later direct TccMask
			// writes do not update these bit view models.
			TccMaskBits = BitViewModel.ToBitViewModel((ulong)TccMask);

			//register bit change events
			foreach (BitViewModel bit in TccMaskBits) bit.PropertyChanged += TccBitChanged;
		}

		#endregion


		#region functions

		#region tcc events

		/// <summary>
		/// one of the available tcc bits was changed, forward the change into the model
		/// </summary>
		private void TccBitChanged(object sender, PropertyChangedEventArgs e)
		{
			// Each bit change toggles that one bit in the mask, so TccMask stays consistent only
			// while bits and mask start in step.
			TccMask = BitViewModel.ToggleBit(sender as BitViewModel, TccMask);
		}

		#endregion

		#region IDataErrorInfo

		/// <summary>
		/// Error Info
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				if (columnName == "Name")
				{
					if (string.IsNullOrEmpty(Name))
						return Resources.Resources.TXT_GROUP_NAME + " " + Resources.Resources.TXT_CANNOT_BE_NULL;

					// Rows are compared by hash code, so a row is excluded from its own duplicate
					// check; requires DataContext to be set.
					foreach (TestGroupEditViewModel testGroup in DataContext.Groups)
						if (testGroup.Name == Name && testGroup.GetHashCode() != GetHashCode())
							return Resources.Resources.TXT_GROUP_NAME + " " +
							       Resources.Resources.TXT_MUST_BE_UNIQUE;
				}

				// An empty string means no error, which Error relies on when skipping properties.
				return ("");
			}
		}

		public string Error
		{
			get
			{
				var str = new System.Text.StringBuilder();

				//iterate through all errors on this object
				foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this))
				{
					// Runs the indexer for every public property, so only "Name" can yield text.
					string err = this[prop.Name];
					if (err != string.Empty)
						str.Append((str.Length != 0 ? ", " : "") + err);
				}

				if (str.Length != 0) return str.ToString();
				// Null rather than empty signals no errors to the binding engine.
				return null;
			}
		}

		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		public void NotifyErrorChanged()
		{
			NotifyPropertyChanged("Error");
		}

		private void NotifyPropertyChanged(string property)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(property));
		}

		#endregion

		#endregion
	}
}
