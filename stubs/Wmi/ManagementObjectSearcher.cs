// A stand-in for the machine's WMI (System.Management), which Mono does not implement. It keeps
// WMI's type names and the members that GalroZo calls, and answers a "SELECT … FROM class
// [WHERE property = 'value']" query from a small settings file: GALROZO_WMI names the file, else
// wmi.ini beside the program. Each [class] section of the file is one instance of that class,
// with one "property=value" line per property.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, string> _properties;

        internal ManagementBaseObject(Dictionary<string, string> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// A property the instance lacks gives null here, unlike System.Management, which throws a
        /// ManagementException. Every value found is a string, where WMI gives typed values such as
        /// integers.
        /// </summary>
        public object? this[string propertyName] => _properties.TryGetValue(propertyName, out var value) ? value : null;
    }

    public sealed class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementBaseObject> _objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            _objects = objects;
        }

        public IEnumerator GetEnumerator() => _objects.GetEnumerator();
    }

    public sealed class ManagementObjectSearcher : IDisposable
    {
        /// <summary>
        /// Only a single SELECT … FROM class with at most one quoted equality condition is
        /// understood, unlike WQL, which also takes AND, OR, other operators and unquoted numbers.
        /// </summary>
        private static readonly Regex Query = new Regex(
            @"^\s*SELECT\s+.+?\s+FROM\s+(?<class>\w+)(\s+WHERE\s+(?<property>\w+)\s*=\s*'(?<value>[^']*)')?\s*$",
            RegexOptions.IgnoreCase);

        private readonly string _queryString;

        public ManagementObjectSearcher(string queryString)
        {
            _queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            var query = Query.Match(_queryString);
            if (!query.Success)
            {
                throw new ManagementException("Invalid query");
            }

            var file = Environment.GetEnvironmentVariable("GALROZO_WMI") is { Length: > 0 } path
                ? path
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wmi.ini");
            var instances = new List<(string Class, Dictionary<string, string> Properties)>();
            foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                var text = line.Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    instances.Add((text.Substring(1, text.Length - 2), new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)));
                }
                else if (text.Contains("=") && instances.Count > 0)
                {
                    var parts = text.Split(new[] { '=' }, 2);
                    instances[instances.Count - 1].Properties[parts[0].Trim()] = parts[1].Trim();
                }
            }

            return new ManagementObjectCollection(instances
                .Where(i => i.Class.Equals(query.Groups["class"].Value, StringComparison.OrdinalIgnoreCase))
                .Where(i => !query.Groups["property"].Success
                    || i.Properties.TryGetValue(query.Groups["property"].Value, out var value)
                    && value.Equals(query.Groups["value"].Value, StringComparison.OrdinalIgnoreCase))
                .Select(i => new ManagementBaseObject(i.Properties))
                .ToList());
        }

        public void Dispose()
        {
        }
    }

    public sealed class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
