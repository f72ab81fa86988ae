/*
 * Holds build and installation data in static fields behind a lazily created singleton, and
 * formats the times as invariant-culture date strings. Because the fields are static, values set
 * through the instance are shared across the whole process.
 */
using System;
using System.Globalization;

namespace GateControl.Utils
{
    public class BuildDateHelper
    {
        private static BuildDateHelper instance = null;
        private static int revision;
        private static int build;
        private static long installationTime;
        private static DateTime buildTime;
        private BuildDateHelper() { }

        public static BuildDateHelper getInstance()
        {
            if (instance == null)
            {
                instance = new BuildDateHelper();
            }

            return instance;
        }

        public int Revision
        {
            get => revision;
            set => revision = value;
        }

        public int Build
        {
            get => build;
            set => build = value;
        }

        public long InstallationTime
        {
            get => installationTime;
            set => installationTime = value;
        }

        public DateTime BuildTime
        {
            get => buildTime;
            set => buildTime = value;
        }

        public string BuildDateStr => BuildTimeToDateStr();

        public string BuildTimeToDateStr()
        {
            return BuildTime.ToString("yyyy.MM.dd. HH:mm:ss", CultureInfo.InvariantCulture);
        }
        
        public string LastUpdateTimeToDateStr() {
       
            DateTime zeroTime = new DateTime(1970, 1, 1);
            // InstallationTime is treated as milliseconds since 1970. Integer division drops the
            // milliseconds, then seconds become 100-nanosecond ticks. For example, 1500 ms gives 1
            // s, which is 10,000,000 ticks.
            long ticks = InstallationTime / 1000 * 10000000;
            DateTime lastUpdateTime = new DateTime(zeroTime.Ticks + ticks);
            // A fixed one-hour shift, not a time-zone lookup. The 1500 ms example therefore prints
            // 1970.01.01. 01:00:01.
            lastUpdateTime = lastUpdateTime.AddHours(1);
            return lastUpdateTime.ToString("yyyy.MM.dd. HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
