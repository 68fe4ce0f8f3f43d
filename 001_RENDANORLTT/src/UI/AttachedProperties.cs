/*
 * Attaches independent behaviours to WPF controls through attached dependency properties, each
 * wired up in its property-changed callback, which subscribes handlers on the target control.
 * Watermark lays a half-transparent adorner over an empty text box, combo box or item list, and
 * adds or removes it as focus, text, items or ItemsSource change. AutoScroll keeps lists scrolled
 * to their last item or ahead of a new selection. ToggleSelection flips a row's selection on
 * click. SelectedItemsSource pairs a selector's SelectedItems with a bound IList through a
 * per-control SynchronizationManager held in a private attached property. InputBindingsSource
 * replaces an element's input bindings, and NewLineOnTab adjusts Tab handling in a DataGrid.
 */
namespace RENDANOR.LTT.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Converters;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using DevExpress.Xpf.Grid;
    using RENDANOR.Common;
    using RENDANOR.LTT.TS;

    public static class AttachedProperties
    {
        #region Watermark

        /// <summary>
        /// Maps each ItemContainerGenerator to its ItemsControl, because ItemsChanged reports the
        /// generator as sender, not the control. The generator is held weakly, so an entry goes
        /// with its control.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, ItemsControl> itemsControls = new System.Runtime.CompilerServices.ConditionalWeakTable<object, ItemsControl>();

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached("Watermark", typeof(object), typeof(AttachedProperties), new FrameworkPropertyMetadata(null, OnWatermarkChanged));

        /// <summary>
        /// Casts the target to Control, so setting Watermark on any other DependencyObject throws
        /// InvalidCastException. The Loaded handler shows the watermark when the control starts out
        /// empty.
        /// </summary>
        private static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control control = (Control)d;
            control.Loaded += Control_Loaded;

            if (d is ComboBox || d is TextBox)
            {
                control.GotKeyboardFocus += Control_GotKeyboardFocus;
                // LostKeyboardFocus reuses Control_Loaded because both only show the watermark
                // while the content is still empty; the RoutedEventArgs parameter lets the same
                // method serve the focus-changed delegate.
                control.LostKeyboardFocus += Control_Loaded;
            }

            // ComboBox is also an ItemsControl, but its watermark follows its Text, so it is kept
            // out of item-count tracking.
            if (d is ItemsControl && !(d is ComboBox))
            {
                var itemsControl = (ItemsControl)d;

                // for Items property  
                itemsControl.ItemContainerGenerator.ItemsChanged += ItemsChanged;
                itemsControls.Add(itemsControl.ItemContainerGenerator, itemsControl);

                // for ItemsSource property  
                DependencyPropertyDescriptor prop = DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, itemsControl.GetType());
                prop.AddValueChanged(itemsControl, ItemsSourceChanged);
                // The descriptor holds the control strongly, so the handler is released while the
                // control is unloaded and added again, once, when it is loaded again.
                itemsControl.Loaded += (sender, args) => { prop.RemoveValueChanged(itemsControl, ItemsSourceChanged); prop.AddValueChanged(itemsControl, ItemsSourceChanged); };
                itemsControl.Unloaded += (sender, args) => prop.RemoveValueChanged(itemsControl, ItemsSourceChanged);
            }
        }

        public static object GetWatermark(DependencyObject d)
        {
            return d.GetValue(WatermarkProperty);
        }

        public static void SetWatermark(DependencyObject d, object value)
        {
            d.SetValue(WatermarkProperty, value);
        }

        /// <summary>
        /// ShouldShowWatermark is true only while the text is empty, so focus removes the watermark
        /// only from an empty control, which is when one is shown.
        /// </summary>
        private static void Control_GotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            Control c = (Control)sender;
            if (ShouldShowWatermark(c))
            {
                RemoveWatermark(c);
            }
        }

        private static void Control_Loaded(object sender, RoutedEventArgs e)
        {
            Control control = (Control)sender;
            if (ShouldShowWatermark(control))
            {
                ShowWatermark(control);
            }
        }

        /// <summary>
        /// Raised through the property descriptor with the control as sender. A non-null source
        /// decides by item count, so an empty collection still shows the watermark.
        /// </summary>
        private static void ItemsSourceChanged(object sender, EventArgs e)
        {
            ItemsControl c = (ItemsControl)sender;

            if (c.ItemsSource != null)
            {
                if (ShouldShowWatermark(c))
                {
                    ShowWatermark(c);
                }
                else
                {
                    RemoveWatermark(c);
                }
            }
            else
            {
                // With no ItemsSource, the watermark is shown without checking Items.Count.
                ShowWatermark(c);
            }
        }

        /// <summary>
        /// The sender is the generator, not the control. A generator with no table entry does
        /// nothing.
        /// </summary>
        private static void ItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            ItemsControl control;
            if (itemsControls.TryGetValue(sender, out control))
            {
                if (ShouldShowWatermark(control))
                {
                    ShowWatermark(control);
                }
                else
                {
                    RemoveWatermark(control);
                }
            }
        }

        /// <summary>
        /// Only WatermarkAdorner instances are removed, so other adorners on the same control stay.
        /// Each one is hidden before removal, so it stops drawing at once.
        /// </summary>
        private static void RemoveWatermark(UIElement control)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(control);

            // layer could be null if control is no longer in the visual tree
            if (layer != null)
            {
                Adorner[] adorners = layer.GetAdorners(control);
                if (adorners == null)
                {
                    return;
                }

                foreach (Adorner adorner in adorners)
                {
                    if (adorner is WatermarkAdorner)
                    {
                        adorner.Visibility = Visibility.Hidden;
                        layer.Remove(adorner);
                    }
                }
            }
        }

        /// <summary>
        /// Each call builds a fresh adorner from the current Watermark value, so a changed
        /// watermark shows the next time this runs.
        /// </summary>
        private static void ShowWatermark(Control control)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(control);

            // layer could be null if control is no longer in the visual tree
            if (layer != null)
            {
                layer.Add(new WatermarkAdorner(control, GetWatermark(control)));
            }
        }

        /// <summary>
        /// Compares with string.Empty, so a null Text yields false and no watermark. For example, a
        /// TextBox holding "a" returns false, and a list with 0 items returns true. Any other
        /// control type returns false.
        /// </summary>
        private static bool ShouldShowWatermark(Control c)
        {
            if (c is ComboBox)
            {
                return (c as ComboBox).Text == string.Empty;
            }
            else if (c is TextBox)
            {
                return (c as TextBox).Text == string.Empty;
            }
            else if (c is ItemsControl)
            {
                return (c as ItemsControl).Items.Count == 0;
            }

            return false;
        }

        /// <summary>
        /// Draws the watermark through a single ContentPresenter child. Hit testing is off, so
        /// clicks reach the control beneath.
        /// </summary>
        internal class WatermarkAdorner : Adorner
        {
            private readonly ContentPresenter contentPresenter;

            public WatermarkAdorner(UIElement adornedElement, object watermark)
                : base(adornedElement)
            {
                IsHitTestVisible = false;

                contentPresenter = new ContentPresenter();
                contentPresenter.Content = watermark;
                contentPresenter.Opacity = .5;
                // Follows the control's Padding so the watermark lines up with where text starts,
                // with one extra unit at the top.
                contentPresenter.Margin = new Thickness(Control.Padding.Left, Control.Padding.Top + 1, Control.Padding.Right, Control.Padding.Bottom);

                // Non-combo lists centre the watermark in their area instead of placing it at the
                // text position.
                if (Control is ItemsControl && !(Control is ComboBox))
                {
                    contentPresenter.VerticalAlignment = VerticalAlignment.Center;
                    contentPresenter.HorizontalAlignment = HorizontalAlignment.Center;
                }

                // Binds Visibility to the control's IsVisible, so the watermark hides whenever the
                // control is not visible, without any handler.
                Binding binding = new Binding("IsVisible");
                binding.Source = adornedElement;
                binding.Converter = new BooleanToVisibilityConverter();
                this.SetBinding(VisibilityProperty, binding);
            }

            private Control Control
            {
                get
                {
                    return (Control)AdornedElement;
                }
            }

            protected override int VisualChildrenCount
            {
                get
                {
                    return 1;
                }
            }

            protected override Visual GetVisualChild(int index)
            {
                return contentPresenter;
            }

            /// <summary>
            /// Measures to the control's RenderSize rather than the given constraint, so the
            /// adorner covers the whole control.
            /// </summary>
            protected override Size MeasureOverride(Size constraint)
            {
                contentPresenter.Measure(Control.RenderSize);
                return Control.RenderSize;
            }

            /// <summary>
            /// Arranges the single child over the full final size that the layout pass hands back.
            /// </summary>
            protected override Size ArrangeOverride(Size finalSize)
            {
                contentPresenter.Arrange(new Rect(finalSize));
                return finalSize;
            }
        }
        #endregion

        #region AutoScroll

        public static readonly DependencyProperty AutoScrollProperty = DependencyProperty.RegisterAttached("AutoScroll", typeof(bool), typeof(AttachedProperties), new PropertyMetadata(false, AutoScrollPropertyChanged));

        /// <summary>
        /// Stores one collection-changed handler per control so the same delegate can be removed
        /// later. Entries hold the controls strongly until DisableAutoScroll removes them.
        /// </summary>
        private static readonly Dictionary<ItemsControl, NotifyCollectionChangedEventHandler> AutoScrollListeners = new Dictionary<ItemsControl, NotifyCollectionChangedEventHandler>();

        public static void SetAutoScroll(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollProperty, value);
        }

        public static bool GetAutoScroll(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollProperty);
        }

        /// <summary>
        /// Only ItemsControl targets are accepted; anything else throws. True adds the collection
        /// listener, selection tracking for selectors and Unloaded cleanup, and false removes all
        /// three.
        /// </summary>
        private static void AutoScrollPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is ItemsControl ic))
                throw new Exception(string.Format("Object of type '{0}' does not support Autoscroll.", obj.GetType()));

            if (!(e.NewValue is bool))
                throw new Exception(string.Format("Invalid value '{0}' for property Autoscroll.", e.NewValue));

            if ((bool)e.NewValue)
            {
                EnableAutoScroll(ic);
                if (ic is Selector selector)
                {
                    selector.SelectionChanged += AutoScrollSelectionAction;
                }
                ic.Unloaded += AutoScrollCleanup;
            }
            else
            {
                DisableAutoScroll(ic);
                if (ic is Selector selector)
                {
                    selector.SelectionChanged -= AutoScrollSelectionAction;
                }
                ic.Unloaded -= AutoScrollCleanup;
            }
        }

        /// <summary>
        /// Looks up an existing listener first, so enabling twice subscribes only once.
        /// </summary>
        private static void EnableAutoScroll(ItemsControl ctrl)
        {
            var listener = AutoScrollListeners.TryGetValue(ctrl, out var value) ? value : null;
            if (listener == null)
            {
                // The lambda captures ctrl, because the collection event's sender is the Items
                // collection, not the control.
                listener = (sender, eventArgs) => AutoScrollAction(ctrl);
                AutoScrollListeners[ctrl] = listener;
                ((INotifyCollectionChanged)ctrl.Items).CollectionChanged += listener;
            }
        }

        /// <summary>
        /// Does nothing when no listener is registered, so disabling twice or disabling first does
        /// not throw.
        /// </summary>
        private static void DisableAutoScroll(ItemsControl ctrl)
        {
            var listener = AutoScrollListeners.TryGetValue(ctrl, out var value) ? value : null;
            if (listener != null)
            {
                ((INotifyCollectionChanged)ctrl.Items).CollectionChanged -= listener;
                AutoScrollListeners.Remove(ctrl);
            }
        }

        // Unregister from SelectionChanged/Unloaded events.
        private static void AutoScrollCleanup(object sender, RoutedEventArgs routedEventArgs)
        {
            // After an unload, the subscriptions stay removed until the property value changes
            // again, because only the property callback adds them.
            var lb = sender as ItemsControl;
            DisableAutoScroll(lb);
            if (lb is Selector selector)
            {
                selector.SelectionChanged -= AutoScrollSelectionAction;
            }
            lb.Unloaded -= AutoScrollCleanup;
        }

        /// <summary>
        /// Acts only on pure additions, where nothing was deselected. It scrolls to the item ten
        /// places after the selection, clamped to the list, so rows below the selection come into
        /// view.
        /// </summary>
        private static void AutoScrollSelectionAction(object sender, SelectionChangedEventArgs e)
        {
            Selector selector = sender as Selector;
            if (selector == null)
                return;

            if (e.AddedItems.Count > 0 && e.RemovedItems.Count == 0)
            {
                var item = selector.SelectedItem;
                if (item != null)
                {
                    var index = selector.Items.IndexOf(item);
                    // Example: selected index 5 of 12 items gives 15, clamped to 11, so the view
                    // scrolls to item 11. Index 0 of 3 items gives 10, clamped to 2.
                    index = index + 10;
                    index = Math.Max(0, index);
                    index = Math.Min(selector.Items.Count - 1, index);
                    var value = selector.Items[index];
                    var lastValue = selector.Items[selector.Items.Count - 1];
                    if (selector is DataGrid dataGrid)
                    {
                        dataGrid.ScrollIntoView(value);
                    }
                    if (selector is ListBox listBox)
                    {
                        listBox.ScrollIntoView(value);
                    }
                    if (selector is ListView listView)
                    {
                        listView.ScrollIntoView(value);
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls to the last item after each collection change. It skips when the list is empty,
        /// and also when a selector has a selected item, so a user's selection keeps the view where
        /// it is.
        /// </summary>
        private static void AutoScrollAction(ItemsControl ctrl)
        {
            var count = ctrl.Items.Count;
            if (count == 0)
                return;
            if (ctrl is Selector selector && selector.SelectedItem != null)
            {
                return;
            }
            var value = ctrl.Items[ctrl.Items.Count - 1];
            ctrl.UpdateLayout(); // prevent InvalidOperationException (ListView) - Cannot perform this operation while ItemsControl is conducting a transaction
            // Each control type exposes its own ScrollIntoView. Other ItemsControls are left
            // unscrolled.
            if (ctrl is DataGrid dataGrid)
            {
                dataGrid.ScrollIntoView(value);
            }
            if (ctrl is ListBox listBox)
            {
                listBox.ScrollIntoView(value);
            }
            if (ctrl is ListView listView)
            {
                listView.ScrollIntoView(value);
            }
        }

        #endregion AutoScroll

        #region Toggle Selection (ListBox or DataGrid)

        /// <summary>
        /// The property value is a bool, but the accessors below speak strings. The setter parses
        /// with bool.Parse, which accepts "true" or "false" in any case and throws FormatException
        /// for anything else. The getter returns "True" or "False".
        /// </summary>
        public static readonly DependencyProperty ToggleSelectionProperty = DependencyProperty.RegisterAttached("ToggleSelection", typeof(bool), typeof(AttachedProperties), new PropertyMetadata(false, ToggleSelectionPropertyChanged));
        private static Dictionary<DependencyObject, int> lastSelectedItem = new Dictionary<DependencyObject, int>();

        public static void SetToggleSelection(DependencyObject element, string value)
        {
            element.SetValue(ToggleSelectionProperty, bool.Parse(value));
        }

        public static string GetToggleSelection(DependencyObject element)
        {
            return ((bool)element.GetValue(ToggleSelectionProperty)).ToString();
        }

        /// <summary>
        /// Requires a Control other than a GridControl, and a bool value. True hooks the preview
        /// click and Unloaded, and false calls the cleanup directly with null event args.
        /// </summary>
        private static void ToggleSelectionPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (!(obj is Control ctrl))
                throw new CustomException(string.Format("Object of type '{0}' does not support ToggleSelection", obj.GetType()), true);
            if (ctrl is GridControl)
                throw new CustomException(string.Format("Object of type '{0}' does not support ToggleSelection", obj.GetType()), true);

            if (!(args.NewValue is bool))
                throw new Exception(string.Format("Invalid value '{0}' for property ToggleSelection.", args.NewValue));

            if ((bool)args.NewValue)
            {
                ctrl.PreviewMouseLeftButtonDown += ToggleSelectionAction;
                ctrl.Unloaded += ToggleSelectionCleanup;
            }
            else
            {
                ToggleSelectionCleanup(ctrl, null);
            }
        }

        /// <summary>
        /// Removing handlers that are not attached is harmless, so this serves both the Unloaded
        /// event and switching the property off.
        /// </summary>
        private static void ToggleSelectionCleanup(object sender, RoutedEventArgs routedEventArgs)
        {
            var lb = sender as Control;
            lb.PreviewMouseLeftButtonDown -= ToggleSelectionAction;
            lb.Unloaded -= ToggleSelectionCleanup;
            lastSelectedItem.Remove(lb);
        }

        /// <summary>
        /// Marks the click handled after toggling, so the control's own click selection does not
        /// run and undo the toggle.
        /// </summary>
        private static void ToggleSelectionAction(object sender, MouseButtonEventArgs e)
        {
            Control ctrl = sender as Control;
            e.Handled = false;
            if (e.LeftButton != MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed)
                return;
            // A DataGrid row toggles only when neither Ctrl nor Shift is held, so those modifiers
            // keep the grid's normal multi-select behaviour.
            if (ctrl is DataGrid datagrid)
            {
                var item = WpfUiTools.TryFindFromPoint<DataGridRow>(ctrl, e.GetPosition(ctrl));
                if (item == null)
                    return;

                var keyboard = Keyboard.PrimaryDevice.Modifiers;
                if (item != null && (keyboard & ModifierKeys.Control) == 0 && (keyboard & ModifierKeys.Shift) == 0)
                {
                    item.IsSelected = !item.IsSelected;
                    e.Handled = true;
                }
            }
            else if (ctrl is ListBox listbox)
            {
                var item = WpfUiTools.TryFindFromPoint<ListBoxItem>(ctrl, e.GetPosition(ctrl));
                if (item == null)
                    return;

                ListBoxItem lbi = item as ListBoxItem;
                lbi.IsSelected = !lbi.IsSelected;
                e.Handled = true;
            }
            else if (ctrl is GridControl gridControl)
            {
                e.Handled = true;
            }
        }
        #endregion Toggle Selection (ListBox or DataGrid)

        #region SaveSelection

        /// <summary>
        /// Binds a caller's IList to a Selector's selected items. The synchronization work is done
        /// by a SynchronizationManager stored per control.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsSourceProperty = DependencyProperty.RegisterAttached(
            "SelectedItemsSource", typeof(IList), typeof(AttachedProperties),
            new PropertyMetadata(null, OnSelectedItemsSourceChanged));
        /// <summary>
        /// Private, so only this class sets or reads a control's manager.
        /// </summary>
        private static readonly DependencyProperty SynchronizationManagerProperty =
                   DependencyProperty.RegisterAttached("SynchronizationManager", typeof(SynchronizationManager), typeof(AttachedProperties),
                       new PropertyMetadata(null));

        public static IList GetSelectedItemsSource(DependencyObject obj)
        {
            return (IList)obj.GetValue(SelectedItemsSourceProperty);
        }

        public static void SetSelectedItemsSource(DependencyObject obj, IList value)
        {
            obj.SetValue(SelectedItemsSourceProperty, value);
        }

        private static SynchronizationManager GetSynchronizationManager(DependencyObject obj)
        {
            return (SynchronizationManager)obj.GetValue(SynchronizationManagerProperty);
        }

        private static void SetSynchronizationManager(DependencyObject obj, SynchronizationManager value)
        {
            obj.SetValue(SynchronizationManagerProperty, value);
        }

        /// <summary>
        /// Holds the selector and the TwoListSynchronizer it creates, so a later value change can
        /// stop that same synchronizer.
        /// </summary>
        private class SynchronizationManager
        {
            #region Instance variables

            private readonly Selector selector;
            private TwoListSynchronizer synchronizer;

            #endregion

            internal SynchronizationManager(Selector selector)
            {
                this.selector = selector;
            }

            #region Public methods

            /// <summary>
            /// MultiSelector, such as DataGrid, and ListBox expose SelectedItems. Any other
            /// selector throws, and the throw surfaces when StartSynchronizingList runs after the
            /// property is set.
            /// </summary>
            public static IList GetSelectedItems(Selector selector)
            {
                if (selector is MultiSelector)
                {
                    return (selector as MultiSelector).SelectedItems;
                }
                else if (selector is ListBox)
                {
                    return (selector as ListBox).SelectedItems;
                }
                throw new InvalidOperationException("Target object has no SelectedItems property to bind.");
            }

            /// <summary>
            /// Reads the current attached value. A null value leaves no synchronizer running.
            /// </summary>
            public void StartSynchronizingList()
            {
                // The synchronizer receives the selector's SelectedItems first and the bound list
                // second, then is started.
                IList listViewObject = AttachedProperties.GetSelectedItemsSource(selector);
                if (listViewObject != null)
                {
                    synchronizer = new TwoListSynchronizer(GetSelectedItems(selector), listViewObject);
                    synchronizer.StartSynchronizing();
                }
            }

            public void StopSynchronizing()
            {
                synchronizer.StopSynchronizing();
            }

            #endregion
        }

        static void OnSelectedItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            SynchronizationManager manager = null;
            // Setting the value to null stops any running synchronizer and returns before any
            // type checks.
            if (e.NewValue == null)
            {
                manager = GetSynchronizationManager(obj);
                if (manager != null)
                {
                    manager.StopSynchronizing();
                    SetSynchronizationManager(obj, null);
                }
                return;
            }
            IList selectedObjects = e.NewValue as IList;
            Selector selector = obj as Selector;
            if (selector == null)
            {
                throw new CustomException(string.Format("Object of type '{0}' does not support SelectedItemsSource", obj.GetType()), true);
            }
            if (selectedObjects == null)
            {
                throw new CustomException("SelectedItemsSource must be bound to an IList", true);
            }
            // A previous list means a manager is running. It is stopped and cleared before the new
            // list is paired.
            if (e.OldValue != null)
            {
                manager = GetSynchronizationManager(obj);
                manager.StopSynchronizing();
                SetSynchronizationManager(obj, null);
            }
            // After the clear above this finds no manager, so each new list gets a fresh manager
            // bound to the same selector.
            manager = GetSynchronizationManager(obj);
            if (manager == null)
            {
                manager = new SynchronizationManager(selector);
                SetSynchronizationManager(obj, manager);
            }
            manager.StartSynchronizingList();
        }

        #endregion Save Selection Property

        #region Input Bindings in User Controls
        /// <summary>
        /// Typed as IEnumerable so a plain collection of InputBinding objects can be bound from a
        /// view model.
        /// </summary>
        public static readonly DependencyProperty InputBindingsSourceProperty =
            DependencyProperty.RegisterAttached("InputBindingsSource", typeof(IEnumerable), typeof(AttachedProperties), new UIPropertyMetadata(null, InputBindingsSourcePropertyChanged));

        public static IEnumerable GetInputBindingsSource(DependencyObject obj) => (IEnumerable)obj.GetValue(InputBindingsSourceProperty);
        public static void SetInputBindingsSource(DependencyObject obj, IEnumerable value) => obj.SetValue(InputBindingsSourceProperty, value);

        private static void InputBindingsSourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // A null value returns at once and leaves the element's current bindings in place.
            if (e.NewValue == null) return;

            if (!(obj is UIElement uiElement))
                throw new CustomException(string.Format("Object of type '{0}' does not support InputBindingsSource", obj.GetType()), true);

            // Existing bindings are cleared first, so the element ends up with exactly the bound
            // collection. A non-InputBinding item throws InvalidCastException from Cast partway
            // through the adding.
            uiElement.InputBindings.Clear();
            foreach (var item in ((IEnumerable)e.NewValue).Cast<InputBinding>())
                uiElement.InputBindings.Add(item);
        }
        #endregion

        #region New Line on Tab in same Grid Control

        public static readonly DependencyProperty NewLineOnTabProperty = DependencyProperty.RegisterAttached(
                               "NewLineOnTab", typeof(bool), typeof(AttachedProperties), new PropertyMetadata(false, NewLineOnTabPropertyChanged));

        public static void SetNewLineOnTab(DependencyObject element, bool value)
        {
            element.SetValue(NewLineOnTabProperty, value);
        }

        public static bool GetNewLineOnTab(DependencyObject element)
        {
            return (bool)element.GetValue(NewLineOnTabProperty);
        }

        /// <summary>
        /// Only DataGrid accepts the property. True hooks PreviewKeyDown and Unloaded, and false
        /// unhooks them and sets Tab navigation to Contained.
        /// </summary>
        private static void NewLineOnTabPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is DataGrid))
                throw new Exception(string.Format("Object of type '{0}' does not support NewLineOnTab.", obj.GetType()));

            if (!(e.NewValue is bool))
                throw new Exception(string.Format("Invalid value '{0}' for property NewLineOnTab.", e.NewValue));

            DataGrid dataGrid = obj as DataGrid;

            if ((bool)e.NewValue)
            {
                dataGrid.PreviewKeyDown += NewLineOnTabAction;
                dataGrid.Unloaded += NewLineOnTabCleanup;
            }
            else
            {
                dataGrid.PreviewKeyDown -= NewLineOnTabAction;
                dataGrid.Unloaded -= NewLineOnTabCleanup;
                KeyboardNavigation.SetTabNavigation(dataGrid, KeyboardNavigationMode.Contained);
            }
        }

        /// <summary>
        /// Runs on unload with the same unhooking as switching the property off, including
        /// Contained Tab navigation.
        /// </summary>
        private static void NewLineOnTabCleanup(object sender, RoutedEventArgs e)
        {
            (sender as DataGrid).PreviewKeyDown -= NewLineOnTabAction;
            (sender as DataGrid).Unloaded -= NewLineOnTabCleanup;
            KeyboardNavigation.SetTabNavigation(sender as DataGrid, KeyboardNavigationMode.Contained);
        }

        /// <summary>
        /// Handles Tab only, and never marks the event handled, so the grid's own Tab movement
        /// still runs.
        /// </summary>
        private static void NewLineOnTabAction(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
                return;

            // Acts only when the event Source is the grid itself and a current column exists.
            // Other sources return here.
            DataGrid dg = e.Source as DataGrid;
            if (null == dg || null == dg.CurrentColumn) return;

            // When the column after the current one is read-only, an extra Tab KeyDown is injected
            // through the InputManager so focus moves past it. Example: with 4 columns and the
            // current display index at 1, a read-only column 2 triggers the synthetic Tab.
            if (dg.CurrentCell.Column.DisplayIndex < (dg.Columns.Count - 1))
            {
                if (dg.Columns[dg.CurrentCell.Column.DisplayIndex + 1].IsReadOnly)
                {
                    KeyEventArgs keyEvent = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Tab);
                    keyEvent.RoutedEvent = Keyboard.KeyDownEvent;
                    InputManager.Current.ProcessInput(keyEvent);
                }
            }

            if (dg.CurrentColumn.DisplayIndex == dg.Columns.Count - 1) // Datagrid display index is 0 based that's why we are subtracting 1 
            {
                var generator = dg.ItemContainerGenerator;
                // Example: with 6 items in the generator, SelectedIndex 4 commits the row. When
                // the grid shows a new-item placeholder as its last item, index 4 is the last data
                // row.
                if (dg.SelectedIndex == generator.Items.Count - 2)
                {
                    // Passing false commits the row edit without leaving edit mode.
                    dg.CommitEdit(DataGridEditingUnit.Row, false);
                }
            }
        }
        #endregion
    }
}
