/*
 * Backs the wizard page for editing signals, keeping a filtered, sorted list of signal view models
 * in step with the entity model. The constructor sets only the model, wizard and captions.
 * OnPageEnter loads dut types and signals and builds the Signals collection, so Signals and
 * DutTypes stay null until it has run. Adding or removing entries in Signals mirrors the change
 * into Model.Signals and revalidates, which sets the wizard's next, previous and apply commands
 * together. Importing an XML signal file writes into the model and then reruns OnPageEnter to
 * rebuild the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.Services.ModelTransfer;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;

namespace RENDANOR.LTT.ViewModels.Wizard
{
	public class SignalsWizardPage : WizardPageViewModelBase
	{
		private IUiCommand importSignalsCommand;

		private IUiCommand openMesSyConfigCommand;
		private ProjectWizardViewModel ProjectWizard;

		#region constructors

		public SignalsWizardPage(LttConfigModel model, ProjectWizardViewModel projectWizard)
		{
			Model = model;
			ProjectWizard = projectWizard;

			DisplayName = Resources.Resources.TXT_CONFIG_SIGNALS;
			PageDescription = Resources.Resources.TXT_SIG_WIZ;
		}

		#endregion

		#region properties

		/// <summary>
		/// List of all available dut types
		/// </summary>
		public IList<DutType> DutTypes { get; private set; }

		/// <summary>
		/// List of all configured signals
		/// </summary>
		public ObservableCollection<SimpleSignalViewModel> Signals { get; set; }

		#endregion

		#region functions

		public override void OnPageEnter()
		{
			// Loading first fills the context's local view with the stored dut types. DutTypes
			// refers to that local collection, so dut types added to the context later also appear
			// in it.
			Model.DutTypes.Load();
			DutTypes = Model.DutTypes.Local;

			var timer = new Stopwatch();
			timer.Start();

			// Signals are loaded with their Signal2DutType rows included. External signals and
			// names starting with SYS- are kept off the page, and the rest are ordered with
			// NaturalSortComparer.
			Model.Signals.Include("Signal2DutType").Load();
			var sortedSignals = Model.Signals.Local.Where(x => !x.External)
				.Where(x => !x.Name.StartsWith("SYS-")).OrderBy(x => x.Name, new NaturalSortComparer(true));

			timer.Stop();
			Bootstrap.AppLog.Debug("pre-loaded data in {0} ms", timer.ElapsedMilliseconds);

			timer.Restart();
			// A new collection replaces the previous one on every call, so the handler is attached
			// to each fresh instance. Each view model receives the DutTypes list set above.
			Signals = new ObservableCollection<SimpleSignalViewModel>(
				sortedSignals.Select(x => new SimpleSignalViewModel(x, this, ProjectWizard, DutTypes)));
			Signals.CollectionChanged += SignalsCollectionChanged;

			timer.Stop();
			Bootstrap.AppLog.Debug("loaded data in {0} ms", timer.ElapsedMilliseconds);

			// The Signals setter raises no change notification, so the rebuilt list is announced
			// here.
			OnPropertyChanged("Signals");
		}

		public override bool OnPageExit()
		{
			return base.OnPageExit();
		}

		#region import signal config command

		public IUiCommand ImportSignalsCommand
		{
			get
			{
				if (importSignalsCommand == null)
					importSignalsCommand = new UiCommand(Resources.Resources.TXT_IMPORT_SIGNALS,
						Resources.Resources.TXT_IMPORT_SIGNALS,
						new DelegateCommand(param => ImportSignals()));

				return importSignalsCommand;
			}
		}

		public void ImportSignals()
		{
			IOpenFileDialog openFileDialog = ServiceLocator.Resolve<IOpenFileDialog>();

			//check if mes/sy config is already configured
			if (!GlobalConfig.MainConfig.Paths.MesSyConfigFile.Equals(string.Empty))
			{
				// The stored mes/sy path is relative to BasePath, so the dialog's folder is
				// resolved against BasePath, and the file name is preselected.
				openFileDialog.FileName = Path.GetFileName(GlobalConfig.MainConfig.Paths.MesSyConfigFile);
				openFileDialog.InitialDirectory =
					Directory.GetParent(Path.Combine(GlobalConfig.MainConfig.Paths.BasePath,
						GlobalConfig.MainConfig.Paths.MesSyConfigFile)).FullName;
			}
			else
			{
				// With no stored mes/sy path, the dialog starts in the folder of the module config
				// file.
				openFileDialog.InitialDirectory =
					Directory.GetParent(GlobalConfig.MainConfig.Paths.ModuleConfigFile).FullName;
			}

			openFileDialog.Filter = "signal configuration files (*.xml)|*.xml";
			openFileDialog.Title = Resources.Resources.TXT_LOAD_SIG_CONF;

			if (ServiceLocator.Resolve<IDialogService>().ShowOpenFileDialog(openFileDialog) == true)
			{
				// An empty list is always overwritten. Otherwise the user is asked, and a null
				// answer becomes false through GetValueOrDefault, which appends the imported
				// signals.
				bool? overwrite = true;

				//if signal list was already loaded, ask if signal list should be overwritten. if not, append loaded signals to existing ones
				if (Signals.Count() > 0)
					overwrite = ServiceLocator.Resolve<IDialogService>().ShowAskBox(LttApp.AppName,
						Resources.Resources.TXT_IMPORT_SIGNALS_QUESTION, false);

				//load and/or save data... this may take a while...
				ServiceLocator.Resolve<IDialogService>().SetBusyState();
				var timer = new Stopwatch();
				timer.Start();
				// The import receives only the model and the file name, so imported signals do not
				// pass through SignalsCollectionChanged. The OnPageEnter call below rebuilds the
				// view models from the model.
				ServiceLocator.Resolve<IModelTransferService>().ImportSignalsConfig(Model, openFileDialog.FileName,
					overwrite.GetValueOrDefault());
				timer.Stop();
				Bootstrap.AppLog.Debug("imported signals in {0} ms", timer.ElapsedMilliseconds);

				//update relative path for mes/sy config
				GlobalConfig.MainConfig.Paths.MesSyConfigFile =
					Utils.MakeRelativePath(GlobalConfig.MainConfig.Paths.BasePath, openFileDialog.FileName);

				//refresh
				OnPageEnter();
			}
		}

		#endregion

		#region open mes/sy config command

		/// <summary>
		/// Open mes/sy config command in app
		/// </summary>
		public IUiCommand OpenMesSyConfigCommand
		{
			get
			{
				if (openMesSyConfigCommand == null)
					openMesSyConfigCommand = new UiCommand(
						Resources.Resources.TXT_OPEN + " " + Resources.Resources.TXT_MESSY_CONFIG,
						Resources.Resources.TXT_OPEN + " " + Resources.Resources.TXT_MESSY_CONFIG,
						new DelegateCommand(param => OpenMesSyConfig()));

				return openMesSyConfigCommand;
			}
		}

		/// <summary>
		/// Open mes/sy config command implementation
		/// </summary>
		private void OpenMesSyConfig()
		{
			// The stored relative path is combined with BasePath and made absolute.
			// UseShellExecute lets the operating system open the file with its associated program.
			string filePath = Path.GetFullPath(Path.Combine(GlobalConfig.MainConfig.Paths.BasePath,
				GlobalConfig.MainConfig.Paths.MesSyConfigFile));

			new Process
				{StartInfo = new ProcessStartInfo {UseShellExecute = true, FileName = filePath}}
				.Start();
		}

		#endregion

		#region signal collection changed

		/// <summary>
		/// Only Add and Remove are mirrored into the model. Other actions such as Reset or Move
		/// change nothing there but still trigger revalidation.
		/// </summary>
		private void SignalsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			//collection changed, keep main collection of model in sync
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (object item in e.NewItems)
				{
					var signal = item as SimpleSignalViewModel;
					if (signal != null)
					{
						signal.DataContext = this;
						signal.ProjectWizard = ProjectWizard;

						//sync signal2dut assignments
						var assignments = new List<Signal2DutTypeAssignment>();
						// A new signal starts assigned to every dut type in DutTypes, with one
						// Signal2DutTypeAssignment per dut type.
						foreach (DutType dutType in DutTypes)
						{
							var signal2DutType = new Signal2DutTypeAssignment(signal.Signal, dutType);
							signal2DutType.Assigned = true;
							assignments.Add(signal2DutType);
						}

						signal.DutTypeAssignments = assignments;

						Model.Signals.Add(signal.Signal);
					}
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (object item in e.OldItems)
				{
					var signal = item as SimpleSignalViewModel;

					if (signal != null)
					{
						Model.Signals.Remove(signal.Signal);
					}
				}
			}

			ValidateApplyButton();
		}

		#endregion

		/// <summary>
		/// All three wizard commands take one shared result, so an invalid page blocks moving back
		/// as well as moving forward and applying.
		/// </summary>
		public void ValidateApplyButton()
		{
			ProjectWizard.MoveNextCommand.IsEnabled = ProjectWizard.MovePreviousCommand.IsEnabled =
				ProjectWizard.ApplyCommand.IsEnabled = DialogIsValid();
		}

		/// <summary>
		/// Validate the current state of the page
		/// *
		/// 1. Every signal name must be unique
		/// </summary>
		private bool DialogIsValid()
		{
			var signalNames = new List<string>();

			// Names are compared with default string equality, so case matters. For names A, B, A,
			// the group A counts 2 and the page is invalid, while A and a pass.
			foreach (SimpleSignalViewModel signal in Signals)
			{
				// One empty or null name invalidates the page before duplicates are checked.
				if (string.IsNullOrEmpty(signal.Name)) return false;
				signalNames.Add(signal.Name);
			}

			//check for duplicates
			if (signalNames.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList().Count > 0)
				return false;
			return true;
		}

		#endregion
	}
}
