/*
 * Inventories physical memory modules through WMI by walking the associations between memory
 * arrays and the modules they hold, and writes numbered "Memory_N_" keys into nvcMaster. Get turns
 * each association's two object paths into WQL queries for the array and for the module.
 * AddMemoryComponent runs both queries and decodes numeric codes into labels with the private
 * switch methods. The module counter is passed by ref and is written as Memory_Count. Per-property
 * failures go to the returned error list, but failures of the association query or of an array
 * query are written to the console instead.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Management;

namespace SELVILOR
{
    class SystemMemory
    {
        /// <summary>
        /// Error messages for this instance, kept across calls.
        /// </summary>
        private ArrayList _error = new ArrayList();
        public ArrayList Get(NameValueCollection nvcMaster)
        {
            try
            {
                // Each result links one memory array (GroupComponent) to one module
                // (PartComponent), and both arrive as object paths.
                var searchPhysMem = new ManagementObjectSearcher("Select * from Win32_PhysicalMemoryLocation");
                int deviceCount = 0;
                foreach (ManagementObject oPhysMemBase in searchPhysMem.Get())
                {
                    // Reset for each association object, so an array query is never carried over
                    // from a previous module.
                    string groupStatement = String.Empty;
                    string componentStatement = String.Empty;
                    PropertyDataCollection propsPhysMemBase = oPhysMemBase.Properties;
                    foreach (PropertyData propPhysMemBase in propsPhysMemBase)
                    {
                        if (propPhysMemBase.Value != null)
                        {
                            var statement = propPhysMemBase.Value.ToString();
                            // For example, a path ending Win32_PhysicalMemory.Tag="Physical Memory
                            // 0" splits into a left part ending ".Tag" and the quoted right part.
                            // This gives tag "Tag", argument Physical Memory 0, and the query
                            // Select * from Win32_PhysicalMemory Where Tag = 'Physical Memory 0'.
                            var stmtWords = statement.Split('=');
                            if (stmtWords.Length > 1)
                            {
                                var dotIndex = stmtWords[0].LastIndexOf('.');
                                // Property name used when the left part contains no dot.
                                var tag = "Tag";
                                if (dotIndex > -1)
                                {
                                    tag = stmtWords[0].Substring(dotIndex + 1);
                                }
                                // Single quotes are backslash-escaped because the argument is
                                // placed inside a single-quoted WQL literal.
                                var tagArgument = stmtWords[1].Trim('\"').Replace("'", "\\'");
                                if (propPhysMemBase.Name.Equals("GroupComponent"))
                                {
                                    groupStatement = "Select Location, Use from Win32_PhysicalMemoryArray Where " + tag + " = '" + tagArgument + "'";
                                }
                                else if (propPhysMemBase.Name.Equals("PartComponent"))
                                {
                                    componentStatement = "Select * from Win32_PhysicalMemory Where " + tag + " = '" + tagArgument + "'";
                                    // The module is added as soon as PartComponent is read, so
                                    // GroupComponent must already have been visited on the same
                                    // object for groupStatement to hold the array query.
                                    AddMemoryComponent(ref deviceCount, groupStatement, componentStatement, nvcMaster);
                                }
                            }
                        }
                    }
                }
                // Added only when the whole enumeration completes. An exception skips this key and
                // is written to the console, not to the returned list.
                nvcMaster.Add("Memory_Count", deviceCount.ToString());

            }
            catch (Exception e)
            {
                System.Console.WriteLine("error: " + e.Message);
            }
            return _error;
        }

        /// <summary>
        /// Advances the counter before any query, so a module whose queries fail still takes a
        /// number. The array query supplies Location and Use, and the module query supplies the
        /// rest, with Caption, Description and Name merged into one Name key.
        /// </summary>
        public void AddMemoryComponent(ref int deviceCount, string groupStatement, string componentStatement, NameValueCollection nvcMaster)
        {
            deviceCount++;
            var propNameBase = "Memory_" + deviceCount.ToString() + "_";
            try
            {
                var search = new ManagementObjectSearcher(groupStatement);
                foreach (ManagementObject obj in search.Get())
                {
                    var props = obj.Properties;
                    foreach (var prop in props)
                    {
                        if (prop.Value != null)
                        {
                            try
                            {
                                // Both properties arrive as 16-bit codes and are decoded into
                                // labels by the methods under "Get specifics".
                                switch (prop.Name)
                                {
                                    case "Location":
                                        // Unboxing with (UInt16) throws when the value is held as
                                        // another type; the inner catch then logs "e1" and moves
                                        // on to the next property.
                                        Location(nvcMaster, propNameBase + prop.Name, (UInt16)prop.Value);
                                        break;
                                    case "Use":
                                        Use(nvcMaster, propNameBase + prop.Name, (UInt16)prop.Value);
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
            }
            catch (Exception e2)
            {
                // A failed array query is written only to the console, and the module query below
                // still runs under the same number.
                System.Console.WriteLine("error: " + e2.Message);
            }
            try
            {
                var search = new ManagementObjectSearcher(componentStatement);
                // If several modules match, Add appends to the same keys and NameValueCollection
                // returns their values comma-joined.
                foreach (ManagementObject obj in search.Get())
                {
                    PropertyDataCollection props = obj.Properties;
                    foreach (PropertyData prop in props)
                    {
                        if (prop.Value != null)
                        {
                            try
                            {
                                // Properties not named in a case, including the extra ones brought
                                // by Select *, are skipped.
                                switch(prop.Name)
                                {
                                    case "BankLabel":
                                        nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                                        break;
                                    case "Capacity":
                                        // Capacity is unboxed as a 64-bit value and handed to
                                        // CommonProps.Memory together with the key.
                                        CommonProps.Memory(nvcMaster, propNameBase + prop.Name, (UInt64)prop.Value);
                                        break;
                                    case "Caption":
                                    case "Description":
                                    case "Name":
                                        CommonProps.NameNormalizer(nvcMaster, propNameBase + "Name", (string)prop.Value);
                                        break;
                                    case "DataWidth":
                                        // DataWidth, InterleaveDataDepth, PositionInRow and
                                        // TotalWidth are stored through ToString, so no cast can
                                        // fail for them.
                                        nvcMaster.Add(propNameBase + prop.Name, prop.Value.ToString());
                                        break;
                                    case "DeviceLocator":
                                        nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                                        break;
                                    case "FormFactor":
                                        FormFactor(nvcMaster, propNameBase + prop.Name, (UInt16)prop.Value);
                                        break;
                                    case "InterleaveDataDepth":
                                        nvcMaster.Add(propNameBase + prop.Name, prop.Value.ToString());
                                        break;
                                    case "InterleavePosition":
                                        // Unboxed as UInt32, unlike the 16-bit codes around it.
                                        InterleavePosition(nvcMaster, propNameBase + prop.Name, (UInt32)prop.Value);
                                        break;
                                    case "Manufacturer":
                                        nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                                        break;
                                    case "MemoryType":
                                        MemoryType(nvcMaster, propNameBase + prop.Name, (UInt16)prop.Value);
                                        break;
                                    case "Model":
                                        nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                                        break;
                                    case "PartNumber":
                                        nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                                        break;
                                    case "PositionInRow":
                                        nvcMaster.Add(propNameBase + prop.Name, prop.Value.ToString());
                                        break;
                                    case "SKU":
                                        nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                                        break;
                                    case "Speed":
                                        // Stored as text with " nS" appended, so 800 becomes "800
                                        // nS".
                                        nvcMaster.Add(propNameBase + prop.Name, prop.Value.ToString() + " nS");
                                        break;
                                    case "Tag":
                                        nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
                                        break;
                                    case "TotalWidth":
                                        nvcMaster.Add(propNameBase + prop.Name, prop.Value.ToString());
                                        break;
                                    case "TypeDetail":
                                        TypeDetail(nvcMaster, propNameBase + prop.Name, (UInt16)prop.Value);
                                        break;
                                    case "Version":
                                        nvcMaster.Add(propNameBase + prop.Name, (string)prop.Value);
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
            }
            catch (Exception e2)
            {
                _error.Add("e2:" + e2.Message);
            }
        }

        #region Get specifics

        /// <summary>
        /// Each decoder below maps a code to a label under title, and a code without a case adds
        /// nothing, so the key is simply missing. Form-factor codes 0 to 23 are recognised, for
        /// example 8 giving "DIMM" and 12 giving "SODIMM".
        /// </summary>
        private void FormFactor(NameValueCollection nvcMaster, string title, UInt16 form)
        {
            switch (form)
            {
                case 0:
                    nvcMaster.Add(title, "Unknown");
                    break;
                case 1:
                    nvcMaster.Add(title, "Other");
                    break;
                case 2:
                    nvcMaster.Add(title, "SIP");
                    break;
                case 3:
                    nvcMaster.Add(title, "DIP");
                    break;
                case 4:
                    nvcMaster.Add(title, "ZIP");
                    break;
                case 5:
                    nvcMaster.Add(title, "SOJ");
                    break;
                case 6:
                    nvcMaster.Add(title, "Proprietary");
                    break;
                case 7:
                    nvcMaster.Add(title, "SIMM");
                    break;
                case 8:
                    nvcMaster.Add(title, "DIMM");
                    break;
                case 9:
                    nvcMaster.Add(title, "TSOP");
                    break;
                case 10:
                    nvcMaster.Add(title, "PGA");
                    break;
                case 11:
                    nvcMaster.Add(title, "RIMM");
                    break;
                case 12:
                    nvcMaster.Add(title, "SODIMM");
                    break;
                case 13:
                    nvcMaster.Add(title, "SRIMM");
                    break;
                case 14:
                    nvcMaster.Add(title, "SMD");
                    break;
                case 15:
                    nvcMaster.Add(title, "SSMP");
                    break;
                case 16:
                    nvcMaster.Add(title, "QFP");
                    break;
                case 17:
                    nvcMaster.Add(title, "TQFP");
                    break;
                case 18:
                    nvcMaster.Add(title, "SOIC");
                    break;
                case 19:
                    nvcMaster.Add(title, "LCC");
                    break;
                case 20:
                    nvcMaster.Add(title, "PLCC");
                    break;
                case 21:
                    nvcMaster.Add(title, "BGA");
                    break;
                case 22:
                    nvcMaster.Add(title, "FPBGA");
                    break;
                case 23:
                    nvcMaster.Add(title, "LGA");
                    break;
            }
        }

        /// <summary>
        /// Only 0, 1 and 2 are recognised, and any higher position adds no key.
        /// </summary>
        private void InterleavePosition(NameValueCollection nvcMaster, string title, UInt32 pos)
        {
            switch (pos)
            {
                case 0:
                    nvcMaster.Add(title, "Noninterleaved");
                    break;
                case 1:
                    nvcMaster.Add(title, "First position");
                    break;
                case 2:
                    nvcMaster.Add(title, "Second position");
                    break;
            }
        }

        /// <summary>
        /// Codes 0 to 21 are recognised, ending with 20 "DDR" and 21 "DDR-2"; any code above 21
        /// adds no key.
        /// </summary>
        private void MemoryType(NameValueCollection nvcMaster, string title, UInt16 mtype)
        {
            switch (mtype)
            {
                case 0:
                    nvcMaster.Add(title, "Unknown");
                    break;
                case 1:
                    nvcMaster.Add(title, "Other");
                    break;
                case 2:
                    nvcMaster.Add(title, "DRAM");
                    break;
                case 3:
                    nvcMaster.Add(title, "Synchronous DRAM");
                    break;
                case 4:
                    nvcMaster.Add(title, "Cache DRAM");
                    break;
                case 5:
                    nvcMaster.Add(title, "EDO");
                    break;
                case 6:
                    nvcMaster.Add(title, "EDRAM");
                    break;
                case 7:
                    nvcMaster.Add(title, "VRAM");
                    break;
                case 8:
                    nvcMaster.Add(title, "SRAM");
                    break;
                case 9:
                    nvcMaster.Add(title, "RAM");
                    break;
                case 10:
                    nvcMaster.Add(title, "ROM");
                    break;
                case 11:
                    nvcMaster.Add(title, "Flash");
                    break;
                case 12:
                    nvcMaster.Add(title, "EEPROM");
                    break;
                case 13:
                    nvcMaster.Add(title, "FEPROM");
                    break;
                case 14:
                    nvcMaster.Add(title, "EPROM");
                    break;
                case 15:
                    nvcMaster.Add(title, "CDRAM");
                    break;
                case 16:
                    nvcMaster.Add(title, "3DRAM");
                    break;
                case 17:
                    nvcMaster.Add(title, "SDRAM");
                    break;
                case 18:
                    nvcMaster.Add(title, "SGRAM");
                    break;
                case 19:
                    nvcMaster.Add(title, "RDRAM");
                    break;
                case 20:
                    nvcMaster.Add(title, "DDR");
                    break;
                case 21:
                    nvcMaster.Add(title, "DDR-2");
                    break;
            }
        }

        /// <summary>
        /// Cases are single powers of two and must match exactly. A value combining bits, such as
        /// 128 + 4 = 132, matches no case and adds no key, while 128 alone yields "Synchronous".
        /// </summary>
        private void TypeDetail(NameValueCollection nvcMaster, string title, UInt16 dtype)
        {
            switch (dtype)
            {
                case 1:
                    nvcMaster.Add(title, "Reserved");
                    break;
                case 2:
                    nvcMaster.Add(title, "Other");
                    break;
                case 4:
                    nvcMaster.Add(title, "Unknown");
                    break;
                case 8:
                    nvcMaster.Add(title, "Fast-paged");
                    break;
                case 16:
                    nvcMaster.Add(title, "Static column");
                    break;
                case 32:
                    nvcMaster.Add(title, "Pseudo-static");
                    break;
                case 64:
                    nvcMaster.Add(title, "RAMBUS");
                    break;
                case 128:
                    nvcMaster.Add(title, "Synchronous");
                    break;
                case 256:
                    nvcMaster.Add(title, "CMOS");
                    break;
                case 512:
                    nvcMaster.Add(title, "EDO");
                    break;
                case 1024:
                    nvcMaster.Add(title, "Window DRAM");
                    break;
                case 2048:
                    nvcMaster.Add(title, "Cache DRAM");
                    break;
                case 4096:
                    nvcMaster.Add(title, "Nonvolatile");
                    break;
            }
        }

        /// <summary>
        /// Codes 0 to 14 are recognised, for example 3 giving "Mainboard"; other codes add no key.
        /// </summary>
        private void Location(NameValueCollection nvcMaster, string title, UInt16 location)
        {
            switch (location)
            {
                case 0:
                    nvcMaster.Add(title, "Reserved");
                    break;
                case 1:
                    nvcMaster.Add(title, "Other");
                    break;
                case 2:
                    nvcMaster.Add(title, "Unknown");
                    break;
                case 3:
                    nvcMaster.Add(title, "Mainboard");
                    break;
                case 4:
                    nvcMaster.Add(title, "ISA add-on card");
                    break;
                case 5:
                    nvcMaster.Add(title, "EISA add-on card");
                    break;
                case 6:
                    nvcMaster.Add(title, "PCI add-on card");
                    break;
                case 7:
                    nvcMaster.Add(title, "MCA add-on card");
                    break;
                case 8:
                    nvcMaster.Add(title, "PCMCIA add-on card");
                    break;
                case 9:
                    nvcMaster.Add(title, "Proprietary add-on card");
                    break;
                case 10:
                    nvcMaster.Add(title, "NuBus");
                    break;
                case 11:
                    nvcMaster.Add(title, "PC-98/C20 add-on card");
                    break;
                case 12:
                    nvcMaster.Add(title, "PC-98/C24 add-on card");
                    break;
                case 13:
                    nvcMaster.Add(title, "PC-98/E add-on card");
                    break;
                case 14:
                    nvcMaster.Add(title, "PC-98/Local bus add-on card");
                    break;
            }
        }

        /// <summary>
        /// Codes 0 to 7 are recognised, for example 3 giving "System"; other codes add no key.
        /// </summary>
        private void Use(NameValueCollection nvcMaster, string title, UInt16 use)
        {
            switch(use)
            {
                case 0:
                    nvcMaster.Add(title, "Reserved");
                    break;
                case 1:
                    nvcMaster.Add(title, "Other");
                    break;
                case 2:
                    nvcMaster.Add(title, "Unknown");
                    break;
                case 3:
                    nvcMaster.Add(title, "System");
                    break;
                case 4:
                    nvcMaster.Add(title, "Video");
                    break;
                case 5:
                    nvcMaster.Add(title, "Flash");
                    break;
                case 6:
                    nvcMaster.Add(title, "Nonvolatile RAM");
                    break;
                case 7:
                    nvcMaster.Add(title, "Cache");
                    break;
            }
        }

        #endregion
    }

}
