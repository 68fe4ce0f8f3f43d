using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;

namespace RENDANOR.LTT.Commands
{
    /// <summary>
    /// Interface for UI commmand registry.
    /// </summary>
    public interface ICommandRegistry
    {
        /// <summary>
        /// Gets command collection.
        /// </summary>
        ReadOnlyObservableCollection<IUiCommand> Commands { get; }

        /// <summary>
        /// Gets toolbar command collection.
        /// </summary>
        ReadOnlyObservableCollection<IUiCommand> ToolBarCommands { get; }

        /// <summary>
        /// Gets context menu command collection.
        /// </summary>
        Collection<IUiCommand> ContextMenuCommands { get; }

        /// <summary>
        /// Gets menu command collection.
        /// </summary>
        ReadOnlyObservableCollection<MenuItem> MenuCommands { get; }
        /// <summary>
        /// Key and mouse bindings of the registered commands, read-only for consumers. Presumably
        /// attached to a window by the caller.
        /// </summary>
        ReadOnlyObservableCollection<InputBinding> InputBindings { get; }

        /// <summary>
        /// Gets command definition with specified command ID.
        /// </summary>
        /// <param name="commandID">Specified command ID.</param>
        /// <returns>UI command interface.</returns>
        IUiCommand this[string commandID] { get; }

        /// <summary>
        /// Same lookup as the indexer, usable where an indexer cannot be called, such as through a
        /// method group.
        /// </summary>
        IUiCommand Get(string commandID);

        /// <summary>
        /// Checks if the command exists.
        /// </summary>
        /// <param name="commandID">Specified command ID.</param>
        /// <returns>True if found, otherwise false.</returns>
        bool Exists(string commandID);

        /// <summary>
        /// Adds new UI command to the command registry.
        /// </summary>
        /// <param name="command">Command definition interface of UI command.</param>
        /// <param name="addToToolbar">True if UI command should be added to toolbar, otherwise false.</param>
        void Add(IUiCommand command, bool addToToolbar = false, bool addToContextMenu = false);

        /// <summary>
        /// Adds new UI command to the command registry.
        /// </summary>
        /// <param name="commands">Command definition interfaces of a group of UI commands.</param>
        void Add(IList<IUiCommand> commands);

        /// <summary>
        /// Removes specified command from the only from the command registry.
        /// </summary>
        /// <param name="commandID">Specified command ID.</param>
        void Remove(string commandID);

        /// <summary>
        /// Adds specified command to the toolbar collection.
        /// </summary>
        void AddToToolbar(string commandID);
        /// <summary>
        /// Adds each listed ID to the toolbar, as the single-ID overload does.
        /// </summary>
        void AddToToolbar(IList<string> commandIDs);
        /// <summary>
        /// Context menu membership is kept apart from the registry itself. ContextMenuCommands is a
        /// plain Collection, so callers can change it directly as well.
        /// </summary>
        void AddToContextMenu(string commandID);
        /// <summary>
        /// Adds each listed ID to the context menu, as the single-ID overload does.
        /// </summary>
        void AddToContextMenu(IList<string> commandIDs);
        /// <summary>
        /// The default position 1073741823 is 2^30 - 1, about half of int.MaxValue. It sorts a menu
        /// after any item with a smaller position and stays below int.MaxValue, as Position
        /// requires.
        /// </summary>
        void AddMenu(string menuID, string displayText, int position = 1073741823);
        /// <summary>
        /// Same default position as AddMenu. The parent menu given by parentID has to be added
        /// before its sub menus can refer to it.
        /// </summary>
        void AddSubMenu(string parentID, string menuID, string displayText, int position = 1073741823);

        /// <summary>
        /// UI commands to menu.
        /// </summary>
        /// <param name="menuID">Specified menu ID.</param>
        /// <param name="commandIDs">Command IDs collection.</param>
        void AddCommandsToMenu(string menuID, string[] commandIDs);

        /// <summary>
        /// Clears all the commands from the registry.
        /// </summary>
        void Clear();

        /// <summary>
        /// Makes every registered command re-evaluate CanExecute, for example after the logged-in
        /// user or a station state has changed.
        /// </summary>
        void UpdateCanExecute();
    }
}
