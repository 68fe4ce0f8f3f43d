/*
 * A bindable description of a command: ID, display name, sort position, the ICommand to run,
 * optional key gesture text and icon data. ID, Position, Command and KeyGestureText are set only
 * by the constructors; DisplayName, IsEnabled and IsChecked go through the base SetProperty. When
 * built from a System.Drawing bitmap, SmallImage and LargeImage convert it to a WPF BitmapImage on
 * first read and keep the result. KeyGestureKey and KeyGestureModifier parse the gesture text on
 * every read, and CommandRegistry.Add uses them to create key bindings.
 */
using RENDANOR.LTT.ViewModels.Base;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RENDANOR.LTT.Commands
{
    public class UiCommand : PropertyChangedBase, IUiCommand
    {
        private string displayName = "";
        private bool isEnabled = true;
        private string iconId;
        private BitmapImage smallImage;
        private BitmapImage largeImage;
        private bool isChecked = false;
        /// <summary>
        /// Source for the image properties; only the Bitmap constructor sets it.
        /// </summary>
        private System.Drawing.Bitmap bitmapImage;

        /// <summary>
        /// Static and shared by every instance; read only when an image is first converted, so a
        /// later change does not affect images already produced.
        /// </summary>
        public static int LargeImageSizeInPixels = 32;
        public static int SmallImageSizeInPixels = 32;
        /// <summary>
        /// While this is null, IconId gives null unless an icon ID was passed in.
        /// </summary>
        public static Dictionary<string, string> CommandIconAutoMap = null;

        /// <summary>
        /// Reading cmd.SmallImage and cmd.LargeImage forces the source's conversion, so the copy
        /// gets finished images but not the source bitmap. IsEnabled is not copied, so the copy
        /// starts enabled.
        /// </summary>
        public UiCommand(IUiCommand cmd)
        {
            ID = cmd.ID;
            DisplayName = cmd.DisplayName;
            Position = cmd.Position;
            IsChecked = cmd.IsChecked;
            IsCheckable = cmd.IsCheckable;
            Command = cmd.Command;
            KeyGestureText = cmd.KeyGestureText;
            iconId = cmd.IconId;
            smallImage = cmd.SmallImage;
            largeImage = cmd.LargeImage;
        }

        /// <summary>
        /// No ICommand is set; MenuItem headings and separators are built through this constructor.
        /// </summary>
        public UiCommand(string ID, string displayText, int position = RENDANOR.LTT.Commands.CommandPosition.DEFAULT)
            : this(ID, displayText, null, null, (string)null, position)
        {
        }

        /// <summary>
        /// The display text also serves as the ID.
        /// </summary>
        public UiCommand(string displayText, ICommand command, int position = RENDANOR.LTT.Commands.CommandPosition.DEFAULT)
            : this(displayText, displayText, command, null, (string)null, position)
        { }

        public UiCommand(string ID, string displayText, ICommand command, int position = RENDANOR.LTT.Commands.CommandPosition.DEFAULT)
            : this(ID, displayText, command, null, (string)null, position)
        { }

        /// <summary>
        /// The display text doubles as the ID; with SingleInvoke the command can't run twice at once.
        /// </summary>
        public UiCommand(string displayText, ICommand command, UiCommandExecutionMode executionMode)
            : this(displayText, displayText, executionMode == UiCommandExecutionMode.SingleInvoke ? new SingleInvokeCommand(command) : command, null, (string)null)
        { }

        /// <summary>
        /// The (string)null casts in these chains pick the iconId overload; a bare null would match
        /// both the string and the Bitmap constructor.
        /// </summary>
        public UiCommand(string ID, string displayText, ICommand command, string keyGestureText, int position = RENDANOR.LTT.Commands.CommandPosition.DEFAULT)
            : this(ID, displayText, command, keyGestureText, (string)null, position)
        { }

        public UiCommand(string ID, string displayText, ICommand command, string keyGestureText, string iconId, int position = RENDANOR.LTT.Commands.CommandPosition.DEFAULT)
        {
            this.ID = ID;
            DisplayName = displayText;
            Command = command;
            KeyGestureText = keyGestureText;
            this.iconId = iconId;
            Position = position;
        }

        public UiCommand(string ID, string displayText, ICommand command, string keyGestureText, System.Drawing.Bitmap image, int position = RENDANOR.LTT.Commands.CommandPosition.DEFAULT)
        {
            this.ID = ID;
            DisplayName = displayText;
            Command = command;
            KeyGestureText = keyGestureText;
            this.bitmapImage = image;
            Position = position;
        }

        public string ID { get; private set; }

        public string DisplayName    
        { 
            get 
            { 
                return displayName; 
            }
            set 
            { 
                SetProperty(ref displayName, value, "DisplayName"); 
            } 
        }

        public int Position { get; private set; }

        public bool IsEnabled
        { 
            get { return isEnabled; }
            set 
            { 
                SetProperty(ref isEnabled, value, "IsEnabled"); 
            }
        }

        public ICommand Command { get; private set; }

        public string IconId
        {
            get
            {
                // Only a non-null lookup result is kept, so an ID missing from the map is looked
                // up again on the next read, and a map assigned later still takes effect.
                if (iconId == null)
                    iconId = GetIconId(ID);
                return iconId;
            }
        }

        public BitmapImage SmallImage
        {
            get
            {
                // Null when no bitmap was given; otherwise converted once at
                // SmallImageSizeInPixels and reused.
                if (smallImage == null)
                {
                    if (bitmapImage == null)
                        return null;
                    smallImage = ToBitmapImage(bitmapImage, SmallImageSizeInPixels);
                }

                return smallImage;
            }
        }

        public BitmapImage LargeImage
        {
            get
            {
                if (largeImage == null)
                {
                    if (bitmapImage == null)
                        return null;
                    largeImage = ToBitmapImage(bitmapImage, LargeImageSizeInPixels);
                }

                return largeImage;
            }
            
        }

        public string KeyGestureText { get; private set; }

        public Key KeyGestureKey
        {
            get
            {
                // Null text gives Key.None, which CommandRegistry.Add treats as "no binding".
                if (KeyGestureText != null)
                {
                    var x = new KeyGestureConverter().ConvertFrom(KeyGestureText) as KeyGesture;
                    if (x != null)
                        return x.Key;
                }
                return Key.None;
            }
        }

        public ModifierKeys KeyGestureModifier
        {
            get
            {
                // For example, "Ctrl+Shift+S" yields Control | Shift.
                if (KeyGestureText != null)
                {
                    var x = new KeyGestureConverter().ConvertFrom(KeyGestureText) as KeyGesture;
                    if (x != null)
                        return x.Modifiers;
                }
                return ModifierKeys.None;
            }
        }

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }

            set
            {
                SetProperty(ref isChecked, value, "IsChecked");
            }
        }

        public bool IsCheckable
        {
            get;
            set;
        }

        public void RaiseCommandCanExecuteChanged()
        {
            // Only DelegateCommand instances are notified, and only their own handlers run; for
            // other ICommand types nothing happens.
            if (Command != null)
            {
                var c = Command as DelegateCommand;
                if (c != null)
                    c.RaiseCanExecuteChanged();
            }
        }

        private Image ToImage(System.Drawing.Bitmap bitmap, int size = 0)
        {
            // Stretch.None keeps the image at its pixel size instead of filling the control.
            return new Image() { Source = ToBitmapImage(bitmap, size), Stretch = System.Windows.Media.Stretch.None };
        }

        private BitmapImage ToBitmapImage(System.Drawing.Bitmap bitmap, int size = 0)
        {
            var map = bitmap;
            // With a positive size the bitmap is rescaled to a size-by-size square, ignoring
            // aspect ratio: a 64x48 source at size 32 becomes 32x32. A size of 0 keeps the
            // original.
            if (size > 0)
                map = new System.Drawing.Bitmap(bitmap, size, size);
            var ms = new MemoryStream();
            map.Save(ms, ImageFormat.Png);
            var bmpImage = new BitmapImage();
            bmpImage.BeginInit();
            // The BitmapImage reads from its own stream over a byte copy of the PNG data, not from
            // the stream the encoder wrote to.
            bmpImage.StreamSource = new MemoryStream(ms.ToArray());
            bmpImage.EndInit();
            return bmpImage;
        }

        private string GetIconId(string id)
        {
            // No map, or no entry for this ID, gives null.
            if (CommandIconAutoMap == null)
                return null;
            if (CommandIconAutoMap.ContainsKey(id))
                return CommandIconAutoMap[id];
            else
                return null;
        }

    }
}
