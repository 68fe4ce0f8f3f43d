/*
 * Base for the selectable entries in the station config lists. Each entry wraps an item, a display
 * ItemName and an Enabled flag, and counts named children for display. Equality and hashing use
 * only ItemName, so two entries with the same name but different items compare equal and collide
 * in sets. Children are counted in a private dictionary and republished as Childs strings such as
 * "A (2)" after each change.
 */
using RENDANOR.LTT.ViewModels.Base;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class ItemListBase<T> : PropertyChangedBase, IItemList<T>
    {
        #region CTOR
        public ItemListBase()
        {

        }
        #endregion 

        #region Properties
        public T Item { get; set; }

        public string ItemName { get; set; }

        private bool enabled;
        public bool Enabled
        {
            get
            {
                return enabled;
            }                
            set
            {
                // Only a real change reaches SetProperty.
                if(enabled != value)
                {
                    SetProperty(ref enabled, value);
                }                
            }
        }

        public List<string> Childs { get; set; }
        #endregion

        #region Fields
        private IDictionary<string, int> _childs = new Dictionary<string, int>();
        #endregion

        #region Methods
        public override bool Equals(object obj)
        {
            if (!(obj is ItemListBase<T>))
                return false;
            var item = obj as ItemListBase<T>;
            if (item == null)
                return false;
            // This is the static object.Equals, so two null names count as equal.
            return Equals(ItemName, item.ItemName);
        }

        public static bool operator ==(ItemListBase<T> x, ItemListBase<T> y)
        {
            // The casts to object keep the null check from calling this operator again.
            if (((object)x) == null)
                return ((object)y) == null;
            return x.Equals(y);
        }

        public static bool operator !=(ItemListBase<T> x, ItemListBase<T> y)
        {
            return !(x == y);
        }

        public override int GetHashCode()
        {
            // With ItemName null the hash is 47. Otherwise 47*53 = 2491 is XORed with the name's
            // hash, because * binds tighter than ^.
            var hash = 47;
            if (ItemName != null)
                hash = hash * 53 ^ ItemName.GetHashCode();
            return hash;
        }

        public void AddChild(string child)
        {
            if (_childs.ContainsKey(child))
                _childs[child]++;
            else
                _childs.Add(child, 1);

            // For example, adding A twice and B once leaves Childs holding "A (2)" and "B (1)".
            Childs = _childs.Select(x => $"{x.Key} ({x.Value})").ToList();
            OnPropertyChanged("Childs");
        }

        /// <summary>
        /// Takes the display text, such as "A (2)", not the bare key. It drops that text and every
        /// key whose current text matches it. Childs must already be set by AddChild or
        /// ClearChilds, because it is copied first.
        /// </summary>
        public void RemoveChild(string child)
        {
            List<string> oldChilds = Childs.ToList();
            oldChilds.Remove(child);
            foreach (var key in _childs.Where(x => $"{x.Key} ({x.Value})" == child).Select(x => x.Key).ToList())
                _childs.Remove(key);
            Childs = oldChilds;
            OnPropertyChanged("Childs");
        }

        public void ClearChilds()
        {
            _childs.Clear();
            Childs = new List<string>();
            OnPropertyChanged("Childs");
        }

        public bool ChildsContains(string childName)
        {
            // Checks the bare key, such as "A", not the display text.
            return _childs.ContainsKey(childName);
        }
        #endregion
    }
}
