/*
 * Lists video controllers from WMI under numbered "Video_N_" keys in nvcMaster and then adds
 * Video_Count. Each property of interest is handled in one of four ways: stored as text, merged
 * into a single Name key, passed to a CommonProps helper, or decoded from a numeric code by
 * VideoArchitecture or VideoMemoryType. Errors are collected as text in the returned list rather
 * than thrown.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Management;

namespace SELVILOR
{
    class SystemVideo
    {
        /// <summary>
        /// Error messages for this instance, kept across calls.
        /// </summary>
        private ArrayList _error = new ArrayList();

        public ArrayList Get(NameValueCollection nvcMaster)
        {
            try
            {
                // Select * returns every property, and the switch below keeps only the named ones.
                ManagementObjectSearcher search = new ManagementObjectSearcher("Select * from Win32_VideoController");
                int deviceCount = 0;

                foreach (ManagementObject obj in search.Get())
                {
                    // Numbering starts at 1 and follows enumeration order, so the second adapter
                    // found writes Video_2_ keys.
                    deviceCount++;
                    var title = "Video_" + deviceCount.ToString() + "_";
                    PropertyDataCollection props = obj.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            // A property whose value cannot be unboxed to its cast type, such as
                            // AdapterRAM not held as uint, fails on its own and is logged as "e1".
                            // The adapter's other properties are still read.
                            try
                            {
                                switch (prop.Name)
                                {
                                    case "AdapterCompatibility":
                                        nvcMaster.Add(title + prop.Name, (string)prop.Value);
                                        break;
                                    case "AdapterDACType":
                                        nvcMaster.Add(title + prop.Name, (string)prop.Value);
                                        break;
                                    case "AdapterRAM":
                                        CommonProps.Memory(nvcMaster, title + prop.Name, (uint)prop.Value);
                                        break;
                                    case "Caption":
                                    case "Description":
                                    case "Name":
                                        // Caption, Description and Name all feed one Name key
                                        // through NameNormalizer.
                                        CommonProps.NameNormalizer(nvcMaster, title + "Name", (string)prop.Value);
                                        break;
                                    case "DeviceID":
                                        // The device ID is not stored directly; it is handed to
                                        // CommonProps.AddIfUSBDevice with the adapter's prefix.
                                        CommonProps.AddIfUSBDevice(nvcMaster, title, (string)prop.Value);
                                        break;
                                    case "MaxMemorySupported":
                                        CommonProps.Memory(nvcMaster, title + prop.Name, (uint)prop.Value);
                                        break;
                                    case "ProtocolSupported":
                                        CommonProps.ProtocolSupported(nvcMaster, title + prop.Name, (UInt16)prop.Value);
                                        break;
                                    case "VideoArchitecture":
                                        VideoArchitecture(nvcMaster, title + prop.Name, (UInt16)prop.Value);
                                        break;
                                    case "VideoMemoryType":
                                        VideoMemoryType(nvcMaster, title + prop.Name, (UInt16)prop.Value);
                                        break;
                                    case "VideoModeDescription":
                                        nvcMaster.Add(title + prop.Name, (string)prop.Value);
                                        break;
                                    case "VideoProcessor":
                                        nvcMaster.Add(title + prop.Name, (string)prop.Value);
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
                // Added only when the whole enumeration finishes. If the query or the loop throws,
                // this key is missing and the error is logged as "e2".
                nvcMaster.Add("Video_Count", deviceCount.ToString());
            }
            catch (Exception e2)
            {
                _error.Add("e2:" + e2.Message);
            }
            return _error;
        }

        /// <summary>
        /// Codes 1 to 11 and 160 are recognised. Code 0 and every other value add no key, so 5
        /// yields "VGA" while 12 leaves VideoArchitecture unset.
        /// </summary>
        private void VideoArchitecture(NameValueCollection nvcMaster, string title, UInt16 video)
        {
            switch (video)
            {
                case 1:
                    nvcMaster.Add(title, "Other");
                    break;
                case 2:
                    nvcMaster.Add(title, "Unknown");
                    break;
                case 3:
                    nvcMaster.Add(title, "CGA");
                    break;
                case 4:
                    nvcMaster.Add(title, "EGA");
                    break;
                case 5:
                    nvcMaster.Add(title, "VGA");
                    break;
                case 6:
                    nvcMaster.Add(title, "SVGA");
                    break;
                case 7:
                    nvcMaster.Add(title, "MDA");
                    break;
                case 8:
                    nvcMaster.Add(title, "HGA");
                    break;
                case 9:
                    nvcMaster.Add(title, "MCGA");
                    break;
                case 10:
                    nvcMaster.Add(title, "8514A");
                    break;
                case 11:
                    nvcMaster.Add(title, "XGA");
                    break;
                case 160:
                    nvcMaster.Add(title, "PC-98");
                    break;
            }
        }

        /// <summary>
        /// Codes 1 to 13 are recognised, for example 3 giving "VRAM"; code 0 and codes above 13 add
        /// no key.
        /// </summary>
        private void VideoMemoryType(NameValueCollection nvcMaster, string title, UInt16 video)
        {
            switch (video)
            {
                case 1:
                    nvcMaster.Add(title, "Other");
                    break;
                case 2:
                    nvcMaster.Add(title, "Unknown");
                    break;
                case 3:
                    nvcMaster.Add(title, "VRAM");
                    break;
                case 4:
                    nvcMaster.Add(title, "DRAM");
                    break;
                case 5:
                    nvcMaster.Add(title, "SRAM");
                    break;
                case 6:
                    nvcMaster.Add(title, "WRAM");
                    break;
                case 7:
                    nvcMaster.Add(title, "EDO RAM");
                    break;
                case 8:
                    nvcMaster.Add(title, "Burst Synchronous DRAM");
                    break;
                case 9:
                    nvcMaster.Add(title, "Pipelined Burst SRAM");
                    break;
                case 10:
                    nvcMaster.Add(title, "CDRAM");
                    break;
                case 11:
                    nvcMaster.Add(title, "3DRAM");
                    break;
                case 12:
                    nvcMaster.Add(title, "SDRAM");
                    break;
                case 13:
                    nvcMaster.Add(title, "SGRAM");
                    break;
            }
        }
    }
}
