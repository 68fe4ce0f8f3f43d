/*
 * Keeps UI commands keyed by string ID and builds from them a toolbar list, a context-menu list, a
 * tree of menu nodes and WPF key bindings. Add registers a command, creates a KeyBinding when its
 * gesture yields a key, and can also place it on the toolbar or context menu; Remove takes it out
 * of each of these again. Menus are built in order: AddMenu and AddSubMenu create menu nodes, then
 * AddCommandsToMenu puts copies of already registered commands under a node, so commands must be
 * added before they are placed. Within every menu level, nodes stay sorted by Position.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RENDANOR.LTT.Commands
{
    /// <summary>
    /// Class <c>CommandRegistry</c> represents the Command Registry
    /// containing all commands that will be used in the application (including the menu).
    /// </summary>
    /// <remarks>
    /// <para>
    /// In the MVVM pattern, all commands should be added to the command registry.
    /// When the main window opens, all commands that are initially supposed to be
    /// displayed in the toolbar or context menu need to be enabled by calling
    /// the <c>AddToToolbar</c> or <c>AddToContextMenu</c> method.
    /// To allow the commands to enable or disable according to set conditions, it
    /// needs to re-evaluate all commands in the command registry.
    /// This can be forced by calling <c>UpdateCanExecute()</c> method.
    /// </para>
    /// </remarks>
    public class CommandRegistry : ICommandRegistry
    {
        /// <summary>
        /// The collection of all the commands.
        /// </summary>
        private ObservableCollection<IUiCommand> commands = new ObservableCollection<IUiCommand>();

        /// <summary>
        /// Holds the registered command objects themselves, in the order AddToToolbar was called;
        /// nothing stops the same command being listed twice.
        /// </summary>
        private ObservableCollection<IUiCommand> toolbarCommands = new ObservableCollection<IUiCommand>();
        /// <summary>
        /// Unlike the other lists, this plain Collection raises no change notifications.
        /// </summary>
        private Collection<IUiCommand> contextMenuCommands = new Collection<IUiCommand>();
        /// <summary>
        /// Top-level menu nodes; each node's SubItems form the rest of the tree, and every level is
        /// kept sorted by AddMenuItem.
        /// </summary>
        private ObservableRangeCollection<MenuItem> menuCommands = new ObservableRangeCollection<MenuItem>();
        /// <summary>
        /// One KeyBinding per command whose gesture gives a key other than Key.None; Remove finds
        /// it again by comparing the ICommand.
        /// </summary>
        private ObservableCollection<InputBinding> inputBindings = new ObservableCollection<InputBinding>();

        public ReadOnlyObservableCollection<IUiCommand> Commands  
        { 
            // Each read builds a new wrapper over the live collection, so later changes and their
            // notifications show through it.
            get { return new ReadOnlyObservableCollection<IUiCommand>(commands); }
        }

        public ReadOnlyObservableCollection<IUiCommand> ToolBarCommands
        { 
            get { return new ReadOnlyObservableCollection<IUiCommand>(toolbarCommands); }
        }

        public Collection<IUiCommand> ContextMenuCommands
        {
            // The Collection constructor taking an IList wraps that list rather than copying it,
            // so changes made through this value reach the registry's own list.
            get { return new Collection<IUiCommand>(contextMenuCommands); }
        }

        public ReadOnlyObservableCollection<MenuItem> MenuCommands
        {
            get { return new ReadOnlyObservableCollection<MenuItem>(menuCommands); }
        }

        public ReadOnlyObservableCollection<InputBinding> InputBindings
        {
            get { return new ReadOnlyObservableCollection<InputBinding>(inputBindings); }
        }

        /// <summary>
        /// Gets a command from the registry.
        /// </summary>
        /// <returns>Returns the command or null if it is not present in the registry.</returns>
        public IUiCommand this[string commandID]
        {
            get
            {
                return Get(commandID);
            }
        }

        public IUiCommand Get(string commandID)
        {
            // Linear scan with case-sensitive string equality; a null ID matches nothing and gives
            // null. Because Add refuses duplicate IDs, at most one command can match.
            return commands.Where(x => x.ID.Equals(commandID)).FirstOrDefault();
        }

        public bool Exists(string commandID)
        {
            // Gives the same answer as Get returning non-null, but goes through the Commands
            // wrapper.
            return Commands.Any(x => x.ID.Equals(commandID));
        }

        /// <summary>
        /// Adds a new command to the registry.
        /// </summary>
        /// <param name="command">The command that will be added to the registry.</param>
        public void Add(IUiCommand command, bool addToToolbar = false, bool addToContextMenu = false)
        {
            // The duplicate check runs before any list is touched, so a refused command leaves the
            // registry unchanged; adding "Save" twice throws "Duplicate command 'Save'" on the
            // second call.
            if (commands.Any(x => x.ID.Equals(command.ID)))
                throw new Exception(string.Format("Duplicate command '{0}'", command.ID));

            commands.Add(command);

            // For a UiCommand, gesture text such as "Ctrl+S" yields Key.S with
            // ModifierKeys.Control, and the binding invokes the command's ICommand.
            if (command.KeyGestureKey != Key.None)
                inputBindings.Add(new KeyBinding(command.Command, command.KeyGestureKey, command.KeyGestureModifier));

            // This has to come after the command is added to commands, because AddToToolbar and
            // AddToContextMenu look the ID up through the indexer and ignore unknown IDs.
            if (addToToolbar)
                AddToToolbar(command.ID);

            if (addToContextMenu)
                AddToContextMenu(command.ID);
        }

        /// <summary>
        /// Adds multiple commands to the registry.
        /// </summary>
        /// <param name="commands">The list of commands that will be added to the registry.</param>
        public void Add(IList<IUiCommand> commands)
        {
            // Neither toolbar nor context-menu flag is passed here; the first duplicate throws,
            // leaving the commands before it registered.
            foreach (var command in commands)
                Add(command);
        }

        public void Remove(string commandID)
        {
            // An unknown ID is ignored. Each collection's Remove drops only the first occurrence,
            // so a command listed twice on the toolbar stays there once.
            var cmd = commands.Where(x => x.ID.Equals(commandID)).FirstOrDefault();
            if (cmd == null)
                return;
            commands.Remove(cmd);
            toolbarCommands.Remove(cmd);
            contextMenuCommands.Remove(cmd);
            // Menu nodes are matched by ID, and only the first one found depth-first is removed;
            // copies of the command placed in other menus remain.
            RemoveMenuItem(cmd);
            var b = inputBindings.Where(x => x.Command.Equals(cmd.Command)).FirstOrDefault();
            if (b != null)
                inputBindings.Remove(b);
        }

        public void AddToToolbar(string commandID)
        {
            // Unknown IDs are skipped silently and there is no check for an entry already on the
            // toolbar.
            if (this[commandID] != null)
                toolbarCommands.Add(this[commandID]);
        }

        public void AddToToolbar(IList<string> commandIDs)
        {
            foreach (var id in commandIDs)
                AddToToolbar(id);
        }

        public void AddToContextMenu(string commandID)
        {
            // Same rules as AddToToolbar: unknown IDs are skipped and repeats are added again.
            if (this[commandID] != null)
                contextMenuCommands.Add(this[commandID]);
        }

        public void AddToContextMenu(IList<string> commandIDs)
        {
            foreach (string id in commandIDs)
                AddToContextMenu(id);
        }

        public void AddMenu(string menuID, string displayText, int position = CommandPosition.DEFAULT)
        {
            // SearchMenuItem searches every level, so menu IDs are unique across the whole tree;
            // if the ID already exists, its text and position stay as they were.
            if (!string.IsNullOrEmpty(menuID) && SearchMenuItem(menuID) == null)
                AddMenuItem(new MenuItem(menuID, displayText, position));
        }

        public void AddSubMenu(string parentID, string menuID, string displayText, int position = CommandPosition.DEFAULT)
        {
            // If the parent is not in the tree, nothing happens; the new ID must also be unused
            // anywhere in the tree.
            if (!string.IsNullOrEmpty(parentID) && !string.IsNullOrEmpty(menuID) && SearchMenuItem(menuID) == null)
            {
                var parentMenu = SearchMenuItem(parentID);
                if (parentMenu != null)
                    AddMenuItem(new MenuItem(menuID, displayText, position), parentMenu);
            }
        }

        /// <summary>
        /// Turns a list of command IDs into nodes under an existing menu; an unknown menu ID makes
        /// the call a no-op, and unknown command IDs are skipped.
        /// </summary>
        public void AddCommandsToMenu(string menuID, string[] commandIDs)
        {
            var menu = SearchMenuItem(menuID);
            if (menu != null)
            {
                for (int idx = 0; idx < commandIDs.Length; idx++)
                {
                    var id = commandIDs[idx];
                    if (id.Equals(MenuItem.SEPARATOR_ID))
                    {
                        // A separator takes the Position of the command that follows it, so it
                        // sorts directly before that command. Example: menu [A(100)], IDs
                        // [separator, B] with B at 200: the separator (200) goes after A, then B
                        // (200) goes after the separator, because insertion stops only at a
                        // strictly greater position. With no registered command after it, the
                        // separator gets DEFAULT.
                        var position = CommandPosition.DEFAULT;
                        if (idx + 1 < commandIDs.Length)
                        {
                            var parentMenu = Get(commandIDs[idx + 1]);
                            if (parentMenu != null)
                                position = parentMenu.Position;
                        }
                        AddMenuItem(new MenuItem(MenuItem.SEPARATOR_ID, position), menu);
                    }
                    else
                    {
                        var cmd = Get(id);
                        if (cmd != null)
                            AddMenuItem(new MenuItem(cmd), menu);
                    }
                }
            }
        }

        /// <summary>
        /// Empties every collection, including the key bindings and the whole menu tree.
        /// </summary>
        public void Clear()
        {
            commands.Clear();
            toolbarCommands.Clear();
            contextMenuCommands.Clear();
            menuCommands.Clear();
            inputBindings.Clear();
        }

        public void UpdateCanExecute()
        {
            // WPF then re-queries CanExecute for every command that listens to
            // CommandManager.RequerySuggested, which covers handlers attached through
            // DelegateCommand.CanExecuteChanged.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Checks the current level first and only then descends into each node's SubItems in
        /// order, returning the first match; a null collection means the top level.
        /// </summary>
        private MenuItem SearchMenuItem(string id, ObservableCollection<MenuItem> collection = null)
        {
            if (collection == null)
                collection = menuCommands;
            var menu = collection.Where(x => x.ID.Equals(id)).FirstOrDefault();
            if (menu == null)
            {
                foreach (var item in collection)
                {
                    menu = SearchMenuItem(id, item.SubItems);
                    if (menu != null)
                        return menu;
                }
            }
            return menu;
        }

        private void AddMenuItem(MenuItem newMenuItem, MenuItem parentMenuItem = null)
        {
            if (newMenuItem == null)
                return;
            if (parentMenuItem == null)
            {
                // The new node goes before the first node with a strictly greater Position, so
                // equal positions keep insertion order. Example: positions [10, 20, 20, 30] plus a
                // new 20 gives an insert at index 3, before 30; a later BOTTOM node goes after
                // earlier BOTTOM nodes.
                var item = menuCommands.Where(x => x.Position > newMenuItem.Position).FirstOrDefault();
                if (item == null)
                    menuCommands.Add(newMenuItem);
                else
                    menuCommands.Insert(menuCommands.IndexOf(item), newMenuItem);
            }
            else
            {
                // Same ordering rule, applied inside the parent's SubItems.
                var item = parentMenuItem.SubItems.Where(x => x.Position > newMenuItem.Position).FirstOrDefault();
                if (item == null)
                    parentMenuItem.SubItems.Add(newMenuItem);
                else
                    parentMenuItem.SubItems.Insert(parentMenuItem.SubItems.IndexOf(item), newMenuItem);
            }
        }

        private void RemoveMenuItem(IUiCommand cmd)
        {
            if (cmd == null)
                return;
            RemoveMenuItem(menuCommands, cmd.ID);
        }

        private bool RemoveMenuItem(ObservableCollection<MenuItem> parentCollection, string commandToRemove)
        {
            // Enumerating a ToList snapshot lets the item be removed from the live collection
            // without breaking the loop.
            foreach (var item in parentCollection.ToList())
            {
                if (item.ID.Equals(commandToRemove))
                {
                    parentCollection.Remove(item);
                    return true;
                }

                // A true result from any depth ends the whole search, so at most one node is
                // removed per call.
                if (RemoveMenuItem(item.SubItems, commandToRemove))
                    return true;
            }

            return false;
        }

    }

}
