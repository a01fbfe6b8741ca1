/*
 * Collects text parts, trimmed and with empty ones dropped, and joins them with a delimiter,
 * either in insertion order or sorted. Parts are stored as trimmed strings, so comparisons and
 * output always use the trimmed form.
 */
using System;
using System.Collections;

namespace CYDARA.Anwendungs_Infrastruktur.Utils
{
    public class StringJoiner
    {
        private ArrayList m_parts = new ArrayList();

        public StringJoiner(string[] parts = null)
        {
            if (parts != null)
            {
                // Each array element is trimmed, and elements that are empty or only whitespace
                // are not stored.
                foreach (string s in parts)
                {
                    if (s.Trim().Length > 0)
                        m_parts.Add(s.Trim());
                }
            }
        }

        public int Count { get { return m_parts.Count; } }

        public void Add(object data)
        {
            // Null and DBNull.Value both become an empty string and are therefore skipped, so
            // database fields can be passed in directly.
            if (data == null) data = "";
            if (Convert.IsDBNull(data)) data = "";
            // Non-string values are stored through ToString, so Add(5) stores "5".
            string temp = data.ToString();
            if (temp.Trim().Length > 0)
                m_parts.Add(temp.Trim());
        }

        private string ConvertIt(Object o)
        {
            return o.ToString();
        }

        public bool Contains(object s)
        {
            // ArrayList.Contains uses Equals against the stored trimmed strings, so " a " does not
            // match a stored "a", and neither does the number 5 match a stored "5".
            return m_parts.Contains(s);
        }

        /// <summary>
        /// Returns one delimiter per stored part, e.g. three parts with "," give ",,,".
        /// </summary>
        public string GetSplitterString(string delimiter)
        {
            string splitterString = "";
            foreach (string s in m_parts)
                splitterString += delimiter;
            return splitterString;
        }

        public string GetString(string delimiter)
        {
            object[] objects = m_parts.ToArray();
            string[] converted = Array.ConvertAll(objects, new Converter<object, string>(ConvertIt));
            string result = String.Join(delimiter, converted);
            result = result.Trim();
            return result;
        }

        public string GetSortedString(string delimiter)
        {
            object[] objects = m_parts.ToArray();
            string[] converted = Array.ConvertAll(objects, new Converter<object, string>(ConvertIt));
            // Array.Sort on strings uses the default culture-sensitive comparison.
            Array.Sort(converted);
            string result = String.Join(delimiter, converted);
            result = result.Trim();
            return result;
        }
    }
}
