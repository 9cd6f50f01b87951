using System;
using System.Collections;
using System.Collections.Specialized;
using System.Management;

namespace SELVILOR
{
    /// <summary>
    /// Reads every network adapter, virtual ones included, into "Network_N_*" keys and adds
    /// "Network_Count"; Form1.MasterIterator leaves out the generic ones.
    /// </summary>
    class NetworkAdapter
    {
        private ArrayList _error = new ArrayList();

        /// <summary>
        /// Errors pile up in the instance's list, so a second call also returns the first call's
        /// messages.
        /// </summary>
        public ArrayList Get(NameValueCollection nvcMaster)
        {
            try
            {
                ManagementObjectSearcher search = new ManagementObjectSearcher("Select AdapterType, Description, MACAddress, Manufacturer, Name, PNPDeviceID from Win32_NetworkAdapter");
                int deviceCount = 0;

                foreach (ManagementObject obj in search.Get())
                {
                    // Counted before properties are read, so an adapter with only null values
                    // still takes a number.
                    deviceCount++;
                    var title = "Network_" + deviceCount.ToString() + "_";
                    PropertyDataCollection props = obj.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            // A failed cast here loses only this property, logged with the e1:
                            // prefix.
                            try
                            {
                                switch (prop.Name)
                                {
                                    // Caption is not read: WMI puts the adapter's index before it.
                                    case "Description":
                                    // Both Description and Name feed the one Name key.
                                    case "Name":
                                        CommonProps.NameNormalizer(nvcMaster, title + "Name", (string)prop.Value);
                                        break;
                                    case "AdapterType":
                                    case "MACAddress":
                                    case "Manufacturer":
                                        nvcMaster.Add(title + prop.Name, (string)prop.Value);
                                        break;
                                    case "PNPDeviceID":
                                        CommonProps.AddIfUSBDevice(nvcMaster, title, (string)prop.Value);
                                        break;
                                }
                            }
                            catch (Exception e1)
                            {
                                _error.Add("e1:" + e1.Message);
                            }
                        }
                    }
                }
                // Skipped when the query or enumeration throws, though keys already added stay; no
                // adapters gives 0.
                nvcMaster.Add("Network_Count", deviceCount.ToString());
            }
            catch (Exception e2)
            {
                _error.Add("e2:" + e2.Message);
            }
            return _error;
        }
    }
}
