using System;
using System.Collections;
using System.Collections.Specialized;
using System.Management;

namespace SELVILOR
{
    /// <summary>
    /// Reads each desktop monitor into "Monitor_N_*" keys and adds "Monitor_Count".
    /// </summary>
    class SystemMonitor
    {
        private ArrayList _error = new ArrayList();

        /// <summary>
        /// Errors pile up in the instance's list across calls.
        /// </summary>
        public ArrayList Get(NameValueCollection nvcMaster)
        {
            try
            {
                ManagementObjectSearcher search = new ManagementObjectSearcher("Select Caption, Description, MonitorManufacturer, Name from Win32_DesktopMonitor");
                int deviceCount = 0;

                foreach (ManagementObject obj in search.Get())
                {
                    deviceCount++;
                    var title = "Monitor_" + deviceCount.ToString() + "_";
                    PropertyDataCollection props = obj.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            // A failed cast loses only this property, logged with the e1: prefix.
                            try
                            {
                                switch (prop.Name)
                                {
                                    // Caption, Description and Name all feed the one Name key,
                                    // unlike NetworkAdapter, which leaves out Caption.
                                    case "Caption":
                                    case "Description":
                                    case "Name":
                                        CommonProps.NameNormalizer(nvcMaster, title + "Name", (string)prop.Value);
                                        break;
                                    case "MonitorManufacturer":
                                        // The WMI name MonitorManufacturer is stored as
                                        // Manufacturer.
                                        nvcMaster.Add(title + "Manufacturer", (string)prop.Value);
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
                // Skipped when the query or enumeration throws; no monitors gives 0.
                nvcMaster.Add("Monitor_Count", deviceCount.ToString());
            }
            catch (Exception e2)
            {
                _error.Add("e2:" + e2.Message);
            }
            return _error;
        }
    }
}
