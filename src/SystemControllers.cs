/*
 * Builds a flat, numbered inventory of system controllers and the devices attached to them by
 * querying WMI, and writes it into the caller's nvcMaster under "Controller_N_" and "Device_N_k_"
 * keys. Get sends four bus types through ControllerDeviceRelationship. That method reads the
 * controller-to-device association class, then calls ControllerDevice for each controller and
 * Device for each attached device. USB devices are first gathered separately and then merged by
 * ConsolidateUSBDeviceInfo. Floppy, PCMCIA and any bus type whose association query yields nothing
 * go through ControllerInfo, while one counter passed by ref keeps controller numbers unique
 * across all of these. Failures are logged as text in _error rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Management;

namespace SELVILOR
{
    class SystemControllers
    {
        /// <summary>
        /// Collects error messages from every method of this instance and is never cleared, so a
        /// second call to Get also returns the earlier messages.
        /// </summary>
        private ArrayList _error = new ArrayList();

        /// <summary>
        /// Numbers controllers continuously across all bus types. For example, if 1394 yields one
        /// controller and IDE yields two, the IDE ones become Controller_2_ and Controller_3_, and
        /// Controller_Count ends as 3 plus any later ones. nvcStorageProtocol receives a
        /// device-ID-to-bus map for non-USB devices.
        /// </summary>
        public ArrayList Get(NameValueCollection nvcMaster, NameValueCollection nvcStorageProtocol)
        {
            var protocols = new string[] { "1394", "IDE", "SCSI", "USB" };
            var controllerCount = 0;
            for (int protIndex = 0; protIndex < protocols.Length; protIndex++)
            {
                ControllerDeviceRelationship(nvcMaster, nvcStorageProtocol, protocols[protIndex], ref controllerCount);
            }
            // These two types are not queried through an association class here, so only the
            // controllers themselves are listed, each with DeviceCount 0.
            protocols = new string[] { "Floppy", "PCMCIA" };
            for (int protIndex = 0; protIndex < protocols.Length; protIndex++)
            {
                ControllerInfo(nvcMaster, protocols[protIndex], ref controllerCount);
            }

            nvcMaster.Add("Controller_Count", controllerCount.ToString());
            return _error;
        }

        /// <summary>
        /// This gets the "Name" and "DeviceID" for each device connected to the controller.
        /// </summary>
        private void ControllerDeviceRelationship(NameValueCollection nvcMaster, NameValueCollection nvcStorageProtocol, string protocol, ref int controllerCount)
        {
            // Keys are controller device IDs and values are their attached device IDs. Adding
            // another value under an existing key makes NameValueCollection return the values
            // comma-joined, which the later Split(',') relies on.
            var controllerDevicePairs = new NameValueCollection();
            try
            {
                // Each result is an association object whose Antecedent and Dependent are object
                // paths; for protocol "USB" the class queried is Win32_USBControllerDevice.
                ManagementObjectSearcher search = new ManagementObjectSearcher("Select Antecedent, Dependent from Win32_" + protocol + "ControllerDevice");
                foreach (ManagementObject obj in search.Get())
                {
                    // Reset for each association object. The code relies on Antecedent being
                    // visited before Dependent in the same object, so that the device is filed
                    // under that object's controller.
                    var controller = String.Empty;
                    PropertyDataCollection props = obj.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            var val = prop.Value.ToString();
                            // Keeps only the text after the first '=' of the object path, which is
                            // the quoted key value, and then strips the quotes.
                            var valArr = val.Split('=');
                            if (valArr.Length > 1)
                            {
                                var device = valArr[1].Trim('\"');
                                if (prop.Name.Equals("Antecedent"))
                                {
                                    controller = device;
                                    // Registers the controller only once, even when it appears in
                                    // several association objects, so each controller gets one
                                    // slot and one number.
                                    if (controllerDevicePairs.Get(device) == null) controllerDevicePairs.Add(device, null);
                                }
                                else
                                {
                                    controllerDevicePairs.Add(controller, device);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _error.Add("e2-1:" + e.Message);
            }

            // Runs even after a failed query, over whatever pairs were collected before the
            // exception.
            for (int cdIndex = 0; cdIndex < controllerDevicePairs.Count; cdIndex++)
            {
                controllerCount++;
                var propNameBase = "Controller_" + controllerCount.ToString() + "_";

                // Each controller starts from the bus type. Passed by ref because a SCSI controller
                // whose name shows Serial ATA changes it to "SATA" for its own devices.
                var controllerProtocol = protocol;
                ControllerDevice(nvcMaster, controllerDevicePairs.GetKey(cdIndex), propNameBase, ref controllerProtocol);

                // For example, a value "A,B" yields two devices, numbered Device_N_1_ and
                // Device_N_2_, where N is this controller's number.
                var devices = controllerDevicePairs[cdIndex].Split(',');
                // USB devices are not listed one by one. They are read into a scratch collection
                // and reduced to at most one merged device per controller.
                if (protocol == "USB")
                {
                    var nvcUSB = new NameValueCollection();
                    bool vidPid = false;
                    for (int deviceIndex = 0; deviceIndex < devices.Length; deviceIndex++)
                    {
                        var index1 = deviceIndex + 1;
                        // Each USB device writes under its own Device_N_k_ prefix in the scratch
                        // collection only, so none of these keys reach nvcMaster directly.
                        Device(nvcUSB, nvcStorageProtocol, devices[deviceIndex], "Device_" + controllerCount.ToString() + "_" + index1.ToString() + "_", protocol);
                        //Combine usb info 
                        if (devices[deviceIndex].Contains("VID") && devices[deviceIndex].Contains("PID")) vidPid = true;
                    }
                    // Only a device ID containing both "VID" and "PID" counts. A controller with
                    // no such ID reports DeviceCount 0, and none of its scratch entries are
                    // copied.
                    if (vidPid) //usb because of vid & pid
                    {
                        nvcMaster.Add(propNameBase + "DeviceCount", "1");
                        // The merged entry always uses index 1, however many USB devices were
                        // read.
                        ConsolidateUSBDeviceInfo(nvcUSB, nvcMaster, "Device_" + controllerCount.ToString() + "_1_");
                    }
                    else
                    {
                        nvcMaster.Add(propNameBase + "DeviceCount", "0");
                    }
                }
                else
                {
                    // Device receives controllerProtocol, so devices behind a SCSI controller that
                    // was switched to SATA are recorded as SATA in nvcStorageProtocol.
                    nvcMaster.Add(propNameBase + "DeviceCount", devices.Length.ToString());
                    for (int deviceIndex = 0; deviceIndex < devices.Length; deviceIndex++)
                    {
                        var index1 = deviceIndex + 1;
                        var devBase = "Device_" + controllerCount.ToString() + "_" + index1.ToString() + "_";
                        Device(nvcMaster, nvcStorageProtocol, devices[deviceIndex], devBase, controllerProtocol);
                    }
                }
            }
            // No pairs, whether from an empty result or a failed query, falls back to listing the
            // bus's controllers from Win32_<protocol>Controller with no devices.
            if (controllerDevicePairs.Count == 0)
            {
                ControllerInfo(nvcMaster, protocol, ref controllerCount);
            }
        }

        /// <summary>
        /// Walks the scratch entries in insertion order. The first key containing "DeviceID"
        /// becomes the single DeviceID, Manufacturer keys feed one Manufacturer key, and any other
        /// entry whose value lacks "VID_" feeds Name, which is where later DeviceID keys fall
        /// through. Lists of generic hub, composite and standard-driver labels are then passed to
        /// CommonProps.NameExclude for the merged Name and Manufacturer.
        /// </summary>
        private void ConsolidateUSBDeviceInfo(NameValueCollection nvcUSB, NameValueCollection nvcMaster, string propNameBase)
        {
            for (int usbIndex = 0; usbIndex < nvcUSB.Count; usbIndex++)
            {
                if (nvcUSB.GetKey(usbIndex).Contains("DeviceID") && nvcMaster.Get(propNameBase + "DeviceID") == null)
                {
                    nvcMaster.Add(propNameBase + "DeviceID", nvcUSB[usbIndex]);
                }
                else if (nvcUSB.GetKey(usbIndex).Contains("Manufacturer"))
                {
                    CommonProps.NameNormalizer(nvcMaster, propNameBase + "Manufacturer", nvcUSB[usbIndex]);
                }
                else if (!nvcUSB[usbIndex].Contains("VID_")) CommonProps.NameNormalizer(nvcMaster, propNameBase + "Name", nvcUSB[usbIndex]);
            }
            //Exclude unuseful info if necessary
            CommonProps.NameExclude(nvcMaster, propNameBase + "Name", new string[] { "USB Composite Device", "USB Root Hub", "USB 2.0 Root Hub", "HID-compliant consumer control device" });
            CommonProps.NameExclude(nvcMaster, propNameBase + "Manufacturer", new string[] { "(Standard USB Host Controller)", "(Standard system devices)", "(Standard keyboards)", "(Standard system devices)" });
        }
        /// <summary>
        /// Looks up one controller in Win32_PnPEntity by device ID, backslash-escaping single
        /// quotes for the WQL string literal. Manufacturer is stored as it is, while Caption,
        /// Description and Name all go through NameNormalizer into one Name key. Type and DeviceID
        /// are added once per matched object, so an ID with no match adds neither.
        /// </summary>
        private void ControllerDevice(NameValueCollection nvcMaster, string deviceID, string propNameBase, ref string protocol)
        {
            //If USBDevice, DeviceID has VID_####&PID_#### 
            try
            {
                ManagementObjectSearcher search = new ManagementObjectSearcher("Select Caption, Description, Manufacturer, Name From Win32_PnPEntity Where DeviceID = '" + deviceID.Replace("'", "\\'") + "'");
                foreach (ManagementObject obj in search.Get())
                {
                    PropertyDataCollection props = obj.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            if (prop.Name == "Manufacturer")
                            {
                                nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                            }
                            else 
                            {
                                if (protocol == "SCSI" && prop.Name == "Name")
                                {
                                    var name = (string)prop.Value;
                                    var nameLower = name.ToLower();
                                    // The lowercase test finds "serial ata" in any letter case,
                                    // while "SATA" matches only in capitals. Either one sets
                                    // protocol to "SATA", and both the Type key below and the
                                    // caller's devices then use that value.
                                    if(nameLower.Contains("serial ata") || name.Contains("SATA"))
                                    {
                                        protocol = "SATA";
                                    }
                                }
                                CommonProps.NameNormalizer(nvcMaster, propNameBase + "Name", (string)prop.Value);
                            }
                        }
                    }
                    nvcMaster.Add(propNameBase + "Type", protocol);
                    nvcMaster.Add(propNameBase + "DeviceID", deviceID);
                }
            }
            catch (Exception e)
            {
                _error.Add("e2-2:" + e.Message);
            }
        }

        /// <summary>
        /// Performs the same lookup as ControllerDevice, but for an attached device. For USB, the
        /// ID is handed to CommonProps.AddIfUSBDevice; for other buses it goes into
        /// nvcStorageProtocol and into this device's DeviceID key. With no matching object nothing
        /// is added, although the caller has already counted the device.
        /// </summary>
        private void Device(NameValueCollection nvcMaster, NameValueCollection nvcStorageProtocol, string deviceID, string propNameBase, string protocol)
        {
            try
            {
                ManagementObjectSearcher search = new ManagementObjectSearcher("Select Caption, Description, DeviceID, Manufacturer, Name From Win32_PnPEntity Where DeviceID = '" + deviceID.Replace("'", "\\'") + "'");
                foreach (ManagementObject obj in search.Get())
                {
                    PropertyDataCollection props = obj.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            if (prop.Name == "Manufacturer")
                            {
                                nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                            }
                            else if (prop.Name == "DeviceID")
                            {
                                if (protocol == "USB")//Dissection device info by VID & PID for USB
                                {
                                    CommonProps.AddIfUSBDevice(nvcMaster, propNameBase, (string)prop.Value);
                                }
                                else
                                {
                                    nvcStorageProtocol.Add((string)prop.Value, protocol);//for mapping volume to physical disk. (key and value are reverse to query physicalDisk->partition(DeviceID > LDPartition))
                                    nvcMaster.Add(propNameBase + prop.Name, deviceID);//To flat list based on controller.
                                }
                            }
                            else
                            {
                                CommonProps.NameNormalizer(nvcMaster, propNameBase + "Name", (string)prop.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _error.Add("e2-3:" + e.Message);
            }
        }

        /// <summary>
        /// Lists each object of Win32_&lt;protocol&gt;Controller as a new controller with Type set
        /// to the protocol and DeviceCount 0, advancing the shared counter. The inner try keeps one
        /// failing property from losing the controller's other keys, and that failure is logged
        /// with the prefix "e1".
        /// </summary>
        private void ControllerInfo(NameValueCollection nvcMaster, string protocol, ref int controllerCount)
        {
            try
            {
                ManagementObjectSearcher search = new ManagementObjectSearcher("Select Caption, Description, Manufacturer, Name from Win32_" + protocol + "Controller");
                foreach (ManagementObject obj in search.Get())
                {
                    controllerCount++;
                    var propNameBase = "Controller_" + controllerCount.ToString() + "_";
                    PropertyDataCollection props = obj.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            try
                            {
                                if (prop.Name == "Manufacturer")
                                {
                                    nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                                }
                                else
                                {
                                    CommonProps.NameNormalizer(nvcMaster, propNameBase + "Name", (string)prop.Value);
                                }
                            }
                            catch (Exception e1)
                            {
                                _error.Add("e1:" + e1.Message);
                            }
                        }
                    }
                    nvcMaster.Add(propNameBase + "Type", protocol);
                    nvcMaster.Add(propNameBase + "DeviceCount", "0");
                }
            }
            catch (Exception e)
            {
                _error.Add("e2-4:" + e.Message);
            }
        }
    }
}
