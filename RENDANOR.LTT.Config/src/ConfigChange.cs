using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.Config
{
    /// <summary>
    /// One item that differs between two configurations; an empty value means the item is
    /// missing on that side.
    /// </summary>
    public class ConfigChange
    {
        public string ItemName { get; set; }
        public string NewValue { get; set; }
        public string OldValue { get; set; }

        /// <summary>
        /// Items whose value differs, or that only one side has, in the order of the current
        /// items followed by those only the last configuration had.
        /// </summary>
        internal static List<ConfigChange> Compare(IDictionary<string, string> current, IDictionary<string, string> last)
        {
            var changes = new List<ConfigChange>();
            foreach (var item in current)
            {
                string oldValue;
                if (!last.TryGetValue(item.Key, out oldValue))
                    changes.Add(new ConfigChange { ItemName = item.Key, NewValue = item.Value, OldValue = "" });
                else if (oldValue != item.Value)
                    changes.Add(new ConfigChange { ItemName = item.Key, NewValue = item.Value, OldValue = oldValue });
            }
            foreach (var item in last.Where(x => !current.ContainsKey(x.Key)))
                changes.Add(new ConfigChange { ItemName = item.Key, NewValue = "", OldValue = item.Value });
            return changes;
        }
    }
}
