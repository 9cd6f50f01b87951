/*
 * Counts and names cooling devices by querying each listed WMI class and writing group-prefixed,
 * numbered Name and Type keys into nvcMaster. The one-argument Get supplies the "Cooling" group
 * and four classes to the general overload, which returns the accumulated error list.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Management;

namespace SELVILOR
{
    class SystemCooling
    {
        private ArrayList _error = new ArrayList();

        public ArrayList Get(NameValueCollection nvcMaster)
        {
            return Get(nvcMaster, "Cooling", new string[] { "Fan", "HeatPipe", "Refrigeration", "TemperatureProbe" });
        }

        /// <summary>
        /// Reads the names of every device of the given classes into group + "_N_" keys, N shared
        /// across the classes, and adds group + "_Count". SystemMisc reads its classes here too.
        /// </summary>
        public ArrayList Get(NameValueCollection nvcMaster, string group, string[] classes)
        {
            // For example, two fans and one temperature probe give Cooling_1_ and Cooling_2_ with
            // Type Fan, Cooling_3_ with Type TemperatureProbe, and Cooling_Count 3.
            var deviceCount = 0;
            for (int classIndex = 0; classIndex < classes.Length; classIndex++)
            {
                // Each class has its own try, so a class whose query fails is logged as "e2" and
                // the remaining classes are still read; the count key is always added.
                try
                {
                    ManagementObjectSearcher search = new ManagementObjectSearcher("Select Caption, Description, Name from Win32_" + classes[classIndex]);
                    foreach (ManagementObject obj in search.Get())
                    {
                        deviceCount++;
                        var title = group + "_" + deviceCount.ToString() + "_";

                        PropertyDataCollection props = obj.Properties;
                        foreach (PropertyData prop in props)
                        {
                            if (prop.Value != null)
                            {
                                try
                                {
                                    // Caption, Description and Name all feed the same Name key.
                                    CommonProps.NameNormalizer(nvcMaster, title + "Name", (string)prop.Value);
                                }
                                catch (Exception e1)
                                {
                                    _error.Add("e1:" + e1.Message);
                                }
                            }
                        }
                        nvcMaster.Add(title + "Type", classes[classIndex]);
                    }
                }
                catch (Exception e2)
                {
                    _error.Add("e2:" + e2.Message);
                }
            }
            nvcMaster.Add(group + "_Count", deviceCount.ToString());

            return _error;
        }
    }
}
