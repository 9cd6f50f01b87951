// Stand-in for WMI: the rows and properties that ManagementObjectSearcher reads from the
// instance file.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// Unlike the library's collection, this one is not IDisposable.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable<ManagementObject>
    {
        private readonly List<ManagementObject> _rows;

        internal ManagementObjectCollection(List<ManagementObject> rows)
        {
            _rows = rows;
        }

        public IEnumerator<ManagementObject> GetEnumerator() { return _rows.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ManagementObject
    {
        internal ManagementObject(PropertyDataCollection properties)
        {
            Properties = properties;
        }

        public PropertyDataCollection Properties { get; private set; }
    }

    public class PropertyDataCollection : IEnumerable<PropertyData>
    {
        private readonly List<PropertyData> _properties;

        internal PropertyDataCollection(IEnumerable<PropertyData> properties)
        {
            _properties = new List<PropertyData>(properties);
        }

        public IEnumerator<PropertyData> GetEnumerator() { return _properties.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }
}
