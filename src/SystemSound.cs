/*
 * Queries WMI for sound devices and writes each one's names, manufacturer and device ID details
 * into the caller's collection under a numbered key prefix, then adds the device total. Exceptions
 * are recorded as tagged messages instead of thrown.
 */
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
        /// <summary>
        /// This list is never cleared, so repeated calls keep adding to it.
        /// </summary>
        ArrayList _error = new ArrayList();

        public ArrayList Get(NameValueCollection nvcMaster)
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select Caption, Description, DeviceID, Manufacturer, Name, ProductName from Win32_SoundDevice");
                int soundCount = 0;
                foreach (ManagementObject mo in searcher.Get()) { soundCount++;
                    // Numbering starts at 1, so the first device's keys begin with Sound_1_.
                    string key = "Sound_" + soundCount.ToString() + "_";
                    PropertyDataCollection pdc = mo.Properties;
                    foreach (PropertyData pd in pdc) { if (pd.Value != null) {
                            // A failure here loses only this one property and is tagged e1. The
                            // loop then continues.
                            try { switch (pd.Name) {
                                    // All four name properties feed the same Name key, so
                                    // NameNormalizer receives each one in turn.
                                    case "Caption":
                                    case "Description":
                                    case "Name":
                                    case "ProductName":
                                        CommonProps.NameNormalizer(nvcMaster, key + "Name", (string)pd.Value);
                                        break;
                                    case "DeviceID":
                                        CommonProps.AddIfUSBDevice(nvcMaster, key, (string)pd.Value);
                                        break;
                                    case "Manufacturer":
                                        nvcMaster.Add(key + pd.Name, (string)pd.Value);
                                        break;
                                } } catch (Exception ex) { _error.Add("e1:" + ex.Message); }
                        } }
                }
                // A query with no devices still writes Sound_Count as 0. A query failure skips
                // this line and is tagged e2.
                nvcMaster.Add("Sound_Count", soundCount.ToString());
            }
            catch (Exception ex) { _error.Add("e2:" + ex.Message); }
            return _error;
        }
    }
}
