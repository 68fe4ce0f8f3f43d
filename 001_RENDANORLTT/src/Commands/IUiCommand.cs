using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RENDANOR.LTT.Commands
{
    /// <summary>
    /// Interface for commands.
    /// </summary>
    public interface IUiCommand : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets command unique ID.
        /// </summary>
        string ID { get; }
        /// <summary>
        /// Gets or sets command display name.
        /// </summary>
        string DisplayName { get; set; }
        /// <summary>
        /// Gets command or menu item position. Lower presidency means closer to menu start. Value must be lower than int.MaxValue.
        /// </summary>
        int Position { get; }
        /// <summary>
        /// Gets or sets if the command/menu item is enabled.
        /// </summary>
        bool IsEnabled { get; set; }
        /// <summary>
        /// Gets icon ID. Used to match the icon.
        /// </summary>
        string IconId { get; }
        /// <summary>
        /// Gets command.
        /// </summary>
        ICommand Command { get; }
        /// <summary>
        /// Gets small image used for toolbar or menu item.
        /// </summary>
        BitmapImage SmallImage { get; }
        /// <summary>
        /// Gets large image.
        /// </summary>
        BitmapImage LargeImage { get; }
        /// <summary>
        /// Gets HotKey (Shortcut) name as text
        /// </summary>
        string KeyGestureText { get; }
        /// <summary>
        /// Gets HotKey (Shortcut) JUST key
        /// </summary>
        Key KeyGestureKey { get; }
        /// <summary>
        /// Gets HotKey (Shortcut) Modifier (e.g. Alt)
        /// </summary>
        ModifierKeys KeyGestureModifier { get; }

        /// <summary>
        /// Gets or sets if the commad is checked. Applicaple to commands used as menu items
        /// </summary>
        bool IsChecked { get; set; }

        /// <summary>
        /// Gets or sets if the command can be checked. Used  to distinguish between simple menu items and checkabel commands.
        /// </summary>
        bool IsCheckable { get; set; }

        /// <summary>
        /// Re-evaluates whether the command can be executed.
        /// </summary>
        void RaiseCommandCanExecuteChanged();
    }
}
