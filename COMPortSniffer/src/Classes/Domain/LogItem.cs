/*
 * Merges consecutive ComPortData chunks from one source into a single record spanning the first to
 * the last chunk's time mark, and formats it as a log line. The constructor copies the first
 * chunk, Add extends the end mark and appends bytes, and HasAnotherSource lets the caller decide
 * when a new item must be started.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalordriver.COMPortSniffer.Classes.Domain
{
    public class LogItem
    {
        public string Source { get; set; }
        public TimeSpan StartTimeMark { get; set; }
        public TimeSpan EndTimeMark { get; set; }
        public List<byte> Data { get; set; }

        public LogItem(ComPortData sourceData)
        {
            Source = sourceData.Source;
            StartTimeMark = sourceData.TimeMark;
            EndTimeMark = sourceData.TimeMark;
            // Only the first Received bytes are copied, e.g. a 1024-byte buffer with Received 3
            // yields 3 bytes.
            Data = new List<byte>(sourceData.Buffer.Take(sourceData.Received));
        }

        public string BuildLogMessage()
        {
            // Produces "source | start | end | bytes", e.g. "<source> | 00:00:01.5000000 |
            // 00:00:02 | 0A FF 1B"; bytes are two-digit uppercase hex, spaces between, trailing
            // space trimmed, and empty data gives an empty last field.
            const string format = "{0} | {1} | {2} | {3}";
            return string.Format(format, Source,
                                 StartTimeMark,
                                 EndTimeMark,
                                 Data.Aggregate(string.Empty, (result, x) => result + x.ToString("X2") + " ").Trim());
        }

        public bool HasAnotherSource(string source)
        {
            // string.Equals is ordinal and case-sensitive; a null Source throws
            // NullReferenceException here.
            return !Source.Equals(source);
        }

        public LogItem Add(ComPortData sourceData)
        {
            EndTimeMark = sourceData.TimeMark;
            Data.AddRange(sourceData.Buffer.Take(sourceData.Received));
            // Returns the same instance so calls can be chained.
            return this;
        }
    }
}
