/*
 * A checkable row in the transfer list, with an id, a parent id and a name. IsCheckedChanged fires
 * only when IsChecked really changes, after PropertyChanged has been raised, so assigning the
 * current value notifies nobody.
 */
using RENDANOR.LTT.ViewModels.Base;
using System;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager
{
    public class TransferItem : PropertyChangedBase
    {
        #region States

        private bool _isChecked;

        #endregion States

        #region Events

        public event Action IsCheckedChanged;

        #endregion Events

        #region Properties

        public int Id { get; private set; }
        public int ParentId { get; private set; }

        public string Name { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (SetProperty(ref _isChecked, value)) { IsCheckedChanged?.Invoke(); }
            }
        }

        public bool IsTable { get; set; }

        #endregion Properties

        public TransferItem(int parentId, int id, string name)
        {
            Id = id;
            ParentId = parentId;
            Name = name;
            IsTable = false;
            // Assigning false here raises nothing, because the field already starts false.
            IsChecked = false;
        }

        public TransferItem(int parentId, int id, string name, bool isTable) : this(parentId, id, name)
        {
            IsTable = isTable;
        }
    }
}
