// Stand-in for the host program's settings and logging (Aisino.Framework.Plugin.Core.Util).
// MAIN_PATH is the running program's folder; every other key is a key=value line of Bin/host.properties there.
using System;
using System.Collections.Generic;
using System.IO;
using log4net;

namespace Aisino.Framework.Plugin.Core.Util
{
    public class PropertyUtil
    {
        private static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin", "host.properties"); }
        }

        public static string GetValue(string key)
        {
            return GetValue(key, string.Empty);
        }

        public static string GetValue(string key, string defaultValue)
        {
            if (key == "MAIN_PATH")
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    if (line.StartsWith(key + "="))
                    {
                        return line.Substring(key.Length + 1);
                    }
                }
            }
            return defaultValue;
        }

        public static void SetProperty(string key, string value)
        {
            List<string> lines = new List<string>();
            if (File.Exists(FilePath))
            {
                lines.AddRange(File.ReadAllLines(FilePath));
            }
            lines.RemoveAll(line => line.StartsWith(key + "="));
            lines.Add(key + "=" + value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public class LogUtil
    {
        public static ILog GetLogger<T>()
        {
            return LogManager.GetLogger(typeof(T));
        }
    }
}
