/*
 * Dictionary wrapper keyed by string that returns a fixed default for unknown keys and lets Set
 * insert or overwrite in one call. The parameterless constructor leaves the default at default(T).
 */
using System.Collections.Generic;

namespace MesSyStreaming.TestStandInterface
{
    public class KeyValuePairMemory<T>
    {
        readonly Dictionary<string, T> memory = new Dictionary<string, T>();

        public readonly T defaultValue;

        public KeyValuePairMemory()
        { }

        public KeyValuePairMemory(T defaultValue)
        {
            this.defaultValue = defaultValue;
        }

        /// <summary>
        /// A null key throws ArgumentNullException from the dictionary.
        /// </summary>
        public T Get(string key)
        {            
            return Contains(key) ? GetObject(key) : defaultValue;
        }

        public void Set(string key, T value)
        {
            if (Contains(key))
               memory[key] = value;
            else
                memory.Add(key, value);
        }

        private T GetObject(string key)
        {
            memory.TryGetValue(key, out T obj);
            return obj;
        }

        private bool Contains(string key)
        {
            return memory.ContainsKey(key);
        }
    }
}
