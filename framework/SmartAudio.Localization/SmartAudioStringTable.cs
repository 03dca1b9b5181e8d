using System.Collections.Generic;
using System.Reflection;

namespace SmartAudio.Localization
{
    /// <summary>
    /// Base of the string tables. A registered table can be asked for a string by its property
    /// name without creating an instance of it.
    /// </summary>
    public class SmartAudioStringTable
    {
        private static readonly List<SmartAudioStringTable> _tables = new List<SmartAudioStringTable>();

        protected static void RegisterStringTable(SmartAudioStringTable table)
        {
            lock (_tables)
            {
                if (!_tables.Contains(table))
                {
                    _tables.Add(table);
                }
            }
        }

        /// <summary>
        /// The string named key from the first registered table that has it, or null.
        /// </summary>
        public static string GetString(string key)
        {
            lock (_tables)
            {
                foreach (SmartAudioStringTable table in _tables)
                {
                    PropertyInfo property = table.GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
                    if (property != null && property.PropertyType == typeof(string))
                    {
                        return (string)property.GetValue(table);
                    }
                }
            }
            return null;
        }
    }
}
