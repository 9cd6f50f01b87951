/*
 * Reads mainboard data from WMI and writes it into a shared NameValueCollection: the base board
 * and the memory-device count under the "Mainboard_" prefix, then each on-board device and each
 * system slot under its own numbered prefix. Get runs three sections in order, each in its own try
 * block, so a failure in one section does not stop the next. Each caught error is added as a text
 * message to a list that Get returns. Numeric WMI codes become text through the private mapping
 * methods, which add one value per code to the same key; codes outside their tables add nothing.
 */
using System;
using System.Collections.Specialized;
using System.Management;
using System.Collections;
using SELVILOR;

namespace SELVILOR
{
    /// <summary>
    /// Each Get call appends its keys to the collection it is given. The form builds one tab per
    /// key prefix (the text before the first '_'), so "Mainboard", "OnBoardDevice" and "Slot" keys
    /// land on separate pages.
    /// </summary>
    class SystemMainboard
    {
        #region Private
        /// <summary>
        /// Errors are kept on the instance and never cleared. A second Get on the same object
        /// returns the earlier messages too. The form avoids this by creating a new object for each
        /// collection run.
        /// </summary>
        private System.Collections.ArrayList _error = new System.Collections.ArrayList();

        #endregion

        /// <summary>
        /// Returns the error list, which is empty when every query and property succeeded.
        /// Per-property failures are tagged "e1-n" and skip only that property. Per-section
        /// failures are tagged "e2-n" and end that section, so keys added before the throw stay in
        /// nvcMaster. For example, a failed Win32_BaseBoard query also skips the memory-array
        /// query, because both sit in the first try block.
        /// </summary>
        public System.Collections.ArrayList Get(System.Collections.Specialized.NameValueCollection nvcMaster)
        {
            try
            {
                // Counts base board rows, so that only the first row is read.
                int newCount = 0;
                string headerTag = "Mainboard_";
                ManagementObjectSearcher searcher;
                searcher = new ManagementObjectSearcher("Select * from Win32_BaseBoard");
                foreach (ManagementObject win32_BaseBoard in searcher.Get())
                {
                    newCount++;
                    // A second base board row is recorded as an error and the loop stops, so the
                    // keys from the first row are all that is written.
                    if (newCount > 1)
                    {
                        _error.Add("Win32_BaseBoard returned count greater than 1");
                        break;
                    }

                    PropertyDataCollection props = win32_BaseBoard.Properties;
                    foreach (PropertyData prop in props)
                    {
                        // Null properties are skipped, so a board that leaves a field empty simply
                        // has no key for it.
                        if (prop.Value != null)
                        {
                            try
                            {
                                // Each explicit string cast throws InvalidCastException if WMI
                                // gives a different type. The catch below records it and moves on
                                // to the next property.
                                switch (prop.Name)
                                {
                                    // All three properties go to the one key "Mainboard_Name", so
                                    // CommonProps.NameNormalizer may be called up to three times
                                    // for the same key.
                                    case "Caption":
                                    case "Description":
                                    case "Name":
                                        CommonProps.NameNormalizer(nvcMaster, headerTag + "Name", (string)prop.Value);
                                        break;
                                    // The remaining names are copied as they are under
                                    // "Mainboard_" plus the WMI property name, e.g.
                                    // "Mainboard_Manufacturer".
                                    case "Manufacturer":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    case "Model":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    case "PartNumber":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    case "Product":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    case "SKU":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    case "Tag":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    default: break;
                                }
                            }
                            catch (Exception excep)
                            {
                                _error.Add("e1-1:" + excep.Message);
                            }
                        }
                    }
                }

                // Use = 3 restricts the query to memory arrays with that usage code, and only the
                // MemoryDevices column is selected. The result is written as
                // "Mainboard_MemoryCount", using headerTag from the base board step above.
                searcher = new ManagementObjectSearcher("Select MemoryDevices from Win32_PhysicalMemoryArray Where Use = 3");
                foreach (ManagementObject win32_PhysicalMemoryArray in searcher.Get())
                {
                    PropertyDataCollection props = win32_PhysicalMemoryArray.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            try
                            {
                                // The Name check keeps any other property WMI includes on the row
                                // from being written under this key.
                                if (prop.Name == "MemoryDevices")
                                {
                                    // ToString keeps the number as text, e.g. 4 becomes "4". No
                                    // cast is needed here, so this step does not depend on the
                                    // exact numeric type WMI returns.
                                    nvcMaster.Add(headerTag + "MemoryCount", prop.Value.ToString());
                                }
                            }
                            catch (Exception excep)
                            {
                                _error.Add("e1-2:" + excep.Message);
                            }
                        }
                    }
                    // Only the first matching memory array is read. With two such arrays, the
                    // second one's count is ignored.
                    break;
                }
            }
            catch (Exception excep)
            {
                // Catches failures from either query in this block, including errors raised while
                // the searcher results are enumerated.
                _error.Add("e2-1:" + excep.Message);
            }

            // OnBoardDevice
            try
            {
                // Every row of Win32_OnBoardDevice is read. No count check is done here, unlike
                // for the base board.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_OnBoardDevice");
                int newCount = 0;
                foreach (ManagementObject win32_OnBoardDevice in searcher.Get())
                {
                    newCount++;
                    // Numbering starts at 1, so the first device gets keys like
                    // "OnBoardDevice_1_Name". Each device then has its own keys, and two devices
                    // never add values to the same key.
                    string headerTag = "OnBoardDevice_" + newCount.ToString() + "_";
                    PropertyDataCollection props = win32_OnBoardDevice.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            try
                            {
                                switch (prop.Name)
                                {
                                    case "Caption":
                                    case "Description":
                                    case "Name":
                                        CommonProps.NameNormalizer(nvcMaster, headerTag + "Name", (string)prop.Value);
                                        break;
                                    // The unboxing cast needs a real bool. Any other type throws
                                    // and is recorded as "e1-3".
                                    case "Enabled":
                                        if ((bool)prop.Value) nvcMaster.Add(headerTag + prop.Name, "Yes");
                                        else nvcMaster.Add(headerTag + prop.Name, "No");
                                        break;
                                    // Unboxing to UInt16 needs that exact boxed type; an Int32 or
                                    // Byte would throw here. The code is turned into text by
                                    // DeviceType.
                                    case "DeviceType":
                                        DeviceType(nvcMaster, headerTag + prop.Name, ((UInt16)prop.Value));
                                        break;
                                    case "Manufacturer":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    case "Model":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    case "PartNumber":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    case "SKU":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    case "Tag":
                                        nvcMaster.Add(headerTag + prop.Name, (string)prop.Value);
                                        break;
                                    default: break;
                                }
                            }
                            catch (Exception excep)
                            {
                                _error.Add("e1-3:" + excep.Message);
                            }
                        }
                    }
                    // Runs once per device, after all its properties have been added, so
                    // CommonProps.NameExclude sees every Name value for that device.
                    CommonProps.NameExclude(nvcMaster, headerTag + "Name", "On Board Device");
                }
                // Written once, after the loop. With no rows the value is "0". If enumeration
                // throws partway through, this line is skipped and the device keys already added
                // stay without a count.
                nvcMaster.Add("Mainboard_DeviceCount", newCount.ToString());
            }
            catch (Exception excep)
            {
                _error.Add("e2-2:" + excep.Message);
            }

            // SystemSlot
            try
            {
                // Slots are numbered the same way as on-board devices, giving keys like
                // "Slot_2_CurrentUsage".
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_SystemSlot");
                int newCount = 0;
                foreach (ManagementObject win32_SystemSlot in searcher.Get())
                {
                    newCount++;
                    string headerTag = "Slot_" + newCount.ToString() + "_";

                    PropertyDataCollection props = win32_SystemSlot.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            try
                            {
                                switch (prop.Name)
                                {
                                    // ConnectorPinout is the only slot property copied as a plain
                                    // string. The others are decoded or given a unit.
                                    case "ConnectorPinout": nvcMaster.Add(headerTag + prop.Name, (string)prop.Value); break;
                                    // ConnectorType, VccMixedVoltageSupport and
                                    // VppMixedVoltageSupport are arrays. Each element adds its own
                                    // value under one key, so the form's Copy output joins them
                                    // with commas, e.g. "PCI,Male".
                                    case "ConnectorType": ConnectorType(nvcMaster, headerTag + prop.Name, (UInt16[])prop.Value); break;
                                    case "CurrentUsage": CurrentUsage(nvcMaster, headerTag + prop.Name, (UInt16)prop.Value); break;
                                    // The raw number gets a unit suffix, e.g. 2500 becomes "2500
                                    // mW".
                                    case "ThermalRating": nvcMaster.Add(headerTag + prop.Name, prop.Value.ToString() + " mW"); break;
                                    case "VccMixedVoltageSupport": VccVoltage(nvcMaster, headerTag + prop.Name, (UInt16[])prop.Value); break;
                                    case "VppMixedVoltageSupport": VppVoltage(nvcMaster, headerTag + prop.Name, (UInt16[])prop.Value); break;
                                    default: break;
                                }
                            }
                            catch (Exception excep)
                            {
                                _error.Add("e1-4:" + excep.Message);
                            }
                        }
                    }
                }
                // Like the device count, this is added only when the slot loop finishes without a
                // section-level exception. With no slots it is "0".
                nvcMaster.Add("Mainboard_SlotCount", newCount.ToString());
            }
            catch (Exception excep)
            {
                _error.Add("e2-3:" + excep.Message);
            }
            // The same list instance is returned every time. Messages from all three sections are
            // in the order they happened.
            return _error;
        }

        /// <summary>
        /// Maps an on-board device type code to text. Only codes 1 to 7 are mapped; any other code
        /// adds nothing, and the key is then missing. The form later strips "Ethernet" from values,
        /// so code 5 shows as an empty value.
        /// </summary>
        private void DeviceType(System.Collections.Specialized.NameValueCollection nvcMaster, string title, UInt16 onboard)
        {
            switch (onboard)
            {
                case 1: nvcMaster.Add(title, "Other"); break;
                case 2: nvcMaster.Add(title, "Unknown"); break;
                case 3: nvcMaster.Add(title, "Video"); break;
                case 4: nvcMaster.Add(title, "SCSI Controller"); break;
                case 5: nvcMaster.Add(title, "Ethernet"); break;
                case 6: nvcMaster.Add(title, "Token Ring"); break;
                case 7: nvcMaster.Add(title, "Sound"); break;
                default: break;
            }
        }

        /// <summary>
        /// Adds one value per array element under title, for codes 0 to 4. An empty array adds
        /// nothing, and unknown codes are skipped.
        /// </summary>
        private void VppVoltage(System.Collections.Specialized.NameValueCollection nvcMaster, string title, UInt16[] propValue)
        {
            // Elements are handled in array order, so the joined value keeps the WMI order, e.g.
            // {2, 3} gives "3.3V,5V".
            for (int y = 0; y < propValue.Length; y++)
            {
                switch (propValue[y])
                {
                    case 0: nvcMaster.Add(title, "Unknown"); break;
                    case 1: nvcMaster.Add(title, "Other"); break;
                    case 2: nvcMaster.Add(title, "3.3V"); break;
                    case 3: nvcMaster.Add(title, "5V"); break;
                    case 4: nvcMaster.Add(title, "12V"); break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Same pattern as VppVoltage, but only codes 0 to 3 are mapped. A code of 4 here adds
        /// nothing, so "12V" never appears for Vcc.
        /// </summary>
        private static void VccVoltage(System.Collections.Specialized.NameValueCollection nvcMaster, string title, UInt16[] propValue)
        {
            for (int y = 0; y < propValue.Length; y++)
            {
                switch (propValue[y])
                {
                    case 0: nvcMaster.Add(title, "Unknown"); break;
                    case 1: nvcMaster.Add(title, "Other"); break;
                    case 2: nvcMaster.Add(title, "3.3V"); break;
                    case 3: nvcMaster.Add(title, "5V"); break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Maps the single slot usage code to text. Codes above 4 add no key, so that slot shows no
        /// usage entry.
        /// </summary>
        private void CurrentUsage(System.Collections.Specialized.NameValueCollection nvcMaster, string title, UInt16 propValue)
        {
            switch (propValue)
            {
                case 0: nvcMaster.Add(title, "Reserved"); break;
                case 1: nvcMaster.Add(title, "Other"); break;
                case 2: nvcMaster.Add(title, "Unknown"); break;
                case 3: nvcMaster.Add(title, "Available"); break;
                case 4: nvcMaster.Add(title, "In Use"); break;
                default: break;
            }
        }

        /// <summary>
        /// Maps each connector code 0 to 124 to its name and adds it under the slot key. An element
        /// outside that range is skipped, while the other elements of the same array are still
        /// added.
        /// </summary>
        private void ConnectorType(System.Collections.Specialized.NameValueCollection nvcMaster, string title, UInt16[] propValue)
        {
            for (int i = 0; i < propValue.Length; i++)
            {
                switch (propValue[i])
                {
                    case 0: nvcMaster.Add(title, "Unknown"); break;
                    case 1: nvcMaster.Add(title, "Other"); break;
                    case 2: nvcMaster.Add(title, "Male"); break;
                    case 3: nvcMaster.Add(title, "Female"); break;
                    case 4: nvcMaster.Add(title, "Shielded"); break;
                    case 5: nvcMaster.Add(title, "Unshielded"); break;
                    case 6: nvcMaster.Add(title, "SCSI (A) High-Density (50 pins)"); break;
                    case 7: nvcMaster.Add(title, "SCSI (A) Low-Density (50 pins)"); break;
                    case 8: nvcMaster.Add(title, "SCSI (P) High-Density (68 pins)"); break;
                    case 9: nvcMaster.Add(title, "SCSI SCA-I (80 pins)"); break;
                    case 10: nvcMaster.Add(title, "SCSI SCA-II (80 pins)"); break;
                    case 11: nvcMaster.Add(title, "SCSI Fibre Channel (DB-9, Copper)"); break;
                    case 12: nvcMaster.Add(title, "SCSI Fibre Channel (Fibre)"); break;
                    case 13: nvcMaster.Add(title, "SCSI Fibre Channel SCA-II (40 pins)"); break;
                    case 14: nvcMaster.Add(title, "SCSI Fibre Channel SCA-II (20 pins)"); break;
                    case 15: nvcMaster.Add(title, "SCSI Fibre Channel BNC"); break;
                    case 16: nvcMaster.Add(title, "ATA 3-1/2 Inch (40 pins)"); break;
                    case 17: nvcMaster.Add(title, "ATA 2-1/2 Inch (44 pins)"); break;
                    case 18: nvcMaster.Add(title, "ATA-2"); break;
                    case 19: nvcMaster.Add(title, "ATA-3"); break;
                    case 20: nvcMaster.Add(title, "ATA/66"); break;
                    case 21: nvcMaster.Add(title, "DB-9"); break;
                    case 22: nvcMaster.Add(title, "DB-15"); break;
                    case 23: nvcMaster.Add(title, "DB-25"); break;
                    case 24: nvcMaster.Add(title, "DB-36"); break;
                    case 25: nvcMaster.Add(title, "RS-232C"); break;
                    case 26: nvcMaster.Add(title, "RS-422"); break;
                    case 27: nvcMaster.Add(title, "RS-423"); break;
                    case 28: nvcMaster.Add(title, "RS-485"); break;
                    case 29: nvcMaster.Add(title, "RS-449"); break;
                    case 30: nvcMaster.Add(title, "V.35"); break;
                    case 31: nvcMaster.Add(title, "X.21"); break;
                    case 32: nvcMaster.Add(title, "IEEE-488"); break;
                    case 33: nvcMaster.Add(title, "AUI"); break;
                    case 34: nvcMaster.Add(title, "UTP Category 3"); break;
                    case 35: nvcMaster.Add(title, "UTP Category 4"); break;
                    case 36: nvcMaster.Add(title, "UTP Category 5"); break;
                    case 37: nvcMaster.Add(title, "BNC"); break;
                    case 38: nvcMaster.Add(title, "RJ11"); break;
                    case 39: nvcMaster.Add(title, "RJ45"); break;
                    case 40: nvcMaster.Add(title, "Fiber MIC"); break;
                    case 41: nvcMaster.Add(title, "Apple AUI"); break;
                    case 42: nvcMaster.Add(title, "Apple GeoPort"); break;
                    case 43: nvcMaster.Add(title, "PCI"); break;
                    case 44: nvcMaster.Add(title, "ISA"); break;
                    case 45: nvcMaster.Add(title, "EISA"); break;
                    case 46: nvcMaster.Add(title, "VESA"); break;
                    case 47: nvcMaster.Add(title, "PCMCIA"); break;
                    case 48: nvcMaster.Add(title, "PCMCIA Type I"); break;
                    case 49: nvcMaster.Add(title, "PCMCIA Type II"); break;
                    case 50: nvcMaster.Add(title, "PCMCIA Type III"); break;
                    case 51: nvcMaster.Add(title, "ZV Port"); break;
                    case 52: nvcMaster.Add(title, "CardBus"); break;
                    case 53: nvcMaster.Add(title, "USB"); break;
                    case 54: nvcMaster.Add(title, "IEEE 1394"); break;
                    case 55: nvcMaster.Add(title, "HIPPI"); break;
                    case 56: nvcMaster.Add(title, "HSSDC (6 pins)"); break;
                    case 57: nvcMaster.Add(title, "GBIC"); break;
                    case 58: nvcMaster.Add(title, "DIN"); break;
                    case 59: nvcMaster.Add(title, "Mini-DIN"); break;
                    case 60: nvcMaster.Add(title, "Micro-DIN"); break;
                    case 61: nvcMaster.Add(title, "PS/2"); break;
                    case 62: nvcMaster.Add(title, "Infrared"); break;
                    case 63: nvcMaster.Add(title, "HP-HIL"); break;
                    case 64: nvcMaster.Add(title, "Access.bus"); break;
                    case 65: nvcMaster.Add(title, "NuBus"); break;
                    case 66: nvcMaster.Add(title, "Centronics"); break;
                    case 67: nvcMaster.Add(title, "Mini-Centronics"); break;
                    case 68: nvcMaster.Add(title, "Mini-Centronics Type-14"); break;
                    case 69: nvcMaster.Add(title, "Mini-Centronics Type-20"); break;
                    case 70: nvcMaster.Add(title, "Mini-Centronics Type-26"); break;
                    case 71: nvcMaster.Add(title, "Bus Mouse"); break;
                    case 72: nvcMaster.Add(title, "ADB"); break;
                    case 73: nvcMaster.Add(title, "AGP"); break;
                    case 74: nvcMaster.Add(title, "VME Bus"); break;
                    case 75: nvcMaster.Add(title, "VME64"); break;
                    case 76: nvcMaster.Add(title, "Proprietary"); break;
                    case 77: nvcMaster.Add(title, "Proprietary Processor Card Slot"); break;
                    case 78: nvcMaster.Add(title, "Proprietary Memory Card Slot"); break;
                    case 79: nvcMaster.Add(title, "Proprietary I/O Riser Slot"); break;
                    case 80: nvcMaster.Add(title, "PCI-66MHZ"); break;
                    case 81: nvcMaster.Add(title, "AGP2X"); break;
                    case 82: nvcMaster.Add(title, "AGP4X"); break;
                    case 83: nvcMaster.Add(title, "PC-98"); break;
                    case 84: nvcMaster.Add(title, "PC-98-Hireso"); break;
                    case 85: nvcMaster.Add(title, "PC-H98"); break;
                    case 86: nvcMaster.Add(title, "PC-H98Note"); break;
                    case 87: nvcMaster.Add(title, "PC-98Full"); break;
                    case 88: nvcMaster.Add(title, "PCI-X"); break;
                    case 89: nvcMaster.Add(title, "SSA SCSI"); break;
                    case 90: nvcMaster.Add(title, "Circular"); break;
                    case 91: nvcMaster.Add(title, "On-Board IDE Connector"); break;
                    case 92: nvcMaster.Add(title, "On-Board Floppy Connector"); break;
                    case 93: nvcMaster.Add(title, "9 Pin Dual Inline"); break;
                    case 94: nvcMaster.Add(title, "25 Pin Dual Inline"); break;
                    case 95: nvcMaster.Add(title, "50 Pin Dual Inline"); break;
                    case 96: nvcMaster.Add(title, "68 Pin Dual Inline"); break;
                    case 97: nvcMaster.Add(title, "On-Board Sound Connector"); break;
                    case 98: nvcMaster.Add(title, "Mini-Jack"); break;
                    // Codes 88 and 99 both give "PCI-X", so the text alone cannot tell which code
                    // the slot reported.
                    case 99: nvcMaster.Add(title, "PCI-X"); break;
                    case 100: nvcMaster.Add(title, "Sbus IEEE 1396-1993 32 Bit"); break;
                    case 101: nvcMaster.Add(title, "Sbus IEEE 1396-1993 64 Bit"); break;
                    case 102: nvcMaster.Add(title, "MCA"); break;
                    case 103: nvcMaster.Add(title, "GIO"); break;
                    case 104: nvcMaster.Add(title, "XIO"); break;
                    case 105: nvcMaster.Add(title, "HIO"); break;
                    case 106: nvcMaster.Add(title, "NGIO"); break;
                    case 107: nvcMaster.Add(title, "PMC"); break;
                    case 108: nvcMaster.Add(title, "MTRJ"); break;
                    case 109: nvcMaster.Add(title, "VF-45"); break;
                    case 110: nvcMaster.Add(title, "Future I/O"); break;
                    case 111: nvcMaster.Add(title, "SC"); break;
                    case 112: nvcMaster.Add(title, "SG"); break;
                    case 113: nvcMaster.Add(title, "Electrical"); break;
                    case 114: nvcMaster.Add(title, "Optical"); break;
                    case 115: nvcMaster.Add(title, "Ribbon"); break;
                    case 116: nvcMaster.Add(title, "GLM"); break;
                    case 117: nvcMaster.Add(title, "1x9"); break;
                    case 118: nvcMaster.Add(title, "Mini SG"); break;
                    case 119: nvcMaster.Add(title, "LC"); break;
                    case 120: nvcMaster.Add(title, "HSSC"); break;
                    case 121: nvcMaster.Add(title, "VHDCI Shielded (68 pins)"); break;
                    case 122: nvcMaster.Add(title, "InfiniBand"); break;
                    case 123: nvcMaster.Add(title, "AGP8X"); break;
                    case 124: nvcMaster.Add(title, "PCI-E"); break;
                    default: break;
                }
            }
        }
    }
}
