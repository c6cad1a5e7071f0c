// Stand-in for Windows' WMI (System.Management), which these machines lack and which Mono only
// leaves unimplemented. It answers "SELECT * FROM Class" with the instances of that class read
// from Class.tsv in the folder named by WMI_STUB_DIR (else the current folder): a first line of
// property names separated by tabs, then one instance a line. No such file: no instances.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        // Runs the query, as WMI does, when the results are asked for.
        public ManagementObjectCollection Get()
        {
            Match match = Regex.Match(query, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new NotSupportedException("Only SELECT * FROM Class is supported: " + query);
            }

            string folder = Environment.GetEnvironmentVariable("WMI_STUB_DIR") ?? Directory.GetCurrentDirectory();
            string path = Path.Combine(folder, match.Groups[1].Value + ".tsv");
            var instances = new List<ManagementObject>();
            if (File.Exists(path))
            {
                string[] lines = File.ReadAllLines(path);
                string[] names = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] values = lines[i].Split('\t');
                    var instance = new ManagementObject();
                    for (int column = 0; column < names.Length && column < values.Length; column++)
                    {
                        instance.Properties[names[column]] = new PropertyData { Value = values[column] };
                    }

                    instances.Add(instance);
                }
            }

            return new ManagementObjectCollection(instances);
        }

        // Holds nothing to release; WMI's searcher does.
        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IDisposable
    {
        private readonly List<ManagementObject> instances;

        internal ManagementObjectCollection(List<ManagementObject> instances)
        {
            this.instances = instances;
        }

        public IEnumerator<object> GetEnumerator()
        {
            return instances.GetEnumerator();
        }

        // Holds nothing to release; WMI's collection does.
        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>();
    }

    public class PropertyData
    {
        public object Value { get; set; }
    }
}
