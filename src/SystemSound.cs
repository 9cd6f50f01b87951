using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Management;
using System.IO.Ports;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Resources;

namespace SELVILOR
{
    class SystemSound
    {
        ArrayList _error = new ArrayList();

        public ArrayList Get(NameValueCollection nvcMaster)
        {
            try
            {
                ManagementObjectSearcher searcher1 = new ManagementObjectSearcher("Select Caption, Description, DeviceID, Manufacturer, Name, ProductName from Win32_SoundDevice");
                int _soundCount = 0;
                foreach (ManagementObject mo1 in searcher1.Get()) { _soundCount++;
                    // Keys are numbered from 1, so the second device uses the "Sound_2_" prefix.
                    string _key = "Sound_" + _soundCount.ToString() + "_";
                    PropertyDataCollection pdc = mo1.Properties;
                    // Properties WMI returns as null are skipped, so a device only gets keys for
                    // values it actually reports.
                    foreach (PropertyData pd in pdc) { if (pd.Value != null) {
                            // A failing property, such as a value that is not a string, is logged
                            // with the "e1:" prefix and the loop moves on to the next property.
                            try { switch (pd.Name) {
                                    // All four name-like properties go to the same "Name" key
                                    // through CommonProps.NameNormalizer.
                                    case "Caption":
                                    case "Description":
                                    case "Name":
                                    case "ProductName":
                                        CommonProps.NameNormalizer(nvcMaster, _key + "Name", (string)pd.Value);
                                        break;
                                    case "DeviceID":
                                        CommonProps.AddIfUSBDevice(nvcMaster, _key, (string)pd.Value);
                                        break;
                                    case "Manufacturer":
                                        nvcMaster.Add(_key + pd.Name, (string)pd.Value);
                                        break;
                                } } catch (Exception ex) { _error.Add("e1:" + ex.Message); }
                        } }
                }
                // This is only written if the whole query succeeds; otherwise the error is logged
                // with the "e2:" prefix.
                nvcMaster.Add("Sound_Count", _soundCount.ToString());
            }
            catch (Exception ex) { _error.Add("e2:" + ex.Message); }
            return _error;
        }
    }
}
