/*
 * Collects processor details from the WMI Win32_Processor class into a caller-supplied
 * NameValueCollection and returns a list of error messages. Get numbers each processor from 1 and
 * writes its properties under keys like "Processor_1_AddressWidth". Some numeric codes are passed
 * to small private mappers that add readable text, and others are formatted with units. After a
 * processor's properties are read, its name may be replaced by the registry's processor name
 * string. Errors from a single property are recorded and the loop continues; errors from the query
 * itself end the whole scan.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Management;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace SELVILOR
{
    class SystemProcessor
    {
        /// <summary>
        /// Accumulates "e1:" (one property failed) and "e2:" (the query or enumeration failed)
        /// messages. It is never cleared, so repeated calls on one instance keep earlier messages
        /// and return the same list.
        /// </summary>
        private ArrayList _error = new ArrayList();

        /// <summary>
        /// Fills nvcMaster in place; the returned list holds only errors, not data.
        /// </summary>
        public ArrayList Get(NameValueCollection nvcMaster)
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_Processor");
                // The 1-based processor index, used in the key prefix and as the running processor
                // count.
                int i = 0;
                foreach (ManagementObject m in searcher.Get())
                {
                    i++;
                    string prefix = "Processor_" + i.ToString() + "_";
                    PropertyDataCollection props = m.Properties;

                    foreach (PropertyData p in props)
                    {
                        // Properties with null values add no key at all.
                        if (p.Value == null) continue;
                        // Per-property guard: a value whose runtime type does not match the cast
                        // (ushort, uint or string) throws InvalidCastException, which is logged as
                        // "e1:" so the other properties are still read.
                        try
                        {
                            switch (p.Name)
                            {
                                case "AddressWidth":
                                    nvcMaster.Add(prefix + p.Name, p.Value.ToString());
                                    break;

                                //I.e. x64
                                case "Architecture":
                                    this.Architecture(nvcMaster, prefix + p.Name, (ushort)p.Value);
                                    break;

                                case "CpuStatus":
                                    this.CpuStatus(nvcMaster, prefix + p.Name, (ushort)p.Value);
                                    break;

                                case "Caption":
                                case "Description":
                                case "Name":
                                    // Caption, Description and Name all feed the same "Name" key.
                                    // Collapsing whitespace turns "Intel(R)   Core(TM)" into
                                    // "Intel(R) Core(TM)".
                                    string value = (string)p.Value;
                                    value = Regex.Replace(value, @"\s+", " ");
                                    CommonProps.NameNormalizer(nvcMaster, prefix + "Name", value);
                                    break;

                                case "DeviceID":
                                    //Indicate a USB device
                                    CommonProps.AddIfUSBDevice(nvcMaster, prefix, (string)p.Value);
                                    break;

                                case "CurrentVoltage":
                                    // The raw value is divided by 10 and shown with one decimal,
                                    // so 12 becomes "1.2 V" and 33 becomes "3.3 V".
                                    decimal v = (ushort)p.Value;
                                    nvcMaster.Add(prefix + p.Name, (v / 10).ToString("F1", CultureInfo.InvariantCulture) + " V");
                                    break;

                                //http://msdn.microsoft.com/en-us/library/aa394373
                                case "L2CacheSize":
                                    nvcMaster.Add(prefix + p.Name, p.Value.ToString() + " kB");
                                    break;

                                case "L3CacheSize":
                                    nvcMaster.Add(prefix + p.Name, p.Value.ToString() + " kB");
                                    break;

                                case "Level":
                                    nvcMaster.Add(prefix + p.Name, p.Value.ToString());
                                    break;
                                case "Manufacturer":
                                    nvcMaster.Add(prefix + p.Name, (string)p.Value);
                                    break;

                                case "MaxClockSpeed":
                                    // The comparison is strict. 3400 gives "3.4 GHz", but exactly
                                    // 1000 stays "1000 MHz", and 800 gives "800 MHz".
                                    decimal d = (uint)p.Value;
                                    //Specified in Megahertz
                                    if (d > 1000)
                                    {
                                        nvcMaster.Add(prefix + p.Name, (d / 1000).ToString("F1", CultureInfo.InvariantCulture) + " GHz");
                                    }
                                    else
                                    {
                                        nvcMaster.Add(prefix + p.Name, p.Value.ToString() + " MHz");
                                    }
                                    break;
                                case "NumberOfCores":
                                    nvcMaster.Add(prefix + p.Name, p.Value.ToString());
                                    break;
                                case "SocketDesignation":
                                    nvcMaster.Add(prefix + p.Name, (string)p.Value);
                                    break;

                                //http://msdn.microsoft.com/en-us/library/aa394373
                                case "UpgradeMethod":
                                    this.UpgradeMethod(nvcMaster, prefix + p.Name, (ushort)p.Value);
                                    break;

                                case "Version":
                                    nvcMaster.Add(prefix + p.Name, (string)p.Value);
                                    break;

                                case "VoltageCaps":
                                    this.VoltageCaps(nvcMaster, prefix + p.Name, (uint)p.Value);
                                    break;

                                default: break;
                            }
                            // Set replaces the value rather than appending, so the key ends up
                            // holding the index of the last processor reached, for example "2" on
                            // a two-socket machine.
                            nvcMaster.Set("Processor_Count", i.ToString());
                        }
                        catch (Exception oe)
                        {
                            this._error.Add("e1:" + oe.Message);
                        }
                    }

                    // Failures here, including a missing key (rk is null, so GetValue throws), are
                    // swallowed silently and leave the WMI-derived name in place.
                    try
                    {
                        string name;
                        // The same CentralProcessor\0 key is read for every processor index i.
                        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Hardware\DESCRIPTION\System\CentralProcessor\0"))
                            name = rk.GetValue("ProcessorNameString").ToString();
                        name = Regex.Replace(name, @"\s+", " ");
                        name = name.Trim();
                        // The lower-cased checks make the match case-insensitive, so "Intel(R)
                        // Core(TM)2 Duo CPU" qualifies and "Core i7" does not.
                        if (name != null && name.ToLower().Contains("core") && name.ToLower().Contains("duo"))
                        {
                            // Remove comes first because NameValueCollection.Add on an existing
                            // key appends a comma-separated value instead of replacing it.
                            nvcMaster.Remove(prefix + "Name");
                            nvcMaster.Add(prefix + "Name", name);
                        }
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception e)
            {
                // Reached when the searcher or its enumeration throws. Any processors not yet
                // visited are skipped, and keys already added stay in nvcMaster.
                this._error.Add("e2:" + e.Message);
            }
            return _error;
        }

        /// <summary>
        /// Translates the Architecture code into a name. Codes with no case, such as 4 or 5, add no
        /// key.
        /// </summary>
        private void Architecture(NameValueCollection nvcMaster, string title, ushort arch)
        {
            switch (arch)
            {
                case 0: nvcMaster.Add(title, "x86"); break;
                case 1: nvcMaster.Add(title, "MIPS"); break;
                case 2: nvcMaster.Add(title, "Alpha"); break;
                case 3: nvcMaster.Add(title, "PowerPC"); break;
                case 6: nvcMaster.Add(title, "Intel Itanium Processor Family (IPF)"); break;
                case 9: nvcMaster.Add(title, "x64"); break;
            }
        }

        /// <summary>
        /// Translates CpuStatus codes 0 to 7. Codes 5 and 6 both give "Reserved", and any larger
        /// value adds nothing.
        /// </summary>
        private void CpuStatus(NameValueCollection nvcMaster, string title, ushort status)
        {
            switch (status)
            {
                case 0: nvcMaster.Add(title, "Unknown"); break;
                case 1: nvcMaster.Add(title, "CPU Enabled"); break;
                case 2: nvcMaster.Add(title, "CPU Disabled by User via BIOS Setup"); break;
                case 3: nvcMaster.Add(title, "CPU Disabled by BIOS (POST Error)"); break;
                case 4: nvcMaster.Add(title, "CPU is Idle"); break;
                case 5: nvcMaster.Add(title, "Reserved"); break;
                case 6: nvcMaster.Add(title, "Reserved"); break;
                case 7: nvcMaster.Add(title, "Other"); break;
            }
        }

        /// <summary>
        /// Translates UpgradeMethod codes 1 to 18 into socket or slot names. A value of 0 or
        /// anything above 18 adds no key.
        /// </summary>
        private void UpgradeMethod(NameValueCollection nvcMaster, string title, ushort status)
        {
            switch (status)
            {
                case 1: nvcMaster.Add(title, "Other"); break;
                case 2: nvcMaster.Add(title, "Unknown"); break;
                case 3: nvcMaster.Add(title, "Daughter Board"); break;
                case 4: nvcMaster.Add(title, "ZIF Socket"); break;
                case 5: nvcMaster.Add(title, "Replacement or Piggy Back"); break;
                case 6: nvcMaster.Add(title, "None"); break;
                case 7: nvcMaster.Add(title, "LIF Socket"); break;
                case 8: nvcMaster.Add(title, "Slot 1"); break;
                case 9: nvcMaster.Add(title, "Slot 2"); break;
                case 10: nvcMaster.Add(title, "370 Pin Socket"); break;
                case 11: nvcMaster.Add(title, "Slot A"); break;
                case 12: nvcMaster.Add(title, "Slot M"); break;
                case 13: nvcMaster.Add(title, "Socket 423"); break;
                case 14: nvcMaster.Add(title, "Socket A (Socket 462)"); break;
                case 15: nvcMaster.Add(title, "Socket 478"); break;
                case 16: nvcMaster.Add(title, "Socket 754"); break;
                case 17: nvcMaster.Add(title, "Socket 940"); break;
                case 18: nvcMaster.Add(title, "Socket 939"); break;
            }
        }

        /// <summary>
        /// Only the exact values 1, 2 and 4 produce text. Any other value, such as 3 or 6, matches
        /// no case and adds nothing.
        /// </summary>
        private void VoltageCaps(NameValueCollection nvcMaster, string title, uint cap)
        {
            switch (cap)
            {
                case 1: nvcMaster.Add(title, "5.0 V"); break;
                case 2: nvcMaster.Add(title, "3.3 V"); break;
                case 4: nvcMaster.Add(title, "2.9 V"); break;
            }
        }
    }
}
