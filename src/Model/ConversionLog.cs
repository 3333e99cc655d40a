/*
 * ConversionLog is one log entry whose numeric level maps to a name. ConversionalLogCollection
 * files entries in a two-level dictionary keyed first by source and then by log type. The add
 * methods create any missing inner dictionary or list on demand, so callers never have to create
 * keys first.
 */
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class ConversionLog
    {
        public ConversionLog()
        {
        }

        public ConversionLog(int level, string time, string from, string content, string comment)
        {
            Level = level;
            Time = time;
            From = from;
            Content = content;
            Comment = comment;
        }

        public int Level { get; set; }
        public string Time { get; set; }
        public string From { get; set; }
        public string Content { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Maps levels 1–6 to names; any other value, including 0, reads as "Info", the same as
        /// level 3.
        /// </summary>
        public string LevelStr
        {
            get
            {
                switch (Level)
                {
                    case 1:
                        return "Debug";
                    case 2:
                        return "Trace";
                    case 3:
                        return "Info";
                    case 4:
                        return "Warning";
                    case 5:
                        return "Error";
                    case 6:
                        return "Fatal";
                    default:
                        return "Info";
                }
            }
        }
    }

    public class ConversionalLogCollection
    {
        public ConversionalLogCollection()
        {
            Log = new Dictionary<string, Dictionary<string, List<ConversionLog>>>();
        }

        /// <summary>
        /// Appends to the lists already stored for that source rather than replacing them, so
        /// calling it twice with the same input duplicates the entries. A null lList throws when
        /// the foreach starts.
        /// </summary>
        public void AppendLogs(string source, Dictionary<string, List<ConversionLog>> lList)
        {
            if (!Log.ContainsKey(source))
            {
                Log.Add(source, new Dictionary<string, List<ConversionLog>>());
            }
            foreach (KeyValuePair<string, List<ConversionLog>> pair in lList)
            {
                if (!Log[source].ContainsKey(pair.Key))
                {
                    Log[source].Add(pair.Key, new List<ConversionLog>());
                }
                Log[source][pair.Key].AddRange(pair.Value);
            }
        }

        public void AddLog(string source, string strLogType, ConversionLog lg)
        {
            if (!Log.ContainsKey(source))
            {
                Log.Add(source, new Dictionary<string, List<ConversionLog>>());
            }
            if (!Log[source].ContainsKey(strLogType))
            {
                Log[source].Add(strLogType, new List<ConversionLog>());
            }
            Log[source][strLogType].Add(lg);
        }

        /// <summary>
        /// Removes the source and adds it straight back with an empty inner dictionary, so a known
        /// source stays present with no logs, while an unknown source is left absent.
        /// </summary>
        public void DeleteLog(string source)
        {
            if (Log.ContainsKey(source))
            {
                Log.Remove(source);
                Log[source] = new Dictionary<string, List<ConversionLog>>();
            }
        }

        public Dictionary<string, Dictionary<string, List<ConversionLog>>> Log { get; set; }
    }
}
