/*
 * A menu node: a UiCommand that has its own list of child nodes, so menus nest as a tree. A node
 * is a separator, a heading that carries only text, or a copy of a registered command.
 */
using RENDANOR.Common;

namespace RENDANOR.LTT.Commands
{
    public class MenuItem : UiCommand
    {
        public const string SEPARATOR_ID = "MENU_SEPARATOR";

        public bool IsSeparator
        {
            get;
            set;
        }

        public ObservableRangeCollection<MenuItem> SubItems
        {
            get;
            set;
        }

        /// <summary>
        /// Only this constructor sets IsSeparator, and it leaves the display text empty; a MenuItem
        /// built from another command does not take over its IsSeparator.
        /// </summary>
        public MenuItem(string ID, int position = CommandPosition.DEFAULT) : base(ID, "", position)
        {
            IsSeparator = true;
            SubItems = new ObservableRangeCollection<MenuItem>();
        }

        public MenuItem(string ID, string displayText, int position = CommandPosition.DEFAULT) : base(ID, displayText, position)
        {
            SubItems = new ObservableRangeCollection<MenuItem>();
        }

        public MenuItem(IUiCommand cmd) : base(cmd)
        {
            SubItems = new ObservableRangeCollection<MenuItem>();
        }
    }
}
