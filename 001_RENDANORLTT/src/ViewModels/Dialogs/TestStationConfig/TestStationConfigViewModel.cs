/*
 * Backs a dialog that assigns each test station a project, test order, DUT, DUT type, test group,
 * cable id, temperature chamber id and vibration axis. The constructor calls Model.Dispose when no
 * station is running. It then gives each idle station the Model as its ConfigContext, restores
 * that station's values from its active order, and fills five lazily built item containers from
 * the database and CSV files. Property setters write a choice to the stations in
 * TestStationSelection, or only to SelectedTestStation for DUT and cable, then refresh assigned
 * lists, group definitions and bindings. Sub-dialogs for projects, DUTs, cables and chambers queue
 * deletions and update Model and containers, and OnApply runs the deletions, commits idle
 * stations, saves the model and rewrites the cable and chamber CSV files.
 */
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.Services.DeleteDataService;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.GenericList;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemController;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemContainer;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationScanner;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.ViewModels.TestGroup;
using RENDANOR.LTT.ViewModels.TestStation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Threading;
using RENDANOR.LTT.Resources;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{
	using TestGroup = RENDANOR.LTT.Model.EF.TestGroup;

	public class TestStationConfigViewModel : DialogViewModelBase
	{
		/// <summary>
		/// Always the first element of TestStationSelection, because
		/// TestStationConfigSelectionChanged sets it that way. Every single-value getter below
		/// reads from this station.
		/// </summary>
		private TestStationViewModel selectedTestStation;

		/// <summary>
		/// Backing value for SelectionCount. The getter can report 0 instead while a selected
		/// station is running.
		/// </summary>
		private int selectionCount;

		#region Commands

		/// <summary>
		/// Each command field stays null until its property is first read, then the created
		/// instance is reused.
		/// </summary>
		private IUiCommand swapDutCommand;

		private IUiCommand swapDutAndCablCommand;

		private IUiCommand _scanerCommand;

		private DelegateCommand configProjectIdsCommand;

		private DelegateCommand configDutsCommand;

		private DelegateCommand saveCommand;

		private DelegateCommand loadCommand;

		private DelegateCommand configCableIdsCommand;

		private DelegateCommand configTempChamberIdsCommand;

		private DelegateCommand _jumpToNextRowCommand;

		#endregion Commands

		#region Containers

		/// <summary>
		/// Each container keeps available items, assigned items and an ItemOnTop entry. The lazy
		/// properties at the end of the class set ItemOnTop to the entry named
		/// LttConfigModel.NoValueString.
		/// </summary>
		private ProjectIdsContainer projectIdsContainer;

		private TestOrderIdsContainer testOrderIdsContainer;

		private DutsContainer dutsContainer;

		private ItemsContainer<string> cableIdsContainer;

		private ItemsContainer<string> tempChamberIdsContainer;

		#endregion Containers

		#region Public Properties

		public bool IsScannerEnabled
		{
			get
			{
				// Reads the same flag that CanScan uses for ScannerCommand.
				return GlobalConfig.MainConfig.ScannerSettings.HasScanner;
			}
		}

		public TestGroupCollection TestGroups { get; private set; }

		public TestStationCollection TestStations { get; private set; }

		public bool AllStationsNotRunning
		{
			get
            {
				// Also true when TestStations is empty.
				return !TestStations.Any(x => x.IsRunning);
			}
		}

		public ObservableCollection<ItemListBase<TestOrder>> AvailableProjectIds
		{
			// Goes through the ProjectIdsContainer getter, which rebuilds every project's child
			// test order names on each read.
			get { return ProjectIdsContainer.ItemsList; }
		}

		public ObservableCollection<ItemListBase<TestOrder>> AvailableTestOrderIds
		{
			get { return TestOrderIdsContainer.ItemsList; }
		}

		public ObservableCollection<ItemListBase<DUT>> AvailableDUTs
		{
			get { return DutsContainer.ItemsList; }
		}

		public ObservableCollection<DutType> AvailableDutTypes { get; set; }

		public ObservableCollection<TestGroup> AvailableTestGroups { get; set; }

		public ObservableCollection<ItemListBase<string>> AvailableCableIds
		{
			get { return CableIdsContainer.ItemsList; }
		}

		public ObservableCollection<ItemListBase<string>> AvailableTempChamberIds
		{
			get { return tempChamberIdsContainer.ItemsList; }
		}

		public ObservableCollection<string> AvailableVibrationAxes { get; set; }

		/// <summary>
		/// The order of this collection matters. The swap commands only touch elements 0 and 1, and
		/// element 0 becomes SelectedTestStation.
		/// </summary>
		public ObservableCollection<TestStationViewModel> TestStationSelection { get; set; }

		public TestStationViewModel SelectedTestStation
		{
			get
			{
				return selectedTestStation;
			}
			set
			{
				if (selectedTestStation != value)
				{
					selectedTestStation = value;
					// Raises change notifications for every per-station property, so the editors
					// show the newly selected station's values.
					UpdateAllValues();
				}
			}
		}

		/// <summary>
		/// Indices into TestStations. DeselectStation saves them before a sub-dialog opens and
		/// SelectStation restores them afterwards.
		/// </summary>
		private List<int> SelectedStations = new List<int>();

		/// <summary>
		/// The position of SelectedTestStation in TestStations, or -1 when nothing was selected.
		/// </summary>
		private int LastSelectedStationIndex { get; set; }

		public int SelectionCount
		{
			get
			{
				// Any running station in the selection forces 0, whatever selectionCount holds.
				// The setter only notifies when selectionCount changes, so a station starting to
				// run does not raise a notification by itself.
				if (TestStationSelection.Any(x => x.TestStationState == TestStationState.RUNNING))
				{
					return 0;
				}
				else
				{
					return selectionCount;
				}
			}
			set
			{
				if (selectionCount != value)
				{
					selectionCount = value;
					OnPropertyChanged("SelectionCount");
				}
			}
		}

		public ItemListBase<TestOrder> ProjectId
		{
			get
			{
				if (IsAnyStationSelected())
				{
					return ProjectIdsContainer.GetItem(SelectedTestStation.ProjectId);
				}
				else
				{
					return null;
				}
			}
			set
			{
				if (value != null)
				{
					// The name is stripped of forbidden characters before it is copied into
					// QualificationName and checked for newness, so "A/B" is stored and compared
					// as "AB".
					RemoveInvalidCharacters(value);
					value.Item.QualificationName = value.ItemName;
					if (ProjectIdsContainer.IsAnewItem(value))
					{
						ProjectIdsContainer.AddItem(value.Item);
					}
					// Writes the project to every selected station. A station set to the top entry
					// loses its whole order row, and a station whose cable is also used elsewhere
					// gets its cable reset.
					UpdateProjectIdFromSelectedTestStations(value);
					UpdateAssignedCableIds();
					OnPropertyChanged("ProjectId");
					OnPropertyChanged("AvailableProjectIds");
					// Group definitions are rebuilt because a row reset can change which stations
					// count as configured.
					UpdateGroupDefinitions();
					UpdateAllValues();
				}
			}
		}

		public ItemListBase<TestOrder> TestOrderId
		{
			get
			{
				if (IsAnyStationSelected())
				{
					return TestOrderIdsContainer.GetItem(SelectedTestStation.TestOrderId);
				}
				else
				{
					return null;
				}
			}
			set
			{
				if (value != null)
				{
					// Same sequence as the ProjectId setter, but the cleaned name goes into
					// TestOrderName.
					RemoveInvalidCharacters(value);
					value.Item.TestOrderName = value.ItemName;
					if (TestOrderIdsContainer.IsAnewItem(value))
					{
						TestOrderIdsContainer.AddItem(value.Item);
					}
					UpdateTestOrderIdFromSelectedTestStations(value);
					UpdateAssignedCableIds();
					OnPropertyChanged("TestOrderId");
					OnPropertyChanged("AvailableTestOrderIds");
					UpdateGroupDefinitions();
					UpdateAllValues();
				}
			}
		}

		public DutItemList DUT
		{
			get
			{
				if (IsAnyStationSelected())
				{
					return DutsContainer.GetItem(SelectedTestStation.DUT);
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Only SelectedTestStation receives the DUT. NewSelectedDutIsValid throws when
				// another station already holds the same non-empty DUT, and that exception leaves
				// this setter.
				if (IsAnyStationSelected() && NewSelectedDutIsValid(value))
				{
					RemoveInvalidCharacters(value);
					value.Item.Name = value.ItemName;
					if (DutsContainer.IsAnewItem(value.Item))
					{
						DutsContainer.AddItem(value.Item);
					}
					// The station takes the Item of the entry the container returns for the chosen
					// DUT, so a name already in the container maps to that existing entry.
					SelectedTestStation.DUT = DutsContainer.GetItem(value.Item).Item;
					// The assigned list is rebuilt from all stations so it reflects the new
					// assignment and releases the old DUT.
					DutsContainer.ReplaceAssignedItems(GetAssignedDuts());
					// Choosing the top (empty) DUT clears the project, order, cable, chamber and
					// axis of the selected station. Its DUT type and group are kept.
					if (DutAssignmentIsEmpty())
					{
						ClearTestOrderRow(SelectedTestStation);
					}
					UpdateGroupDefinitions();
					UpdateAssignedCableIds();
					UpdateAllValues();
					OnPropertyChanged("AvailableDUTs");
				}
			}
		}

		public DutType DutType
		{
			get
			{
				if (SelectedTestStation != null)
				{
					return SelectedTestStation.DutType;
				}
				else
				{
					return null;
				}
			}
			set
			{
				if (value != null)
				{
					foreach (TestStationViewModel station in TestStationSelection)
					{
						station.DutType = value;
						// A type named TXT_NONE1 clears the order row of each selected station it
						// is applied to.
						if (value.Name.Equals(Resources.Resources.TXT_NONE1))
						{
							ClearTestOrderRow(station);
						}
					}
					UpdateAssignedCableIds();
					UpdateAllValues();
					OnPropertyChanged("DutType");
				}
			}
		}

		public TestGroup TestGroup
		{
			get
			{
				if (SelectedTestStation != null)
				{
					return SelectedTestStation.TestGroup;
				}
				else
				{
					return null;
				}
			}
			set
			{
				if (value != null)
				{
					foreach (TestStationViewModel station in TestStationSelection)
					{
						station.TestGroup = value;
						// As with DutType, choosing a group named TXT_NONE1 resets the order row
						// on every selected station.
						if (value.Name.Equals(Resources.Resources.TXT_NONE1))
						{
							ClearTestOrderRow(station);
						}
					}
					UpdateGroupDefinitions();
					UpdateAssignedCableIds();
					UpdateAllValues();
					OnPropertyChanged("TestGroup");
				}
			}
		}

		public CableIdItemList CableId
		{
			get
			{
				if (IsAnyStationSelected())
				{
					// The cast holds because the lazy CableIdsContainer getter always creates an
					// ItemContainer.CableIdsContainer.
					return ((ItemContainer.CableIdsContainer)CableIdsContainer).GetItem(SelectedTestStation.CableId);
				}
				else
				{
					return null;
				}
			}
			set
			{
				// A cable already used by another station makes NewSelectedCableIdIsValid return
				// false without an exception. Example: station 2 holds "Cable_3", so choosing
				// "Cable_3" on station 1 leaves station 1 unchanged and raises no notification.
				if (IsAnyStationSelected() && NewSelectedCableIdIsValid(value))
				{
					RemoveInvalidCharacters(value);
					// The cleaned display name becomes the stored value, so the item and its name
					// match before the container lookup.
					value.Item = value.ItemName;
					if (((ItemContainer.CableIdsContainer)CableIdsContainer).IsANewItem(value.Item))
					{
						CableIdsContainer.AddItem(value.Item);
						OnPropertyChanged("AvailableCableIds");
					}
					// Only SelectedTestStation changes, even when several stations are selected.
					SelectedTestStation.CableId = ((ItemContainer.CableIdsContainer)CableIdsContainer).GetItem(value.ItemName).ItemName;
					UpdateAssignedCableIds();
					OnPropertyChanged("CableId");
				}
			}
		}

		public TempChamberIdItemList TempChamberId
		{
			get
			{
				if (IsAnyStationSelected())
				{
					return ((ItemContainer.TempChamberIdsContainer)TempChamberIdsContainer).GetItem(SelectedTestStation.TempChamberId);
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Unlike cables, chamber ids are not checked against other stations. One chamber
				// can sit on any number of stations, and it is written to every selected station.
				if (value != null)
				{
					RemoveInvalidCharacters(value);
					value.Item = value.ItemName;
					if (((ItemContainer.TempChamberIdsContainer)TempChamberIdsContainer).IsANewItem(value.Item))
					{
						tempChamberIdsContainer.AddItem(value.Item);
						OnPropertyChanged("AvailableTempChamberIds");
					}
					foreach (TestStationViewModel station in TestStationSelection)
					{
						station.TempChamberId = ((ItemContainer.TempChamberIdsContainer)TempChamberIdsContainer).GetItem(value.ItemName).ItemName;
					}
					OnPropertyChanged("TempChamberId");
				}
			}
		}

		public string VibrationAxis
        {
			get
            {
				if(SelectedTestStation != null)
                {
					return SelectedTestStation.VibrationAxis;
                } 
				else
                {
					return null;
                }
            }
			set
            {
				// A null axis is ignored. Any other string is written to all selected stations
				// without being checked against AvailableVibrationAxes.
				if(value != null)
                {
                    foreach (TestStationViewModel station in TestStationSelection)
                    {
                        station.VibrationAxis = value;
                    }
					OnPropertyChanged("VibrationAxis");
				}
            }
        }

		#endregion Public Properties

		#region Commands

		public IUiCommand SwapDutCommand
		{
			get
			{
				if (swapDutCommand == null)
				{
					swapDutCommand = new UiCommand(Resources.Resources.TXT_SWAP_DUT,
												   Resources.Resources.TXT_SWAP_DUT,
												   new DelegateCommand((param) =>
												   {
													   SwapDut();
												   }));
				}
				return swapDutCommand;
			}
		}

		private void SwapDut()
		{
			// With fewer than two selected stations nothing happens. With more than two, only the
			// first two are swapped.
			if (AtLeastTwoStationsSelected())
			{
				SwapTestOrders();
				CorrectDutStationAssignments();
				SwapCableIds();
				SwapVibrationAxis();
			}
		}

		private bool AtLeastTwoStationsSelected()
		{
			return TestStationSelection.Count() >= 2;
		}

		private void SwapTestOrders()
		{
			// The whole ActiveTestOrder objects are exchanged. Each station's project, order and
			// related values follow the order, and the later steps then correct DUT assignment and
			// group.
			TestOrder firstOrder = TestStationSelection[0].ActiveTestOrder;
			TestOrder secondOrder = TestStationSelection[1].ActiveTestOrder;
			TestStationSelection[0].ActiveTestOrder = secondOrder;
			TestStationSelection[1].ActiveTestOrder = firstOrder;
		}

		private void CorrectDutStationAssignments()
		{
			// Both groups are read before the AssignDut calls, then written crosswise afterwards.
			TestGroup firstGroup = TestStationSelection[0].TestGroup;
			TestGroup secondGroup = TestStationSelection[1].TestGroup;
			// Each station's DUT is read after SwapTestOrders and re-registered in the data
			// context under that station's own TestStationIndex.
			TestStationSelection[0].DataContext.AssignDut(TestStationSelection[0].DUT, TestStationSelection[0].TestStationIndex);
			TestStationSelection[1].DataContext.AssignDut(TestStationSelection[1].DUT, TestStationSelection[1].TestStationIndex);
			TestStationSelection[0].TestGroup = secondGroup;
			TestStationSelection[1].TestGroup = firstGroup;
		}

		private void SwapCableIds()
		{
			string firstCableId = TestStationSelection[0].CableId;
			string secondCableId = TestStationSelection[1].CableId;
			TestStationSelection[0].CableId = secondCableId;
			TestStationSelection[1].CableId = firstCableId;
		}

		private void SwapVibrationAxis()
        {
			string firstVibrationAxis = TestStationSelection[0].VibrationAxis;
			string secondVibrationAxis = TestStationSelection[1].VibrationAxis;
			TestStationSelection[0].VibrationAxis = secondVibrationAxis;
			TestStationSelection[1].VibrationAxis = firstVibrationAxis;
		}

		public IUiCommand SwapDutAndCableCommand
		{
			get
			{
				if (swapDutAndCablCommand == null)
				{
					swapDutAndCablCommand = new UiCommand(Resources.Resources.TXT_SWAP_DUT_CABLE,
														   Resources.Resources.TXT_SWAP_DUT_CABLE,
														   new DelegateCommand((param) =>
														   {
															   SwapDutAndCable();
														   }));
				}
				return swapDutAndCablCommand;
			}
		}

		/// <summary>
		/// Cable id and vibration axis belong to the test order, so swapping the orders moves them
		/// with the DUT. SwapDut swaps them back, so with it they stay at their stations.
		/// </summary>
		private void SwapDutAndCable()
		{
			if (AtLeastTwoStationsSelected())
			{
				SwapTestOrders();
				CorrectDutStationAssignments();
			}
		}

		public IUiCommand ScannerCommand
		{
			get
			{
				if (_scanerCommand == null)
				{
					// The caption and tooltip are the literal "Scanner", not resource strings.
					_scanerCommand = new UiCommand("Scanner",
												   "Scanner",
												   new DelegateCommand(OnScan, CanScan));
				}
				return _scanerCommand;
			}
		}

		private void OnScan(object obj)
		{
			// Stations are deselected before the scan dialog and reselected after it, however the
			// dialog closes.
			LastSelectedStationIndex = DeselectStation();

			// The scan dialog gets DUT and cable lists without the top (empty) entry.
			TestStationScanViewModel viewModel = new TestStationScanViewModel(TestStations, CableIdsContainer.ItemsListNoItemOnTop, DutsContainer.ItemsListNoItemOnTop);
			bool? result = ServiceLocator.Resolve<IDialogService>().ShowDialog(this, viewModel);
			if (result.HasValue && result.Value)
			{
				OnSuccesfullScan(viewModel.Devices, viewModel.DutItems, viewModel.CableItems);
			}

			SelectStation(LastSelectedStationIndex);
		}

		private void OnSuccesfullScan(ObservableCollection<TestStationConfigScanResult> devices, List<ItemListBase<DUT>> dutItems, List<ItemListBase<string>> cableItems)
		{
			// DUT items from the scan are written to the model first, so GetAvailableDuts further
			// down reads the updated DUT list.
			DutItemDbController dutController = new DutItemDbController(Model);
			dutController.UpdateModel(dutItems);

			// Model test orders whose cable is missing from the scanned list have their CableId
			// blanked.
			UpdateCableIdsInModel(cableItems);

			DutsContainer.ClearAssignedItems();
			CableIdsContainer.ClearAssignedItems();

			// Every station is reset to the empty DUT and cable before scan results are applied. A
			// station not found in the scan therefore ends up with neither.
			ClearDutAndCableForAllStations();

			DutsContainer.ReplaceAvailableItems(GetAvailableDuts());
			// The available cables come straight from the scan result, while the DUTs are reread
			// from the model.
			CableIdsContainer.ReplaceAvailableItems(new ObservableCollection<ItemListBase<string>>(cableItems));

			UpdateDutAndCableForAllStations(devices);

			OnPropertyChanged("AvailableDUTs");
			OnPropertyChanged("AvailableCableIds");
			UpdateAllValues();
			UpdateGroupDefinitions();
		}

		private void ClearDutAndCableForAllStations()
		{
			foreach (TestStationViewModel station in TestStations)
			{
				station.DUT = DutsContainer.ItemOnTop.Item;
				station.CableId = CableIdsContainer.ItemOnTop.Item;
			}
		}

		private void UpdateDutAndCableForAllStations(ObservableCollection<TestStationConfigScanResult> devices)
		{
			foreach (TestStationConfigScanResult device in devices)
			{
				// Scan results are matched to stations by display index, not TestStationIndex. A
				// result whose id matches no station is skipped.
				TestStationViewModel station = GetStationWithDisplayIndex(device.StationId);
				if (station != null)
				{
					SetDutToStation(device.DUT.Name, station);
					SetCableToStation(device.Cable.Name, station);
				}
			}
		}

		private TestStationViewModel GetStationWithDisplayIndex(int stationId)
		{
			return TestStations.Where(x => x.TestStationDisplayIndex == stationId).FirstOrDefault();
		}

		private void SetDutToStation(string dutName, TestStationViewModel station)
		{
			// An empty or blank scanned name leaves the station at the empty DUT set by
			// ClearDutAndCableForAllStations.
			if (string.IsNullOrWhiteSpace(dutName))
			{
				return;
			}

			// A DUT carrying only the scanned name is used for the lookup. If the container
			// considers it new it is added, and the station gets the Item of the entry GetItem
			// returns.
			DUT newDut = new DUT
			{
				Name = dutName
			};
			if (DutsContainer.IsAnewItem(newDut))
			{
				DutsContainer.AddItem(newDut);
			}
			station.DUT = DutsContainer.GetItem(newDut).Item;
			// The assigned list is rebuilt after each station, so lookups for the next scan result
			// see this assignment.
			DutsContainer.ReplaceAssignedItems(GetAssignedDuts());
		}

		private void SetCableToStation(string cableId, TestStationViewModel station)
		{
			if (string.IsNullOrWhiteSpace(cableId))
			{
				return;
			}

			if (((ItemContainer.CableIdsContainer)CableIdsContainer).IsANewItem(cableId))
			{
				CableIdsContainer.AddItem(cableId);
			}

			// The station stores the entry's Item string rather than the scanned text.
			station.CableId = ((ItemContainer.CableIdsContainer)CableIdsContainer).GetItem(cableId).Item;
			CableIdsContainer.ReplaceAssignedItems(GetAssignedCableIds());
		}

		private bool CanScan(object obj)
		{
			return GlobalConfig.MainConfig.ScannerSettings.HasScanner;
		}

		public DelegateCommand ConfigProjectIdsCommand
		{
			get
			{
				if (configProjectIdsCommand == null)
				{
					configProjectIdsCommand = new DelegateCommand((param) =>
					{
						ShowProjectIdsConfig();
					});
				}
				return configProjectIdsCommand;
			}
		}

		private void ShowProjectIdsConfig()
		{
			// The current selection is saved before the dialog and restored on every exit path
			// below.
			LastSelectedStationIndex = DeselectStation();
			GenericListDisplayData displayData = new GenericListDisplayData(Resources.Resources.TXT_APP_NAME,
																			Resources.Resources.TXT_AUTO_GENERATE_PROJECT_IDS,
																			"Project",
																			Resources.Resources.TXT_PROJECT_DEL_WARNING,
																			Resources.Resources.TXT_PROJECT_MANAGER);
			ProjectIdsConfigViewModel viewModel = new ProjectIdsConfigViewModel(ProjectIdsContainer.ItemsListNoItemOnTop, displayData);
			bool? result = ServiceLocator.Resolve<IDialogService>().ShowDialog(this, viewModel);
			if (result != true)
			{
				SelectStation(LastSelectedStationIndex);
				return;
			}
			// The deletions of every applied run of this dialog stay queued until apply.
			// Dictionary.Add throws if a key occurs twice, so ItemsToRemove must not reuse a
			// DeleteOptions key already taken by TestOrdersToRemove.
			foreach (var pair in viewModel.TestOrdersToRemove)
			{
				DeleteOptions options = pair.Key;
				testOrderDeleteData.Add(options, pair.Value);
			}

			foreach (var pair in viewModel.ItemsToRemove)
			{
				// Removing a project queues every model test order with the same
				// QualificationName. Example: project "P1" with orders "T1" and "T2" in the model
				// queues two copies under that project's DeleteOptions.
				List<TestOrder> ordersInProjectToDelete = pair.Value.Select(x => x.Item).ToList();
				List<TestOrder> allOrdersToDelete = new List<TestOrder>();
				foreach (var order in ordersInProjectToDelete)
				{
					foreach (var otherOrder in Model.TestOrders.Where(x => x.QualificationName.Equals(order.QualificationName)).ToList())
					{
						allOrdersToDelete.Add(new TestOrder(otherOrder, true));
					}
				}
				testOrderDeleteData.Add(pair.Key, allOrdersToDelete);
			}


			// The project controller receives the dialog's full resulting list, not only the
			// changes.
			ProjectIdsItemDbController projectController = new ProjectIdsItemDbController(Model);
			projectController.UpdateModel(viewModel.Items);

			TestOrderIdsItemDbController orderController = new TestOrderIdsItemDbController(Model);
			// The order controller receives every order queued in testOrderDeleteData, including
			// orders queued by earlier accepted runs of this dialog.
			orderController.UpdateModel(testOrderDeleteData.SelectMany(x => x.Value).ToList());

			// Passes the container its own list, which refreshes it in place with the current
			// entries.
			TestOrderIdsContainer.ReplaceAvailableItems(TestOrderIdsContainer.ItemsList);

			ProjectIdsContainer.ReplaceAvailableItems(viewModel.Items);

			// Resets stations whose project or order is no longer known, after the containers are
			// updated.
			UpdateTestStationConfiguration();

			OnPropertyChanged("AvailableProjectIds");
			OnPropertyChanged("AvailableTestOrderIds");
			OnPropertyChanged("AvailableDUTs");
			OnPropertyChanged("AvailableCableIds");
			OnPropertyChanged("AvailableTempChamberIds");
			UpdateAllValues();
			UpdateGroupDefinitions();
			SelectStation(LastSelectedStationIndex);
		}

		public DelegateCommand ConfigDutsCommand
		{
			get
			{
				if (configDutsCommand == null)
				{
					configDutsCommand = new DelegateCommand((param) =>
					{
						ShowDutConfig();
					});
				}
				return configDutsCommand;
			}
		}

		/// <summary>
		/// Deletion requests grouped by DeleteOptions. Only DeleteEntities reads them, and only
		/// OnApply calls it, so queued deletions never run if the dialog closes without Apply.
		/// </summary>
		private Dictionary<DeleteOptions, List<TestOrder>> testOrderDeleteData = new Dictionary<DeleteOptions, List<TestOrder>>();
		/// <summary>
		/// Like testOrderDeleteData, this dictionary is never reset. Entries accumulate across
		/// repeated DUT dialogs, and a second run with an equal DeleteOptions key throws in Add.
		/// </summary>
		private Dictionary<DeleteOptions, List<DUT>> dutDeleteData = new Dictionary<DeleteOptions, List<DUT>>();

		private void ShowDutConfig()
		{
			LastSelectedStationIndex = DeselectStation();

			GenericListDisplayData displayData = new GenericListDisplayData(Resources.Resources.TXT_APP_NAME,
																			Resources.Resources.TXT_AUTO_GENERATE_DUTS,
																			"DUT",
																			Resources.Resources.TXT_DUT_DEL_WARNING,
																			Resources.Resources.TXT_DUT_NAMES);
			DutConfigViewModel viewConfigModel = new DutConfigViewModel(DutsContainer.ItemsListNoItemOnTop, displayData);
			bool? result = ServiceLocator.Resolve<IDialogService>().ShowDialog(this, viewConfigModel);
			if (result != true)
			{
				SelectStation(LastSelectedStationIndex);
				return;
			}

			// The controller is created first but only used after station DUTs have been
			// reconciled further down.
			DutItemDbController controller = new DutItemDbController(Model);
			foreach (var pair in viewConfigModel.ItemsToRemove)
			{
				List<DUT> dutsToDelete = new List<DUT>();
				foreach (DUT dut in pair.Value.Select(x => x.Item))
				{
					// Each queued DUT is built with new DUT(dut) before controller.UpdateModel
					// runs. DeleteEntities later reads its TestOrders, DutType, Name and
					// TestStationIndex.
					dutsToDelete.Add(new DUT(dut));
				}
				dutDeleteData.Add(pair.Key, dutsToDelete);
			}

			// Stations holding a DUT that is missing from the dialog's list are reset before the
			// model is updated.
			UpdateDutsInTestStationConfiguration(viewConfigModel.Items);
			controller.UpdateModel(viewConfigModel.Items);
			// Rebuilds both the assigned and available DUT lists from the model and stations.
			LoadAvailableDUTs();
			UpdateAllValues();
			UpdateGroupDefinitions();
			SelectStation(LastSelectedStationIndex);
		}

		public DelegateCommand SaveCommand
		{
			get
			{
				if (saveCommand == null)
				{
					saveCommand = new DelegateCommand((param) =>
					{
						SaveConfig();
					});
				}
				return saveCommand;
			}
		}

		private void SaveConfig()
		{
			string terstStationFilePath = "";
			ISaveFileDialog dialog = SaveFileDialog;
			// CheckFileExists is off so a new file name can be chosen.
			dialog.CheckFileExists = false;
			dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			dialog.FileName = "F11_config";
			dialog.DefaultExt = ".xml";
			dialog.Filter = "config file (*.xml)|*.xml";

			bool? result = DialogService.ShowSaveFileDialog(dialog);

			if (result != true)
			{
				return;
			}

			terstStationFilePath = dialog.FileName;

			// One entry per station, in TestStations order. The DUT, DUT type and group are stored
			// by name only, so LoadConfig must resolve them by name again.
			LttTestStationsConfig LttTestStationConfig = new LttTestStationsConfig();

            foreach (TestStationViewModel station in TestStations)
            {
				LttTestStationConfig testStationConfig = new LttTestStationConfig
                {
                    DisplayIndex = station.TestStationDisplayIndex,
                    ProjectID = station.ProjectId,
                    TestOrderId = station.TestOrderId,
                    DutName = station.DUT.Name,
                    DutType = station.DutType.Name,
                    Group = station.TestGroup.Name,
                    CableId = station.CableId,
                    TempChamberId = station.TempChamberId,
					VibrationAxis = station.VibrationAxis
                };
                LttTestStationConfig.TestStations.Add(testStationConfig);
            }

            // GlobalConfig.Save writes the collected stations to the path chosen in the dialog.
            GlobalConfig.Save(terstStationFilePath, LttTestStationConfig);
        }

		public DelegateCommand LoadCommand
		{
			get
			{
				if (loadCommand == null)
				{
					loadCommand = new DelegateCommand((param) =>
					{
						LoadConfig();
					});
				}
				return loadCommand;
			}
		}

		private void LoadConfig()
		{
			IOpenFileDialog dialog = OpenFileDialog;
			dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			dialog.DefaultExt = ".xml";
			dialog.Filter = "config file (*.xml)|*.xml";

            bool? result = DialogService.ShowOpenFileDialog(dialog);

			if(result != true)
            {
				return;
            }

			LttTestStationsConfig testStationConfig;
			// The file is loaded before the confirmation. The ask box only appears when there are
			// stations, otherwise result is still true from the open dialog and loading continues.
			testStationConfig = GlobalConfig.Load<LttTestStationsConfig>(dialog.FileName, true);
			if (TestStations.Count > 0)
            {
				result = ServiceLocator.Resolve<IDialogService>().ShowAskBox(Resources.Resources.TXT_LOAD_CONFIG,
																			Resources.Resources.TXT_LOAD_CONFIG_WARNING,
																			false);
            }

			if(result != true)
            {
				return;
            }

			List<string> stationInformationError = new List<string>();
            // An invalid station is skipped with its error; the later stations are still applied
            // and every invalid one is reported.
            foreach (var station in testStationConfig.TestStations)
            {
				// Each configured station is matched by DisplayIndex and validated in a fixed
				// order: station, DUT type by name, group by name. The first failure adds one
				// error line and skips that station.
				TestStationViewModel actualStation = TestStations.Where(x => x.TestStationDisplayIndex == station.DisplayIndex).FirstOrDefault();
				if(actualStation == null)
                {
					stationInformationError.Add(Resources.Resources.TXT_TEST_STATION + station.DisplayIndex.ToString() + ":" + Resources.Resources.TXT_TEST_STATION_NOT_EXIST);
					continue;
                }

				DutType dutType = Model.DutTypes.Where(x => x.Name == station.DutType).FirstOrDefault();
				if(dutType == null)
                {
					stationInformationError.Add(Resources.Resources.TXT_TEST_STATION + station.DisplayIndex.ToString() + ":" + Resources.Resources.TXT_DUTTYPE_NOT_EXIST);
					continue;
                }

				TestGroup testGroup = Model.TestGroups.Where(x => x.Name == station.Group).FirstOrDefault();
				if(testGroup == null)
                {
					stationInformationError.Add(Resources.Resources.TXT_TEST_STATION + station.DisplayIndex + ":" + Resources.Resources.TXT_TEST_GROUP_NOT_EXIST);
					continue;
                }

				int actualStationIndex = TestStations.IndexOf(actualStation);
				// A DUT is looked up by name. If none exists, one is created with the file's type
				// and group, and it is then registered in the model for the station's
				// TestStationIndex.
				DUT actualDut = Model.DUTs.Where(x => x.Name == station.DutName).FirstOrDefault();
				if (actualDut == null)
				{
					actualDut = Model.CreateNewDut(station.DutName, dutType, testGroup);
				}
				Model.AssignDut(actualDut, actualStation.TestStationIndex);
				TestStations[actualStationIndex].DUT = actualDut;
				TestStations[actualStationIndex].TestGroup = testGroup;
				TestStations[actualStationIndex].DutType = dutType;
				TestStations[actualStationIndex].CableId = station.CableId;
				TestStations[actualStationIndex].TempChamberId = station.TempChamberId;
				TestStations[actualStationIndex].VibrationAxis = station.VibrationAxis;
				// DisplayIndex was the lookup key, so this assignment writes back the same value.
				TestStations[actualStationIndex].TestStationDisplayIndex = station.DisplayIndex;
				TestStations[actualStationIndex].ProjectId = station.ProjectID;
				TestStations[actualStationIndex].TestOrderId = station.TestOrderId;
			}
			if(stationInformationError.Count > 0)
            {
				// The message is a header and ":" followed by one line per skipped station, such
				// as TXT_TEST_STATION + "3:" + TXT_DUTTYPE_NOT_EXIST.
				string message = Resources.Resources.TXT_TEST_STATIONS_NOT_IMPORTED + ":" + Environment.NewLine;
                foreach (string info in stationInformationError)
                {
					message += (info + Environment.NewLine);
                }
				ServiceLocator.Resolve<IDialogService>().ShowMessageBox(Resources.Resources.TXT_INVALID + Resources.Resources.TXT_TEST_STATION,
															 message);
			}
        }

		public DelegateCommand ConfigCableIdsCommand
		{
			get
			{
				if (configCableIdsCommand == null)
				{
					configCableIdsCommand = new DelegateCommand((param) =>
					{
						ShowCableIdsConfig();
					});
				}
				return configCableIdsCommand;
			}
		}

		private void ShowCableIdsConfig()
		{
			LastSelectedStationIndex = DeselectStation();

			// The "Cable_" argument is handed to the generic list dialog next to the auto-generate
			// text; the project and chamber dialogs pass "Project" and "Clima_" in the same place.
			GenericListDisplayData displayData = new GenericListDisplayData(Resources.Resources.TXT_APP_NAME,
																			Resources.Resources.TXT_AUTO_GENERATE_CABLEIDS,
																			"Cable_",
																			Resources.Resources.TXT_CABLE_DEL_WARNING,
																			Resources.Resources.TXT_CABLE_IDS);
			CableIdsConfigViewModel viewConfigModel = new CableIdsConfigViewModel(CableIdsContainer.ItemsListNoItemOnTop, displayData);
			bool? result = ServiceLocator.Resolve<IDialogService>().ShowDialog(this, viewConfigModel);
			if (result != true)
			{
				SelectStation(LastSelectedStationIndex);
				return;
			}

			// The model's test orders are cleaned before the stations, and the assigned list is
			// rebuilt only after stations are reset, so removed cables do not stay marked as
			// assigned.
			UpdateCableIdsInModel(viewConfigModel.Items);
			UpdateCableIdsInTestStationConfiguration(viewConfigModel.Items);

			CableIdsContainer.ClearAssignedItems();
			CableIdsContainer.ReplaceAvailableItems(viewConfigModel.Items);
			CableIdsContainer.ReplaceAssignedItems(GetAssignedCableIds());

			OnPropertyChanged("AvailableCableIds");
			SelectStation(LastSelectedStationIndex);
		}

		public DelegateCommand ConfigTempChamberIdsCommand
		{
			get
			{
				if (configTempChamberIdsCommand == null)
				{
					configTempChamberIdsCommand = new DelegateCommand((param) =>
					{
						ShowTempChamberIdsConfig();
					});
				}
				return configTempChamberIdsCommand;
			}
		}

		private void ShowTempChamberIdsConfig()
		{
			LastSelectedStationIndex = DeselectStation();

			GenericListDisplayData displayData = new GenericListDisplayData(Resources.Resources.TXT_APP_NAME,
																			Resources.Resources.TXT_AUTO_GENERATE_TEMPCHAMBER_IDS,
																			"Clima_",
																			Resources.Resources.TXT_TEMPCHAMBER_DEL_WARNING,
																			Resources.Resources.TXT_TEMPCHAMBER_IDS);
			TempChamberIdsConfigViewModel viewConfigModel = new TempChamberIdsConfigViewModel(TempChamberIdsContainer.ItemsListNoItemOnTop, displayData);
			bool? result = ServiceLocator.Resolve<IDialogService>().ShowDialog(this, viewConfigModel);
			if (result != true)
			{
				SelectStation(LastSelectedStationIndex);
				return;
			}

			// Same flow as for cables, but the chamber container's assigned items are not rebuilt.
			UpdateTempChamberIdsInModel(viewConfigModel.Items);
			UpdateTempChamberIdsInTestStationConfiguration(viewConfigModel.Items);

			TempChamberIdsContainer.ReplaceAvailableItems(viewConfigModel.Items);

			OnPropertyChanged("AvailableTempChamberIds");
			SelectStation(LastSelectedStationIndex);
		}

		private int DeselectStation()
		{
			// -1 signals "no selection" to SelectStation. SelectedStations then keeps its previous
			// contents but is not used.
			int lastSelectedStationIndex = -1;
			if (SelectedTestStation != null)
			{
				lastSelectedStationIndex = TestStations.IndexOf(SelectedTestStation);
				SelectedStations.Clear();
				foreach (TestStationViewModel testStation in TestStationSelection)
				{
					SelectedStations.Add(TestStations.IndexOf(testStation));
				}

				// Clearing fires TestStationConfigSelectionChanged, which sets SelectedTestStation
				// to null while a sub-dialog is open.
				TestStationSelection.Clear();
			}
			return lastSelectedStationIndex;
		}

		private void SelectStation(int lastSelectedStationIndex)
		{
			if (lastSelectedStationIndex != -1)
			{
				// Each Add fires the selection handler. The last line then restores the station
				// that was SelectedTestStation, which was element 0 before deselection.
				foreach (int selection in SelectedStations)
				{
					TestStationSelection.Add(TestStations[selection]);
				}
				SelectedTestStation = TestStations[lastSelectedStationIndex];
			}
		}

		#endregion Commands

		#region Constructor

		public TestStationConfigViewModel(TestStationCollection testStations, TestGroupCollection testGroups)
		{
			TestStations = testStations;
			TestGroups = testGroups;
			DisplayName = Resources.Resources.TXT_TEST_CONFIG;

			// Loading the model and containers happens before the selection collection is created
			// and its handler attached.
			Update();
			InitializeTestStationSelection();

			// Apply is disabled when no station is idle, which includes an empty station list.
			// OnApply only commits stations that are not running.
			if(!TestStations.Any(x => !x.IsRunning))
            {
				DisableApplyButton();
            }
		}

		public DelegateCommand JumpToNextRowCommand
		{
			get
			{
				if (_jumpToNextRowCommand == null)
				{
					_jumpToNextRowCommand = new DelegateCommand((param) =>
					{
						JumpToNexRow();
					});
				}
				return _jumpToNextRowCommand;
			}
		}

		private void JumpToNexRow()
		{
			// Runs only for a single selected station whose row RowHasCompletData accepts.
			if(TestStationSelection.Count == 1 && RowHasCompletData())
            {
                if (Application.Current != null)
                {
                    // Queued on the dispatcher at Background priority, so the selection moves
                    // after the current input handling. Example: selecting index 3 of 8 moves the
                    // selection to index 4, while the last station stays selected.
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        int index = TestStations.IndexOf(selectedTestStation);
                        if (index < TestStations.Count - 1)
                        {
                            TestStationSelection.Clear();
                            index++;
                            TestStationSelection.Add(TestStations[index]);
                        }
                    }, DispatcherPriority.Background);
                }
            }
        }


		#endregion Constructor

		#region Public Overrides

		public override bool OnApply()
		{
			// Runs before anything is deleted or saved, so returning false leaves the model
			// untouched.
			string[] tooLongStrings = CheckMaxTestOrderStringLength();
			if(tooLongStrings.Length != 0)
            {
				string message = Resources.Resources.ERR_TOO_LONG_TEST_ORDER_STRING1;
				message += string.Join("\n", tooLongStrings);
				message += Resources.Resources.ERR_TOO_LONG_TEST_ORDER_STRING2;
				ServiceLocator.Resolve<IDialogService>().ShowMessageBox(Resources.Resources.TXT_WARNING,
																		message);
				return false;
            }

			ServiceLocator.Resolve<IDialogService>().SetBusyState();
			Stopwatch stopWatch = new Stopwatch();
			stopWatch.Start();
			// Queued deletions run before station commits and Model.SaveChanges.
			DeleteEntities();

			foreach (TestStationViewModel testStation in TestStations)
			{
				if (!testStation.IsRunning)
				{
					testStation.CommitChanges();
				}
			}

			Model.SaveChanges();
			// The CSV files are written after the model save, from the current available cable and
			// chamber lists.
			WriteCsvChangesToFile();

			stopWatch.Stop();
			Bootstrap.AppLog.Debug("TestStationConfigViewModel.Apply():{0} ms", stopWatch.ElapsedMilliseconds);

			return true;
		}

		#endregion Public Overrides

		#region Protected Overrides

		protected override void Dispose(bool disposing)
		{
			// Detaches stations from the config context and takes every group out of config mode,
			// which UpdateGroupDefinitions turned on.
			if (disposing)
			{
				foreach (TestStationViewModel testStation in TestStations)
				{
					testStation.ConfigContext = null;
				}
				foreach (TestGroupViewModel testGroup in TestGroups)
				{
					testGroup.IsInConfigMode = false;
				}
			}
			base.Dispose(disposing);
		}

		#endregion Protected Overrides

		#region Private Methods

		private void Update()
		{
			if (!IsAnyStationRunning())
			{
				// The model context is only disposed when no station is running.
				DiscardTheModelContext();
			}
			SetTestStationInConfigMode();
			LoadAvailableDataFromDb();
			LoadAvailableDataFromCsv();
		}

		private bool IsAnyStationRunning()
		{
			return TestStations.Any(x => x.IsRunning);
		}

		private void DiscardTheModelContext()
		{
			Model.Dispose();
		}

		private void SetTestStationInConfigMode()
		{
			foreach (TestStationViewModel station in TestStations)
			{
				if (!station.IsRunning)
				{
					// Unsaved values are captured before ConfigContext is replaced, then written
					// back to the station, and only then does its active order enter config mode.
					UnsavedChanges unsavedChanges = GetCurrentUnsavedChanges(station);

					station.ConfigContext = Model;

					ResetUnsavedPropertiesFromOldTestOrder(station, unsavedChanges);

					station.ActiveTestOrder.EnterConfigMode();
				}
			}
		}

		static private UnsavedChanges GetCurrentUnsavedChanges(TestStationViewModel station)
		{
			return new UnsavedChanges(station);
		}

		private void ResetUnsavedPropertiesFromOldTestOrder(TestStationViewModel station, UnsavedChanges unsavedChanges)
		{
			station.ProjectId = unsavedChanges.CurrentOrder.QualificationName;
			station.TestOrderId = unsavedChanges.CurrentOrder.TestOrderName;
			station.CableId = unsavedChanges.CurrentOrder.CableId;
			station.TempChamberId = unsavedChanges.CurrentOrder.TempChamberId;
			station.VibrationAxis = unsavedChanges.CurrentOrder.VibrationAxis;
			// Ids of 0 or less map to the empty DUT and its DUT type and group. Larger ids are
			// resolved with Find in the current model.
			station.DUT = unsavedChanges.CurrentDutId > 0 ? Model.DUTs.Find(unsavedChanges.CurrentDutId) : Model.EmptyDUT;
			station.DutType = unsavedChanges.CurrentDutTypeId > 0 ? Model.DutTypes.Find(unsavedChanges.CurrentDutTypeId) : Model.EmptyDUT.DutType;
			station.TestGroup = unsavedChanges.CurrentGroupId > 0 ? Model.TestGroups.Find(unsavedChanges.CurrentGroupId) : Model.EmptyDUT.TestGroup;
		}

		private void LoadAvailableDataFromDb()
		{
			LoadAvailableProjectIds();
			LoadAvailableTestOrderIds();
			LoadAvailableDUTs();
			AvailableDutTypes = GetAvailableDutTypes();
			AvailableTestGroups = GetAvailableTestGroups();
			LoadAvailableCableIds();
			LoadAvailableTempChamberIds();
			AvailableVibrationAxes = GetAvailableVibrationAxes();
		}

		private void LoadAvailableProjectIds()
		{
			ProjectIdsContainer.ReplaceAvailableItems(GetAvailableProjectIds());
			OnPropertyChanged("AvailableProjectIds");
		}

		private void LoadAvailableTestOrderIds()
		{
			TestOrderIdsContainer.ReplaceAvailableItems(GetAvailableTestOrderIds());
			OnPropertyChanged("AvailableTestOrderIds");
		}

		private void LoadAvailableDUTs()
		{
			// The assigned DUTs are replaced before the available ones.
			DutsContainer.ReplaceAssignedItems(GetAssignedDuts());
			DutsContainer.ReplaceAvailableItems(GetAvailableDuts());
			OnPropertyChanged("AvailableDUTs");
		}

		private void LoadAvailableCableIds()
		{
			// Assigned cables are cleared before being replaced from the stations' current cables.
			CableIdsContainer.ClearAssignedItems();
			CableIdsContainer.ReplaceAssignedItems(GetAssignedCableIds());
			CableIdsContainer.ReplaceAvailableItems(GetAvailableCableIds());
			OnPropertyChanged("AvailableCableIds");
		}

		private void LoadAvailableTempChamberIds()
		{
			TempChamberIdsContainer.ReplaceAvailableItems(GetAvailableTempChamberIds());
			OnPropertyChanged("AvailableTempChamberIds");
		}

		private void LoadAvailableDataFromCsv()
		{
			// One FileHelpers engine reads both the cable and the chamber CSV. A missing file is
			// skipped.
			FileHelpers.FileHelperEngine<ConfigItem> fileEngine = new FileHelpers.FileHelperEngine<ConfigItem>();
			LoadCableIdsFromCsv(fileEngine);
			LoadTempChamberIdsFromCsv(fileEngine);
		}

		private void LoadCableIdsFromCsv(FileHelpers.FileHelperEngine<ConfigItem> fileEngine)
		{
			string cableIdFilePath = GlobalConfig.F11CableIdsPath;
			if (!File.Exists(cableIdFilePath))
			{
				return;
			}

			ConfigItem[] cableIdFiles = fileEngine.ReadFile(cableIdFilePath);
			AddNewItemsToCableIdsContainer(cableIdFiles);
		}

		private void AddNewItemsToCableIdsContainer(ConfigItem[] fileData)
		{
			foreach (ConfigItem id in fileData)
			{
				// Only names not already in AvailableItems are added, so ids from the database
				// keep their entries.
				if (CableIdsContainer.AvailableItems.Find(c => c.Equals(id.ItemName)) == null)
				{
					CableIdsContainer.AddItem(id.ItemName);
				}
			}
		}
		
		private void LoadTempChamberIdsFromCsv(FileHelpers.FileHelperEngine<ConfigItem> fileEngine)
		{
			string TempChamberIdFilePath = GlobalConfig.F11TempChamberIdsPath;
			if (!File.Exists(TempChamberIdFilePath))
			{
				return;
			}

			ConfigItem[] TempChamberIdFiles = fileEngine.ReadFile(TempChamberIdFilePath);
			AddNewItemsToTempChamberIdsContainer(TempChamberIdFiles);
		}

		private void AddNewItemsToTempChamberIdsContainer(ConfigItem[] fileData)
		{
			foreach (ConfigItem id in fileData)
			{
				if (TempChamberIdsContainer.AvailableItems.Find(c => c.Equals(id.ItemName)) == null)
				{
					TempChamberIdsContainer.AddItem(id.ItemName);
				}
			}
		}

		/// <summary>
		/// Collects local order names, puts TXT_NONE1 first if missing, then appends station order
		/// ids not yet listed. Example: model ["T1"], stations ["T1","T9"] gives [TXT_NONE1, "T1",
		/// "T9"], each in config mode.
		/// </summary>
		private List<TestOrder> GetAvailableTestOrderIds()
		{
			var testOrders = Model.GetAllLocalOrderIDs().Select(x => new TestOrder() { TestOrderName = x }).ToList();
			if (testOrders.Where(x => x.TestOrderName.Equals(Resources.Resources.TXT_NONE1)).FirstOrDefault() == null)
			{
				testOrders.Insert(0, new TestOrder { TestOrderName = Resources.Resources.TXT_NONE1 });
			}

			foreach (string testOrder in TestStations.Where(x => x.TestOrderId != Resources.Resources.TXT_NONE1).Select(x => x.TestOrderId).ToList())
			{
				if (testOrders.Where(x => x.TestOrderName.Equals(testOrder)).FirstOrDefault() == null)
				{
					testOrders.Add(new TestOrder { TestOrderName = testOrder });
				}
			}

			for (int i = 0; i < testOrders.Count; i++)
			{
				testOrders[i].EnterConfigMode();
			}

			return testOrders;
		}

		private List<TestOrder> GetAvailableProjectIds()
		{
			// Same construction as for test orders, keyed on QualificationName.
			var projects = Model.GetAllLocalProjectIDs().Select(x => new TestOrder() { QualificationName = x }).ToList();
			if (projects.Where(x => x.QualificationName.Equals(Resources.Resources.TXT_NONE1)).FirstOrDefault() == null)
			{
				projects.Insert(0, new TestOrder { QualificationName = Resources.Resources.TXT_NONE1 });
			}

			foreach (string project in TestStations.Where(x => x.ProjectId != Resources.Resources.TXT_NONE1).Select(x => x.ProjectId).ToList())
			{
				if (projects.Where(x => x.QualificationName.Equals(project)).FirstOrDefault() == null)
				{
					projects.Add(new TestOrder { QualificationName = project });
				}
			}

			for (int i = 0; i < projects.Count; i++)
			{
				projects[i].EnterConfigMode();
			}

			return projects;
		}

		private List<DUT> GetAvailableDuts()
		{
			// The empty DUT is inserted after sorting, so it always sits at index 0.
			var duts = Model.GetAllDuts().OrderBy(x => x.Name, new RENDANOR.Common.NaturalSortComparer()).ToList();
			duts.Insert(0, Model.EmptyDUT);
			return duts;
		}

		private ObservableCollection<DutType> GetAvailableDutTypes()
		{
			var dutTypes = Model.GetAllDutTypes();
			dutTypes.Insert(0, Model.EmptyDUT.DutType);
			return new ObservableCollection<DutType>(dutTypes);
		}

		private ObservableCollection<TestGroup> GetAvailableTestGroups()
		{
			var testGroup = Model.GetAllTestGroups();
			testGroup.Insert(0, Model.EmptyDUT.TestGroup);
			return new ObservableCollection<TestGroup>(testGroup);
		}

		private List<string> GetAvailableCableIds()
		{
			// Collects database cables, TXT_NONE1, station cables and CSV entries, then sorts once
			// more at the end. The position of TXT_NONE1 is therefore decided by the comparer, not
			// by the Insert at index 0.
			var cableIds = Model.GetAllLocalCabelIDs().OrderBy(x => x, new RENDANOR.Common.NaturalSortComparer()).ToList();

			if (!cableIds.Contains(Resources.Resources.TXT_NONE1))
			{
				cableIds.Insert(0, Resources.Resources.TXT_NONE1);
			}

			foreach (string cableId in TestStations.Where(x => x.CableId != Resources.Resources.TXT_NONE1).Select(x => x.CableId).ToList())
			{
				if (!cableIds.Contains(cableId))
				{
					cableIds.Add(cableId);
				}
			}

			string cableIdFilePath = GlobalConfig.F11CableIdsPath;
			if (File.Exists(cableIdFilePath))
			{
				FileHelpers.FileHelperEngine<ConfigItem> fileEngine = new FileHelpers.FileHelperEngine<ConfigItem>();
				ConfigItem[] cableIdFiles = fileEngine.ReadFile(cableIdFilePath);
				foreach (ConfigItem id in cableIdFiles)
				{
					if (cableIds.Find(c => c.Equals(id.ItemName)) == null)
					{
						cableIds.Add(id.ItemName);
					}
				}
			}

			return cableIds.OrderBy(x => x, new RENDANOR.Common.NaturalSortComparer()).ToList();
		}

        private List<string> GetAvailableTempChamberIds()
        {
			// Not sorted. CSV chamber ids are added later by LoadTempChamberIdsFromCsv.
			var tempChamberIds = Model.GetAllLocalTempChamberIDs().ToList();

			if (!tempChamberIds.Contains(Resources.Resources.TXT_NONE1))
			{
				tempChamberIds.Insert(0, Resources.Resources.TXT_NONE1);
			}

			return tempChamberIds;
		}

		private ObservableCollection<string> GetAvailableVibrationAxes()
        {
			// Element 0 (TXT_NONE1) is the reset value that ClearTestOrderRow and
			// UpdateTestStationConfiguration read through AvailableVibrationAxes[0].
			List<string> axes = new List<string>
			{
				Resources.Resources.TXT_NONE1,
				Resources.Resources.TXT_AXIS_X,
				Resources.Resources.TXT_AXIS_Y,
				Resources.Resources.TXT_AXIS_Z
			};
			return new ObservableCollection<string>(axes);
		}

		private void InitializeTestStationSelection()
		{
			SelectionCount = 0;
			TestStationSelection = new ObservableCollection<TestStationViewModel>();
			TestStationSelection.CollectionChanged += TestStationConfigSelectionChanged;
		}

		private void TestStationConfigSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// With an empty selection SelectedTestStation becomes null. Its setter calls
			// UpdateAllValues only when the station actually changes.
			SelectionCount = TestStationSelection.Count();
			SelectedTestStation = TestStationSelection.Count() > 0 ?
								  TestStationSelection[0] : null;
		}

		private void DisableApplyButton()
		{
			ApplyCommand.IsEnabled = false;
		}

		private void UpdateAssignedCableIds()
		{
			List<string> AssignedCableIds = GetAssignedCableIds();
			CableIdsContainer.ReplaceAssignedItems(AssignedCableIds);
			OnPropertyChanged("AvailableCableIds");
		}

		private void UpdateGroupDefinitions()
		{
			foreach (TestGroupViewModel testGroup in TestGroups)
			{
				// AssignedTestStations joins TestStationIndex values, not display indices.
				// Example: stations with index 1 and 4 in a group give "1,4", and a group without
				// stations gets "".
				string[] assignedStations = GetAssignedTestStationsFor(testGroup);
				testGroup.IsInConfigMode = true;
				testGroup.AssignedTestStations = string.Join(",", assignedStations);
			}
		}

		private string[] GetAssignedTestStationsFor(TestGroupViewModel testGroup)
		{
			return TestStations.Where(x => x.TestGroup.TestGroupId.Equals(testGroup.GroupId))
							   .Select(x => x.TestStationIndex.ToString())
							   .ToArray();
		}

		private bool CableIdIsAllreadyAssigned(TestStationViewModel station)
		{
			// Counts the station itself, so any result above 1 means another station shares its
			// cable.
			return TestStations.Where(x => x.CableId.Equals(station.CableId)).ToList().Count() > 1;
		}

		private void UpdateProjectIdFromSelectedTestStations(ItemListBase<TestOrder> value)
		{
			foreach (TestStationViewModel testStation in TestStationSelection)
			{
				// The stored value is the container's name for the chosen entry.
				testStation.ProjectId = ProjectIdsContainer.GetItem(value.ItemName).ItemName;
				if (testStation.ProjectId.Equals(ProjectIdsContainer.ItemOnTop.ItemName))
				{
					// A station set to the top entry has its row cleared. Otherwise, if another
					// station also holds this station's cable, the cable is reset to the top
					// entry.
					ClearTestOrderRow(testStation);
				}
				else if (CableIdIsAllreadyAssigned(testStation))
				{
					testStation.CableId = CableIdsContainer.ItemOnTop.Item;
				}
			}
		}

		private void UpdateTestOrderIdFromSelectedTestStations(ItemListBase<TestOrder> value)
		{
			foreach (TestStationViewModel testStation in TestStationSelection)
			{
				testStation.TestOrderId = TestOrderIdsContainer.GetItem(value.ItemName).ItemName;
				if (testStation.TestOrderId.Equals(TestOrderIdsContainer.ItemOnTop.ItemName))
				{
					ClearTestOrderRow(testStation);
				}
				else if (CableIdIsAllreadyAssigned(testStation))
				{
					testStation.CableId = CableIdsContainer.ItemOnTop.Item;
				}
			}
		}

		private void GetAssociatedTestOrderIds()
		{
			foreach (ItemListBase<TestOrder> project in projectIdsContainer.ItemsList)
			{
				// Each project's children are rebuilt from scratch: model order names for that
				// project, then station order ids not in the model yet.
				project.ClearChilds();
				List<string> testOrders = GetExistingTestOrderNamesFor(project.ItemName);
				foreach (string testOrder in testOrders)
				{
					project.AddChild(testOrder);
				}
				AddNewGeneratedTestOrderIdsTo(project, project.ItemName);
			}
		}

		private List<string> GetExistingTestOrderNamesFor(string itemName)
		{
			return Model.TestOrders.Where(x => x.QualificationName.Equals(itemName)).Select(x => x.TestOrderName).ToList();
		}

		private void AddNewGeneratedTestOrderIdsTo<T>(ItemListBase<T> list, string itemName)
		{
			List<string> testOrders = new List<string>();
			foreach (TestStationViewModel station in TestStations.ToList())
			{
				if (StationContainsNewTestOrderIdThatIsNotInModel(list, itemName, station))
				{
					testOrders.Add(station.TestOrderId);
				}
			}
			foreach (string testOrder in testOrders)
			{
				list.AddChild(testOrder);
			}
		}

		private static bool StationContainsNewTestOrderIdThatIsNotInModel<T>(ItemListBase<T> list, string itemName, TestStationViewModel station)
		{
			// A station counts only when its project matches, its order is not NoValueString, and
			// the order is not already a child. Two stations sharing a new order therefore add it
			// only once.
			return station.ProjectId.Equals(itemName) &&
				!station.TestOrderId.Equals(LttConfigModel.NoValueString) &&
				!list.ChildsContains(station.TestOrderId);
		}

		private bool IsAnyStationSelected()
		{
			return SelectedTestStation != null;
		}

		private bool DutAssignmentIsEmpty()
		{
			// Compares by name with the top entry, so a DUT named like the empty entry also counts
			// as empty.
			return DutsContainer.ItemOnTop.ItemName.Equals(SelectedTestStation.DUT.Name);
		}

		private bool NewSelectedDutIsValid(IItemList<DUT> newDut)
		{
			if (newDut == null || newDut.Item == null)
			{
				return false;
			}

			// The empty DUT may sit on any number of stations. Any other DUT equal to another
			// station's DUT throws, and the selected station itself is excluded from the check.
			if (!newDut.Item.IsEmptyDut &&
				TestStations.Any(x => x.TestStationIndex != SelectedTestStation.TestStationIndex &&
										newDut.Item.Equals(x.DUT)))
			{
				throw new Exception(Resources.Resources.TXT_DUT_NAME + " " + Resources.Resources.TXT_MUST_BE_UNIQUE);
			}
			return true;
		}

		private bool NewSelectedCableIdIsValid(IItemList<string> newCableId)
		{
			if (newCableId == null || newCableId.Item == null)
			{
				return false;
			}

			// The top entry may be shared. Other cables are compared by name with each other
			// station's CableId.
			if (!newCableId.Equals(cableIdsContainer.ItemOnTop) &&
				TestStations.Any(x => x.TestStationIndex != SelectedTestStation.TestStationIndex &&
										x.CableId.Equals(newCableId.ItemName)))
			{
				return false;
			}
			return true;
		}

		private List<DUT> GetAssignedDuts()
		{
			// DUTs named TXT_NONE1 and blank names are not counted as assigned.
			return TestStations.Where(x => !x.DUT.Name.Equals(Resources.Resources.TXT_NONE1) && !x.DUT.Name.Trim().Equals(String.Empty))
							   .Select(x => x.DUT)
							   .ToList();
		}

		private List<string> GetAssignedCableIds()
		{
			return TestStations.Where(x => !x.CableId.Equals(Resources.Resources.TXT_NONE1) && !x.CableId.Trim().Equals(String.Empty))
							   .Select(x => x.CableId)
							   .ToList();
		}

		private void UpdateTestStationConfiguration()
		{
			foreach (TestStationViewModel station in TestStations)
			{
				// Stations whose project or order is new to the containers have those entries
				// removed, their assignments released and their whole row reset, including the
				// DUT.
				if (ProjectIdsContainer.IsAnewItem(station.ProjectId)
						|| TestOrderIdsContainer.IsAnewItem(station.TestOrderId))
				{
					ItemListBase<TestOrder> newProject = ProjectIdsContainer.GetItem(station.ProjectId);
					ItemListBase<TestOrder> newTestOrder = TestOrderIdsContainer.GetItem(station.TestOrderId);
					DutItemList newDut = DutsContainer.GetItem(station.DUT);
					if (newProject != null && ProjectIdsContainer.IsAnewItem(station.ProjectId))
					{
						ProjectIdsContainer.RemoveItem(newProject.Item);
					}
					if (newTestOrder != null)
					{
						TestOrderIdsContainer.RemoveItem(newTestOrder.Item);
					}
					if (newDut != null)
					{
						DutsContainer.ClearAssignedItem(newDut.Item);
					}
					CableIdsContainer.ClearAssignedItem(station.CableId);
					TempChamberIdsContainer.ClearAssignedItem(station.TempChamberId);
					station.ProjectId = ProjectIdsContainer.ItemOnTop.ItemName;
					station.TestOrderId = TestOrderIdsContainer.ItemOnTop.ItemName;
					station.DUT = DutsContainer.ItemOnTop.Item;
					station.CableId = CableIdsContainer.ItemOnTop.Item;
					station.TempChamberId = TempChamberIdsContainer.ItemOnTop.ItemName;
					station.VibrationAxis = AvailableVibrationAxes[0];
				}
				else
				{
					// Otherwise a station whose active order is not in Model.TestOrders.Local is
					// reset. Its order name is removed from the container only if the model holds
					// at most one order with that name.
					if (!Model.TestOrders.Local.Any(x => x.OrderId == station.ActiveTestOrder.OrderId))
					{
						ItemListBase<TestOrder> newTestOrder = TestOrderIdsContainer.GetItem(station.TestOrderId);
						if (Model.TestOrders.Count(x => x.TestOrderName == station.TestOrderId) <= 1)
						{
							TestOrderIdsContainer.RemoveItem(newTestOrder.Item);
						}
						CableIdsContainer.ClearAssignedItem(station.CableId);
						TempChamberIdsContainer.ClearAssignedItem(station.TempChamberId);
						station.ProjectId = ProjectIdsContainer.ItemOnTop.ItemName;
						station.TestOrderId = TestOrderIdsContainer.ItemOnTop.ItemName;
						station.DUT = DutsContainer.ItemOnTop.Item;
						station.CableId = CableIdsContainer.ItemOnTop.Item;
						station.TempChamberId = TempChamberIdsContainer.ItemOnTop.ItemName;
						station.VibrationAxis = AvailableVibrationAxes[0];
					}
				}
			}
		}

		private void ClearTestOrderRow(TestStationViewModel station)
		{
			// Resets project, order, cable, chamber and axis to their top or first values. DUT,
			// DUT type and group are kept.
			station.ProjectId = ProjectIdsContainer.ItemOnTop.ItemName;
			station.TestOrderId = TestOrderIdsContainer.ItemOnTop.ItemName;
			station.CableId = CableIdsContainer.ItemOnTop.Item;
			station.TempChamberId = TempChamberIdsContainer.ItemOnTop.ItemName;
			station.VibrationAxis = AvailableVibrationAxes[0];
		}

		private void UpdateDutsInTestStationConfiguration(IList<ItemListBase<DUT>> items)
		{
			foreach (TestStationViewModel station in TestStations.ToList())
			{
				// Stations on the empty DUT are skipped. Any other DUT missing from the dialog's
				// list is released and replaced by the empty DUT, and the order row is cleared.
				if (!station.DUT.Name.Equals(DutsContainer.ItemOnTop.ItemName) &&
					items.Where(x => x.ItemName.Equals(station.DUT.Name)).FirstOrDefault() == null)
				{
					DutItemList newDut = DutsContainer.GetItem(station.DUT);
					if (newDut != null)
					{
						DutsContainer.ClearAssignedItem(newDut.Item);
					}
					station.DUT = DutsContainer.ItemOnTop.Item;
					ClearTestOrderRow(station);
				}
			}
		}

		private void UpdateCableIdsInModel(IList<ItemListBase<string>> items)
		{
			foreach (TestOrder station in Model.TestOrders.ToList())
			{
				// Blanks CableId in every model test order whose cable is neither the top name nor
				// in the list. Stations are handled separately by
				// UpdateCableIdsInTestStationConfiguration.
				if (!station.CableId.Equals(CableIdsContainer.ItemOnTop.ItemName) &&
					items.Where(x => x.ItemName.Equals(station.CableId)).FirstOrDefault() == null)
				{
					station.CableId = string.Empty;
				}
			}
		}

		private void UpdateTempChamberIdsInModel(ObservableCollection<ItemListBase<string>> items)
		{
			foreach (TestOrder station in Model.TestOrders.ToList())
			{
				if (!station.TempChamberId.Equals(TempChamberIdsContainer.ItemOnTop.ItemName) &&
					items.Where(x => x.ItemName.Equals(station.TempChamberId)).FirstOrDefault() == null)
				{
					station.TempChamberId = string.Empty;
				}
			}
		}

		private void UpdateCableIdsInTestStationConfiguration(ObservableCollection<ItemListBase<string>> items)
		{
			foreach (TestStationViewModel station in TestStations.ToList())
			{
				// The top name is not exempt here. A station on the top entry that is missing from
				// the list is set to the top name again.
				if (items.Where(x => x.ItemName.Equals(station.CableId)).FirstOrDefault() == null)
				{
					station.CableId = CableIdsContainer.ItemOnTop.ItemName;
				}
			}
		}

		private void UpdateTempChamberIdsInTestStationConfiguration(ObservableCollection<ItemListBase<string>> items)
		{
			foreach (TestStationViewModel station in TestStations.ToList())
			{
				if (items.Where(x => x.ItemName.Equals(station.TempChamberId)).FirstOrDefault() == null)
				{
					station.TempChamberId = TempChamberIdsContainer.ItemOnTop.ItemName;
				}
			}
		}

		private void UpdateAllValues()
		{
			OnPropertyChanged("SelectedTestStation");
			OnPropertyChanged("ProjectId");
			OnPropertyChanged("TestOrderId");
			OnPropertyChanged("DUT");
			OnPropertyChanged("DutType");
			OnPropertyChanged("TestGroup");
			OnPropertyChanged("CableId");
			OnPropertyChanged("TempChamberId");
			OnPropertyChanged("VibrationAxis");
		}

		private bool RowHasCompletData()
		{
            if (selectedTestStation.DUT == null || SelectedTestStation.DUT.DutType == null || SelectedTestStation.DUT.TestGroup == null)
            {
				return false;
            }
			return !SelectedTestStation.TestOrderId.Equals(Resources.Resources.TXT_NONE1)
				&& SelectedTestStation.DUT.DutId > -1
				&& SelectedTestStation.DUT.DutType.DutTypeId > -1
				&& SelectedTestStation.DUT.TestGroup.TestGroupId > -1;
		}

		private string[] CheckMaxTestOrderStringLength()
		{
			List<string> tooLongStrings = new List<string>();
			foreach (TestStationViewModel station in TestStations)
			{
				// Example: "P1@T1@TypeA@DUT7" is 16 characters. A string longer than 64 is
				// reported as the two-digit display index, " - " and the string, such as "03 - …".
				string testOrderString = station.ProjectId + "@" +
										 station.TestOrderId + "@" +
										 station.DutType.Name + "@" +
										 station.DUT.Name;
				if (testOrderString.Length > 64)
				{
					tooLongStrings.Add(station.TestStationDisplayIndex.ToString("D2") + " - " + testOrderString);
				}
			}
			return tooLongStrings.ToArray();
		}

		private void WriteCsvChangesToFile()
		{
			FileHelpers.FileHelperEngine<ConfigItem> fileEngine = new FileHelpers.FileHelperEngine<ConfigItem>();
			// Overwrites both CSV files with every available id except TXT_NONE1, so ids read from
			// the files at startup are written back as well.
			fileEngine.WriteFile(GlobalConfig.F11CableIdsPath, AvailableCableIds.Where(i => !i.ItemName.Equals(Resources.Resources.TXT_NONE1))
																				.Select(p => { return new ConfigItem() { ItemName = p.ItemName }; }).ToList());
			fileEngine.WriteFile(GlobalConfig.F11TempChamberIdsPath, AvailableTempChamberIds.Where(i => !i.ItemName.Equals(Resources.Resources.TXT_NONE1))
																				.Select(p => { return new ConfigItem() { ItemName = p.ItemName }; }).ToList());
		}

		private void DeleteEntities()
		{
			IDeleteDataService deleteService = ServiceLocator.Resolve<IDeleteDataService>();

			// Orders queued by the project dialog are deleted first, each with its own DUT's data.
			foreach (var pair in testOrderDeleteData)
			{
				DeleteOptions options = pair.Key;

				foreach (var testOrder in pair.Value)
				{
					DeleteTestOrder(deleteService, options, testOrder);
				}
			}

			foreach (var pair in dutDeleteData)
			{
				DeleteOptions options = pair.Key;

				foreach (var dut in pair.Value)
				{
					// For queued DUTs, every order of the DUT is deleted using the DUT's type,
					// name and station index, not data taken from the order.
					foreach (var testOrder in dut.TestOrders)
					{
						DeleteTestOrder(deleteService,
										options,
										testOrder.QualificationName,
										testOrder.TestOrderName,
										dut.DutType?.Name,
										dut.Name,
										dut.TestStationIndex);
					}
				}
			}
		}

		private void DeleteTestOrder(IDeleteDataService deleteService, DeleteOptions options, TestOrder testOrder)
		{
			string project = testOrder.QualificationName;
			string testOrderName = testOrder.TestOrderName;
			// An order without a DUT passes null for type name, DUT name and station index.
			string dutTypeName = testOrder?.DUT?.DutType?.Name;
			string dutName = testOrder?.DUT?.Name;
			int? stationIndex = testOrder?.DUT?.TestStationIndex;
			DeleteTestOrder(deleteService, options, project, testOrderName, dutTypeName, dutName, stationIndex);
		}

		private void DeleteTestOrder(IDeleteDataService deleteService, DeleteOptions options, string qualificationName, string testOrderName, string dutTypeName, string dutName, int? stationIndex)
		{
			// The three flags are independent, so any combination of CSV, database and history
			// deletion can run for one order.
			if (options.DeleteCSVFiles)
			{
				deleteService.DeleteMeasCSVData(qualificationName, testOrderName, dutTypeName, dutName);
			}

			if (options.DeleteDBEntries)
			{
				deleteService.DeleteMeasDBData(qualificationName, testOrderName, dutTypeName, dutName);
			}

			if (options.DeleteHistoryFiles)
			{
				deleteService.DeleteHistoryData(qualificationName, testOrderName, dutTypeName, dutName, stationIndex);
			}
		}

		/// <summary>
		/// These are the nine characters Windows does not allow in file names.
		/// </summary>
		private List<string> _invalidCharacters = new List<string> { "<", ">", ":", "\"", "/", "\\", "|", "?", "*" };

		private void RemoveInvalidCharacters<T>(ItemListBase<T> value)
		{
			if (value.ItemName.Equals("<none>"))
			{
				return;
			}

			foreach (string character in _invalidCharacters)
			{
				value.ItemName = value.ItemName.Replace(character, "");
			}
		}

		#endregion Private Methods

		#region Containers

		private ProjectIdsContainer ProjectIdsContainer
		{
			get
			{
				if (projectIdsContainer == null)
				{
					// ItemOnTop is the entry named LttConfigModel.NoValueString, or null when the
					// list has no such entry.
					projectIdsContainer = new ProjectIdsContainer(GetAvailableProjectIds(), new List<TestOrder>());
					projectIdsContainer.ItemOnTop = projectIdsContainer.ItemsList.Where(x => x.ItemName.Equals(LttConfigModel.NoValueString)).FirstOrDefault();
				}
				// Runs on every read, not only on creation, so project children always reflect the
				// current stations and model.
				GetAssociatedTestOrderIds();
				return projectIdsContainer;
			}
			set
			{
				if (projectIdsContainer != value)
				{
					SetProperty(ref projectIdsContainer, value, "ProjectIdsContainer");
				}
			}
		}

		private TestOrderIdsContainer TestOrderIdsContainer
		{
			get
			{
				if (testOrderIdsContainer == null)
				{
					testOrderIdsContainer = new TestOrderIdsContainer(GetAvailableTestOrderIds(), new List<TestOrder>());
					testOrderIdsContainer.ItemOnTop = testOrderIdsContainer.ItemsList.Where(x => x.ItemName.Equals(LttConfigModel.NoValueString)).FirstOrDefault();
				}
				return testOrderIdsContainer;
			}
			set
			{
				if (testOrderIdsContainer != value)
				{
					SetProperty(ref testOrderIdsContainer, value, "TestOrderIdsContainer");
				}
			}
		}

		private DutsContainer DutsContainer
		{
			get
			{
				if (dutsContainer == null)
				{
					// Unlike the project and order containers, the DUT container starts with the
					// DUTs currently assigned to stations.
					dutsContainer = new DutsContainer(GetAvailableDuts(),
														GetAssignedDuts());
					dutsContainer.ItemOnTop = dutsContainer.ItemsList.Where(x => x.ItemName.Equals(LttConfigModel.NoValueString)).FirstOrDefault();
				}
				return dutsContainer;
			}
			set
			{
				if (dutsContainer != value)
				{
					SetProperty(ref dutsContainer, value, "DutsContainer");
				}
			}
		}

		private ItemsContainer<string> CableIdsContainer
		{
			get
			{
				if (cableIdsContainer == null)
				{
					cableIdsContainer = new ItemContainer.CableIdsContainer(GetAvailableCableIds(),
																GetAssignedCableIds());
					cableIdsContainer.ItemOnTop = cableIdsContainer.ItemsList.Where(x => x.ItemName.Equals(LttConfigModel.NoValueString)).FirstOrDefault();
				}
				return cableIdsContainer;
			}
			set
			{
				if (cableIdsContainer != value)
				{
					SetProperty(ref cableIdsContainer, value, "CableIdsContainer");
				}
			}
		}

		private ItemsContainer<string> TempChamberIdsContainer
		{
			get
			{
				if (tempChamberIdsContainer == null)
				{
					tempChamberIdsContainer = new ItemContainer.TempChamberIdsContainer(GetAvailableTempChamberIds(),
																		new List<string>());
					tempChamberIdsContainer.ItemOnTop = tempChamberIdsContainer.ItemsList.Where(x => x.ItemName.Equals(LttConfigModel.NoValueString)).FirstOrDefault();
				}
				return tempChamberIdsContainer;
			}
			set
			{
				if (tempChamberIdsContainer != value)
				{
					SetProperty(ref tempChamberIdsContainer, value, "TempChamberIdsContainer");
				}
			}
		}

		#endregion Containers
	}
}
