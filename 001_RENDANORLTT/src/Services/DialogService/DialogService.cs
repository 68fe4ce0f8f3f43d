using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;
using RENDANOR.LTT.ViewModels.Main;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace RENDANOR.LTT.Services.DialogService
{
    /// <summary>
    ///     Dialog service implementation specific for WPF.
    /// </summary>
    /// <remarks>
    ///     For Silverlight and WPF there are two mechanisms that may need consideration:
    ///     1. Popups
    ///     2. Dialogs
    ///     For this implementation I am going to focus on Dialogs.
    /// </remarks>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Guards state changes so the idle timer is started only on the false-to-true transition;
        /// repeated SetBusyState calls while busy add no further timers.
        /// </summary>
        private bool IsBusy = false;
        private Dictionary<Type, Window> persistentDialogs;
        /// <summary>
        /// Holds a collection of registered views.
        /// </summary>
        private readonly HashSet<FrameworkElement> views;
        private readonly IWindowViewModelMappings windowViewModelMappings;
        /// <summary>
        /// Gets / sets the PresentFileName which is used for the filedialog service mock.
        /// </summary>
        public string PresetFileName { get; set; }

        /// <summary>
        /// Deklarieren Sie eine Abhängigkeitseigenschaft mit dem Namen "IsRegisteredView", von der eine Ansicht bei Registrierung beim Dialogdienst gebunden werden kann.
        /// </summary>
        public static readonly DependencyProperty IsRegisteredViewProperty =
            DependencyProperty.RegisterAttached("IsRegisteredView", typeof(bool), typeof(DialogService),
                new UIPropertyMetadata(IsRegisteredViewPropertyChanged));

        /// <summary>
        /// Turns the wait cursor on; callers never turn it off, the idle timer does.
        /// </summary>
        public void SetBusyState()
        {
            SetBusyState(true);
        }

        private void SetBusyState(bool busy)
        {
            if (busy != IsBusy)
            {
                IsBusy = busy;
                // OverrideCursor applies to the whole application and beats per-element cursors;
                // null hands cursor choice back to the elements.
                Mouse.OverrideCursor = busy ? Cursors.Wait : null;

                if (IsBusy)
                {
                    // This constructor starts the timer at once and nothing keeps a reference to
                    // it. At ApplicationIdle priority the tick runs only after higher-priority
                    // dispatcher work is drained, so the wait cursor stays at least about one
                    // second and until the UI is idle.
                    new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.ApplicationIdle, idleTimer, System.Windows.Application.Current.Dispatcher);
                }
            }
        }

        /// <summary>
        /// Clears busy and stops the timer so it fires only once; without Stop it would keep
        /// ticking every second.
        /// </summary>
        private void idleTimer(object sender, EventArgs e)
        {
            var timer = sender as DispatcherTimer;

            if (timer != null)
            {
                SetBusyState(false);
                timer.Stop();
            }
        }

        /// <summary>
        ///     Initializes a new instance of the DialogService class.
        /// </summary>
        public DialogService(IWindowViewModelMappings windowViewModelMappings = null)
        {
            // Overloads that look the window type up from the view model need a mappings instance;
            // with null they throw on the lookup.
            this.windowViewModelMappings = windowViewModelMappings;

            this.views = new HashSet<FrameworkElement>();
            this.persistentDialogs = new Dictionary<Type, Window>();
        }
        /// <summary>
        /// Shows a modeless dialog for the View corresponding to the specified ViewModel type with the specified options.
        /// </summary>
        /// <param name="viewModel">ViewModel defining the data context for the dialog</param>
        /// <param name="options">The DialogOptions to apply to the view when it is shown.</param>
        public void ShowModelessDialog(DialogViewModelBase viewModel, DialogOptions options = null)
        {
            // A view-model type without a mapping throws KeyNotFoundException here, before
            // anything is shown.
            Type viewType = this.windowViewModelMappings.GetWindowTypeFromViewModelType(viewModel.GetType());
            if (options == null)
            {
                options = new DialogOptions();
            }
            // The caller's options object is changed to modeless. No owner view model is passed,
            // so the window gets no owner. The call returns as soon as the window is shown or
            // hidden.
            options.IsModal = false;
            this.ShowDialog(null, viewModel, viewType, options);
        }

        /// <summary>
        /// Shows a modeless dialog for the View corresponding to the specified ViewModel type with the specified options for the generic Window type.
        /// </summary>
        /// <typeparam name="T">The Window type of the the View that the specified ViewModel is being applied to.</typeparam>
        /// <param name="viewModel">The ViewModel instance that the View is being bound to.</param>
        /// <param name="options">The DialogOptions to apply to the view when it is shown.</param>
        public void ShowModelessDialog<T>(DialogViewModelBase viewModel, DialogOptions options = null) where T : Window
        {
            if (options == null)
            {
                options = new DialogOptions();
            }
            options.IsModal = false;
            ShowDialog(null, viewModel, typeof(T), options);
        }
        /// <summary>
        /// Shows a modal dialog for the View corresponding to the specified ViewModel type.
        /// </summary>
        /// <param name="ownerViewModel">ViewModel defining the view that will own the dialog.</param>
        /// <param name="viewModel">ViewModel defining the data context for the dialog.</param>
        /// <param name="disposeOnReturn"></param>
        /// <returns>Dialog result</returns>
        public bool? ShowDialog(DialogViewModelBase viewModel)
        {
            // The main view model is used as owner; it is null when no loaded registered view
            // exists, and then the dialog gets no owner.
            return ShowDialog(GetMainViewModel(), viewModel);
        }
        public bool? ShowDialog(object ownerViewModel, DialogViewModelBase viewModel, bool disposeOnReturn = true)
        {
            // AutoDispose decides whether the view model is disposed once the dialog returns;
            // persistent dialogs keep theirs.
            viewModel.AutoDispose = disposeOnReturn;
            Type viewType = this.windowViewModelMappings.GetWindowTypeFromViewModelType(viewModel.GetType());
            // The wait cursor goes on before the window is created and is cleared by the idle
            // timer once the dialog is idle.
            SetBusyState();

            return ShowDialog(ownerViewModel, viewModel, viewType);
        }
        /// <summary>
        /// Shows a modal dialog for the specified ViewModel of the specified Window type.
        /// </summary>
        /// <typeparam name="T">Window type of the the View that the specified ViewModel is being applied to.</typeparam>
        /// <param name="ownerViewModel">ViewModel defining the view that will own the dialog.</param>
        /// <param name="viewModel">ViewModel defining the data context for the dialog.</param>
        /// <param name="disposeOnReturn"></param>
        /// <returns>Dialog result</returns>
        public bool? ShowDialog<T>(object ownerViewModel, DialogViewModelBase viewModel, bool disposeOnReturn = true) where T : Window
        {
            viewModel.AutoDispose = disposeOnReturn;
            SetBusyState();
            return this.ShowDialog(ownerViewModel, viewModel, typeof(T));
        }
        public bool? ShowDialog(Window dialog)
        {
            // GetMainWindow may return null, in which case the window is shown without an owner.
            dialog.Owner = GetMainWindow();
            return dialog.ShowDialog();
        }

        /// <summary>
        /// Shows an ask me bow with yes and no buttons
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        public bool? ShowAskBox(string caption, string message, bool cancel = false)
        {
            // The result is the DialogResult the generic message dialog ends with.
            GenericMessageDialogViewModel vm = new GenericMessageDialogViewModel(caption, message);
            vm.IsInformationImage = true;
            if (cancel)
            {
                vm.ShowYesNoCancelButtons();
            }
            else
            {
                vm.ShowYesNoButtons();
            }
            return this.ShowDialog(GetMainViewModel(), vm);
        }

        public bool? ShowAskBox(string caption, string header, string message, string footer, bool cancel = false)
        {
            GenericMessageDialogViewModel vm = new GenericMessageDialogViewModel(caption, header, message, footer);
            vm.IsInformationImage = true;
            if (cancel)
            {
                vm.ShowYesNoCancelButtons();
            }
            else
            {
                vm.ShowYesNoButtons();
            }
            return this.ShowDialog(GetMainViewModel(), vm);
        }

        /// <summary>
        /// Shows a message box
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public void ShowMessageBox(string caption, string message)
        {
            GenericMessageDialogViewModel vm = new GenericMessageDialogViewModel(caption, message);
            vm.IsInformationImage = true;
            vm.ShowOkButton();
            ShowDialog(GetMainViewModel(), vm);
        }

        public void ShowMessageBox(string caption, string header, string message, string footer)
        {
            GenericMessageDialogViewModel vm = new GenericMessageDialogViewModel(caption, header, message, footer);
            vm.IsInformationImage = true;
            vm.ShowOkButton();
            ShowDialog(GetMainViewModel(), vm);
        }

        public void ShowErrorMessage(string message)
        {
            // The caption is always the localized application-error text.
            GenericMessageDialogViewModel vm = new GenericMessageDialogViewModel(Resources.Resources.TXT_APP_ERROR, message);

            vm.IsErrorImage = true;
            vm.ShowOkButton();
            ShowDialog(GetMainViewModel(), vm);
        }

        /// <summary>
        /// Shows an OpenFileDialog.
        /// </summary>
        /// <param name="openFileDialog">FileDialog settings</param>
        /// <param name="ownerViewModel"></param>
        /// <returns>True if user presses OK else false.</returns>
        public bool? ShowOpenFileDialog(IOpenFileDialog openFileDialog, object ownerViewModel = null)
        {
            // With no owner view model the main window is the parent; otherwise the view model
            // must belong to a registered view or FindOwnerWindow throws ArgumentException.
            var fileDialog = new FrameworkDialogs.OpenFileDialog(openFileDialog);
            if (ownerViewModel == null)
            {
                // The main window may be null, in which case the picker is shown without a parent.
                return fileDialog.ShowDialog(this.GetMainWindow());
            }
            else
            {
                {
                    return fileDialog.ShowDialog(this.FindOwnerWindow(ownerViewModel));
                }
            }
        }
        /// <summary>
        /// Shows a SaveFileDialog.
        /// </summary>
        /// <param name="saveFileDialog">FileDialog settings</param>
        /// <param name="ownerViewModel"></param>
        /// <returns>True if user presses OK else false.</returns>
        public bool? ShowSaveFileDialog(ISaveFileDialog saveFileDialog, object ownerViewModel = null)
        {
            var fileDialog = new FrameworkDialogs.SaveFileDialog(saveFileDialog);
            if (ownerViewModel == null)
            {
                return fileDialog.ShowDialog(this.GetMainWindow());
            }
            else
            {
                {
                    return fileDialog.ShowDialog(this.FindOwnerWindow(ownerViewModel));
                }
            }
        }
        /// <summary>
        /// Shows a FolderBrowserDialog.
        /// </summary>
        /// <param name="folderBrowserDialog">FileDialog settings</param>
        /// <param name="ownerViewModel"></param>
        /// <returns>True if user presses OK else false.</returns>
        public bool? ShowFolderBrowserDialog(IFolderBrowserDialog folderBrowserDialog, object ownerViewModel = null)
        {
            var fileDialog = new FrameworkDialogs.FolderBrowserDialog(folderBrowserDialog);
            if (ownerViewModel == null)
            {
                return fileDialog.ShowDialog(this.GetMainWindow());
            }
            else
            {
                {
                    return fileDialog.ShowDialog(this.FindOwnerWindow(ownerViewModel));
                }
            }
        }
        /// <summary>
        /// Gets the value of the IsRegisteredView attached property for the specified DependencyObject.
        /// </summary>
        /// <param name="target">DependencyObject from which the property value is read.</param>
        /// <returns>The IsRegisteredView property value for the element.</returns>
        public static bool GetIsRegisteredView(FrameworkElement target)
        {
            return (bool)target.GetValue(IsRegisteredViewProperty);
        }
        /// <summary>
        /// Sets the value of the IsRegisteredView attached property for a target element.
        /// </summary>
        /// <param name="target">DependencyObject to which the attached property is written.</param>
        /// <param name="value">The needed IsRegisteredView value.</param>
        public static void SetIsRegisteredView(FrameworkElement target, bool value)
        {
            target.SetValue(IsRegisteredViewProperty, value);
        }

        /// <summary>
        /// Called when [is registered view property changed].
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void IsRegisteredViewPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // In the designer no service is resolved, so design surfaces never register views.
            if (DesignerProperties.GetIsInDesignMode(target))
            {
                return;
            }
            FrameworkElement element = target as FrameworkElement;
            if (element != null)
            {
                if ((bool)e.NewValue)
                {
                    // The callback is static, so it registers with whatever service the locator
                    // returns rather than with a particular instance.
                    ServiceLocator.Resolve<IDialogService>().Register(element);
                }
                else
                {
                    ServiceLocator.Resolve<IDialogService>().Unregister(element);
                }
            }
        }

        #region Register / Unregister
        /// <summary>
        /// Register view with DialogService (must be called since it's only called automatically if the attached property is used).
        /// </summary>
        /// <param name="view">View that will be registered.</param>
        public void Register(FrameworkElement view)
        {
            // A view not yet parented in a window cannot be tied to an owner, so registration
            // waits for Loaded, when Window.GetWindow can find one.
            Window owner = this.GetOwner(view);
            if (owner == null)
            {
                view.Loaded += LateRegister;
                return;
            }

            // Closed unregisters every view of this window. A window holding several views is
            // subscribed once per view; the first handler run removes them all and later runs find
            // nothing.
            owner.Closed += OwnerClosed;
            this.views.Add(view);
        }

        /// <summary>
        /// Unregister view with DialogService.
        /// </summary>
        /// <param name="view">View that will be unregistered.</param>
        public void Unregister(FrameworkElement view)
        {
            this.views.Remove(view);
        }

        /// <summary>
        /// Gets the collection of registered views.
        /// </summary>
        /// <value>The views.</value>
        public ReadOnlyCollection<FrameworkElement> Views
        {
            get
            {
                // Create a copy to ensure encapsulation.
                return new ReadOnlyCollection<FrameworkElement>(this.views.ToList());
            }
        }
        #endregion

        public void ClosePersistentDialogs()
        {
            // Each cached view model is disposed before its window is closed.
            foreach (Type keyType in persistentDialogs.Keys)
            {
                DialogViewModelBase vm = persistentDialogs[keyType].DataContext as DialogViewModelBase;

                if (vm != null)
                {
                    vm.Dispose();
                }
                persistentDialogs[keyType].Close();
            }
            persistentDialogs.Clear();
        }

        #region Private helpers

        /// <summary>
        /// Creates or reuses a window of dialogType, binds the view model and shows it. Modal calls
        /// return the DialogResult; modeless calls always return null.
        /// </summary>
        private bool? ShowDialog(object ownerViewModel, DialogViewModelBase viewModel, Type dialogType, DialogOptions options = null)
        {
            bool dialogIsLoaded = false;
            //Use default dialog options if not provided.
            if (options == null)
            {
                options = new DialogOptions();
            }

            Window dialog = null;

            // The cache is keyed by window type, so view models that map to the same window share
            // one cached window when HideWhenClosed is set.
            if (this.persistentDialogs.ContainsKey(dialogType))
            {
                //Reuse the cached dialog and data context if already instantiated.
                dialogIsLoaded = true;
                dialog = persistentDialogs[dialogType];
            }
            else
            {
                //Create a new dialog if it's not cached.
                dialog = (Window)Activator.CreateInstance(dialogType);
                if (options.HideWhenClosed)
                {
                    persistentDialogs.Add(dialogType, dialog);
                }
            }

            //Set the owner if the owner view model was provided.
            if (ownerViewModel != null)
            {
                // Throws if the owner view model is not the DataContext of a registered view.
                dialog.Owner = this.FindOwnerWindow(ownerViewModel);
            }

            bool viewModelIsReused = dialogIsLoaded && dialog.DataContext == viewModel;
            // A reused window is rebound to the view model; a new view model gets its own close
            // command.
            dialog.DataContext = viewModel;

            //Add the event handler unless we reused the dialog and ViewModel.
            if (!viewModelIsReused && viewModel != null)
            {
                // Close runs OnApply first; when it returns false the window stays open.
                // Persistent windows are hidden rather than closed so they can be shown again.
                viewModel.DialogCloseCommand = new DelegateCommand(x =>
                {
                    // The wait cursor is also shown while OnApply runs.
                    SetBusyState();
                    if (viewModel.OnApply())
                    {
                        if (options.HideWhenClosed)
                        {
                            dialog.Hide();
                        }
                        else if (!options.IsModal)
                        {
                            dialog.Close();
                        }
                        else
                        {
                            // Setting DialogResult closes a window shown with ShowDialog; the
                            // guard avoids assigning it a second time.
                            if (!dialog.DialogResult.HasValue)
                            {
                                //If DialogResult is set, then the dialog is already closing.
                                dialog.DialogResult = true;
                            }
                        }
                    }
                });
            }

            bool? result = default(bool?);
            // ShowDialog blocks until the window closes; the modeless branches return at once with
            // a null result.
            if (options.IsModal)
            {
                //Modal dialogs cannot be hidden, must be closed since they own the message thread.
                result = dialog.ShowDialog();
            }
            else
            {
                // A cached window is shown again and brought to the front instead of being
                // recreated.
                if (dialogIsLoaded)
                {
                    dialog.Show();
                    dialog.Activate();
                }
                else
                {
                    //Determine if hideWhenClosed is being used and the dialog should initially be hidden.
                    if (options.IsInitiallyVisible)
                    {
                        dialog.Show();
                    }
                    else
                    {
                        // The window exists but is not shown; it stays cached only when
                        // HideWhenClosed is set.
                        dialog.Hide();
                    }
                }
            }

            // Persistent dialogs keep their view model alive for reuse.
            if (!options.HideWhenClosed && viewModel != null && viewModel.AutoDispose)
            {
                viewModel.Dispose();
            }
            GC.Collect();
            return result;
        }
        /// <summary>
        /// Finds the owner window based on the specified ViewModel.
        /// </summary>
        /// <param name="viewModel">ViewModel that will own the dialog.</param>
        /// <returns>Owner window.</returns>
        private Window FindOwnerWindow(object viewModel)
        {
            // DataContext is compared by reference. SingleOrDefault throws
            // InvalidOperationException if two registered views share the same view model.
            FrameworkElement view = this.views.SingleOrDefault(v => v.DataContext == viewModel);

            if (view == null)
            {
                throw new ArgumentException("Viewmodel is not referenced by any registered View.");
            }

            // UserControl doesn't derive from Window, so use it instead
            Window window = view as Window;
            // Window.GetWindow walks up the tree to the containing window and returns null for an
            // element not inside one.
            if (window == null)
            {
                window = Window.GetWindow(view);
            }
            if (window == null)
            {
                throw new InvalidOperationException("View is not contained within a Window.");
            }

            return window;
        }

        /// <summary>
        /// This method is used when the view being registered has not yet been parented within
        /// a window (with visual tree available).
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Routed Event Args.</param>
        private void LateRegister(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                // Unhooks first, so later Loaded events from the same element do not register it
                // again.
                element.Loaded -= LateRegister;
                Register(element);
            }
        }

        /// <summary>
        /// This method will automatically unregister any views that belong to the window 
        /// being closed.
        /// </summary>
        /// <param name="sender">Window that is closing.</param>
        /// <param name="e">Event Args.</param>
        private void OwnerClosed(object sender, EventArgs e)
        {
            Window owner = sender as Window;
            if (owner != null)
            {
                // Views are matched by the window that contains them at close time; a view that is
                // itself a Window matches when it is the closed window.
                var views = from v in this.views
                            where Window.GetWindow(v) == owner
                            select v;

                //Create a temporary list to avoid modifying the list 
                //we're iterating over (Unregister modifies this.views).
                //Otherwise error.
                var removeList = views.ToArray();
                foreach (var view in removeList)
                {
                    this.Unregister(view);
                }
            }
        }

        /// <summary>
        /// Gets the owner window for the specified View.
        /// </summary>
        /// <param name="view">View.</param>
        /// <returns>Owner window.</returns>
        private Window GetOwner(FrameworkElement view)
        {
            // UserControl doesn't derive from Window, so use it instead
            return view as Window ?? Window.GetWindow(view);
        }

        private Window GetMainWindow()
        {
            // The main window is the first view the set enumerates, used only while it is loaded;
            // otherwise null, and dialogs get no owner. If that view is not a Window, the result
            // is also null.
            if (views.Count() > 0 && views.ElementAt(0).IsLoaded)
            {
                return views.ElementAt(0) as Window;
            }
            else
            {
                return null;
            }
        }

        private MainViewModel GetMainViewModel()
        {
            if (views.Count() > 0 && views.ElementAt(0).IsLoaded)
            {
                // A DataContext that is not a MainViewModel yields null.
                return (views.ElementAt(0) as Window)?.DataContext as MainViewModel;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
