// Stand-in for WMI: answers WQL queries from the CIM-XML instance file that the environment
// variable WMI_INSTANCES names, in place of the Windows service.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        // The forms the project sends: Select * or a property list, from one class, with at most
        // one Where P = 'text' or Where P = number.
        private static readonly Regex Wql = new Regex(@"^\s*select\s+(?<props>\*|\w+(?:\s*,\s*\w+)*)\s+from\s+(?<class>\w+)(?:\s+where\s+(?<key>\w+)\s*=\s*(?:'(?<text>(?:[^'\\]|\\.)*)'|(?<number>-?\d+(?:\.\d+)?)))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Dictionary<string, Type> CimTypes = new Dictionary<string, Type>
        {
            { "string", typeof(string) }, { "datetime", typeof(string) }, { "boolean", typeof(bool) },
            { "uint8", typeof(byte) }, { "sint8", typeof(sbyte) }, { "uint16", typeof(UInt16) }, { "sint16", typeof(Int16) },
            { "uint32", typeof(UInt32) }, { "sint32", typeof(Int32) }, { "uint64", typeof(UInt64) }, { "sint64", typeof(Int64) },
            { "real32", typeof(Single) }, { "real64", typeof(Double) }
        };

        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match query = Wql.Match(_query);
            // WQL forms that WMI accepts but the pattern does not, such as AND or LIKE, fail here.
            if (!query.Success) throw new ManagementException("Invalid query: " + _query);
            string path = Environment.GetEnvironmentVariable("WMI_INSTANCES");
            if (String.IsNullOrEmpty(path)) throw new ManagementException("WMI_INSTANCES names no instance file");

            string[] selected = query.Groups["props"].Value.Split(',').Select(p => p.Trim()).ToArray();
            var rows = new List<ManagementObject>();
            foreach (XElement instance in XDocument.Load(path).Descendants("INSTANCE"))
            {
                // Only the exact class matches; WMI also returns instances of its subclasses.
                if (!String.Equals((string)instance.Attribute("CLASSNAME"), query.Groups["class"].Value, StringComparison.OrdinalIgnoreCase)) continue;
                var all = instance.Elements().Where(p => p.Name == "PROPERTY" || p.Name == "PROPERTY.ARRAY")
                    .Select(p => new PropertyData((string)p.Attribute("NAME"), Value(p))).ToList();
                if (query.Groups["key"].Success && !all.Any(p => Matches(p, query))) continue;
                rows.Add(new ManagementObject(new PropertyDataCollection(all.Where(p => selected[0] == "*" || selected.Contains(p.Name, StringComparer.OrdinalIgnoreCase)))));
            }
            return new ManagementObjectCollection(rows);
        }

        private static bool Matches(PropertyData prop, Match query)
        {
            if (!String.Equals(prop.Name, query.Groups["key"].Value, StringComparison.OrdinalIgnoreCase) || prop.Value == null) return false;
            string value = Convert.ToString(prop.Value, CultureInfo.InvariantCulture);
            if (query.Groups["text"].Success)
                return String.Equals(value, Regex.Replace(query.Groups["text"].Value, @"\\(.)", "$1"), StringComparison.OrdinalIgnoreCase);
            decimal number;
            return Decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number == Decimal.Parse(query.Groups["number"].Value, CultureInfo.InvariantCulture);
        }

        // Boxes the value as its CIM type says, and an array as a typed array, since callers
        // unbox with exact casts.
        private static object Value(XElement prop)
        {
            Type type;
            if (!CimTypes.TryGetValue(((string)prop.Attribute("TYPE") ?? "").ToLowerInvariant(), out type))
                throw new ManagementException("Unknown CIM type of " + (string)prop.Attribute("NAME"));
            if (prop.Name == "PROPERTY")
            {
                XElement value = prop.Element("VALUE");
                return value == null ? null : Convert.ChangeType(value.Value, type, CultureInfo.InvariantCulture);
            }
            XElement array = prop.Element("VALUE.ARRAY");
            if (array == null) return null;
            string[] items = array.Elements("VALUE").Select(v => v.Value).ToArray();
            Array result = Array.CreateInstance(type, items.Length);
            for (int i = 0; i < items.Length; i++) result.SetValue(Convert.ChangeType(items[i], type, CultureInfo.InvariantCulture), i);
            return result;
        }
    }
}
