/*
 * Drives the profiler form end to end through its buttons and checks what it shows. Collect points
 * the WMI_INSTANCES environment variable at an XML instance repository, either the bundled sample
 * or a temp file built by Repository and Instance, then clicks collect. Shown flattens every tab's
 * list view into a key-to-value map so the tests can assert on single rows. The tests share
 * process-wide state (the environment variable, the clipboard and one machine registry key), so
 * they must run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SELVILOR;
using Xunit;

// Every test points WMI_INSTANCES at its own repository, so none may run beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProfilerTests
{
    /// <summary>
    /// The sample repository must be copied next to the test assembly, because the path is resolved
    /// from the base directory.
    /// </summary>
    private static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wmi-instances.xml");

    /// <summary>
    /// Sets the variable before the form is created, so the repository is in place for the collect
    /// click. Passing null removes the variable, and the missing-repository test depends on that.
    /// </summary>
    private static Form1 Collect(string repository)
    {
        Environment.SetEnvironmentVariable("WMI_INSTANCES", repository);
        var form = new Form1();
        // PerformClick raises Click only for a button that can be selected, and a button on a form
        // that was never shown cannot be, so the form is shown first.
        form.Show();
        Click(form, "_btnCollect");
        return form;
    }

    /// <summary>
    /// Searches nested containers by control name. If no control has that name, indexing the empty
    /// result throws, so a renamed button fails the test at once.
    /// </summary>
    private static void Click(Form1 form, string button)
    {
        ((Button)form.Controls.Find(button, true)[0]).PerformClick();
    }

    private static TabControl Tabs(Form1 form)
    {
        return (TabControl)form.Controls.Find("_tabResult", true)[0];
    }

    // The cleaned key and value of every row on every page.
    private static Dictionary<string, string> Shown(Form1 form)
    {
        // Assumes each page's first control is a list view whose first two subitems are key and
        // value. ToDictionary throws on a repeated key, so every test that calls this also checks
        // that keys are unique across all pages.
        return Tabs(form).TabPages.Cast<TabPage>()
            .SelectMany(page => ((ListView)page.Controls[0]).Items.Cast<ListViewItem>())
            .ToDictionary(item => item.SubItems[0].Text, item => item.SubItems[1].Text);
    }

    private static string Repository(string instances)
    {
        // GetTempFileName creates an empty file, which is then overwritten. Each test deletes its
        // file after use.
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "<CIM>" + instances + "</CIM>");
        return path;
    }

    private static string Instance(string className, params string[] stringProperties)
    {
        // Each argument is split at its first '=':
        // "Antecedent=Win32_SCSIController.DeviceID=\"PCI1\"" becomes property Antecedent with
        // value Win32_SCSIController.DeviceID="PCI1". Values go into the XML unescaped, so callers
        // write any entities themselves.
        return "<INSTANCE CLASSNAME=\"" + className + "\">" + string.Concat(stringProperties.Select(p =>
            "<PROPERTY NAME=\"" + p.Split('=')[0] + "\" TYPE=\"string\"><VALUE>" + p.Substring(p.IndexOf('=') + 1) + "</VALUE></PROPERTY>")) + "</INSTANCE>";
    }

    [Fact]
    public void CollectShowsAPagePerGroupWithEveryCollector()
    {
        using (Form1 form = Collect(Sample))
        {
            // This is a second collect on a form that has already collected. The exact
            // thirteen-page list below shows that it replaces the pages instead of adding to them.
            Click(form, "_btnCollect");
            string[] pages = Tabs(form).TabPages.Cast<TabPage>().Select(page => page.Text).ToArray();
            // Page order is checked as well as the set of pages.
            Assert.Equal(new[] { "Mainboard", "OnBoardDevice", "Slot", "Processor", "Memory", "Video", "Sound", "Cooling", "Controller", "Device", "Misc", "Monitor", "Network" }, pages);

            Dictionary<string, string> shown = Shown(form);
            Assert.Equal("P5Q PRO", shown["MainboardProduct"]);
            Assert.Equal("Video", shown["OnBoardDevice1DeviceType"]);
            Assert.Equal("3.3V,12V", shown["Slot1VppMixedVoltageSupport"]);
            Assert.Equal("3.0 GHz", shown["Processor2MaxClockSpeed"]);
            Assert.Equal("DDR-2", shown["Memory2MemoryType"]);
            Assert.Equal("512 MB", shown["Video1AdapterRAM"]);
            Assert.Equal("Universal Serial Bus", shown["Video2ProtocolSupported"]);
            Assert.Equal("VID_046D&PID_0A0B", shown["Sound2DeviceID"]);
            Assert.Equal("TemperatureProbe", shown["Cooling2Type"]);
            Assert.Equal("6", shown["ControllerCount"]);
            Assert.Equal("WDC WD5000AAKS-00V1A0", shown["Device31Name"]);
            Assert.Equal("Conexant HDA D330 MDC V.92 Modem", shown["Misc3Name"]);
            Assert.Equal("POTSModem", shown["Misc3Type"]);
            Assert.Equal("Samsung", shown["Monitor1Manufacturer"]);
            Assert.Equal("VID_148F&PID_2870", shown["Network3DeviceID"]);
        }
    }

    [Fact]
    public void CopyDataPutsEveryRawKeyOnTheClipboard()
    {
        using (Form1 form = new Form1())
        {
            form.Show();
            Clipboard.SetText("earlier");
            // On a form that has collected nothing, copy leaves the earlier clipboard text as it
            // was.
            Click(form, "_btnCopy");
            Assert.Equal("earlier", Clipboard.GetText());
        }

        using (Form1 form = Collect(Sample))
        {
            Click(form, "_btnCopy");
            // Raw lines use "Group_N_Property:value" keys with underscores, and their values are
            // uncleaned, unlike the shown keys.
            string[] lines = Clipboard.GetText().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("Slot_1_ConnectorType:PCI,Male", lines);
            Assert.Contains("Network_2_Name:WAN Miniport (PPTP)", lines);
            Assert.Contains("Processor_1_Name:x86 Family 6 Model 23 Stepping 10,Intel(R) Core(TM)2 Duo CPU E8400 @ 3.00GHz", lines);
            Assert.Contains("Network_Count:3", lines);
            // The key is the text before the first colon, and no key may appear twice.
            Assert.Equal(lines.Length, lines.Select(line => line.Split(':')[0]).Distinct().Count());
        }
    }

    [Fact]
    public void ClearListLeavesOneEmptyPage()
    {
        using (Form1 form = new Form1())
        {
            form.Show();
            Click(form, "_btnClear");
            // A fresh form has no pages at all, while clearing after a collect leaves exactly one
            // page with no controls.
            Assert.Empty(Tabs(form).TabPages);
        }

        using (Form1 form = Collect(Sample))
        {
            Click(form, "_btnClear");
            Assert.Single(Tabs(form).TabPages);
            Assert.Empty(Tabs(form).TabPages[0].Controls);
        }
    }

    [Fact]
    public void ErrorsShowOnTheErrorPage()
    {
        // A Manufacturer property typed uint16 on a sound device gives an error row starting with
        // "e1:", and the Name from the same instance is still shown.
        string repository = Repository("<INSTANCE CLASSNAME=\"Win32_SoundDevice\"><PROPERTY NAME=\"Manufacturer\" TYPE=\"uint16\"><VALUE>7</VALUE></PROPERTY>"
            + "<PROPERTY NAME=\"Name\" TYPE=\"string\"><VALUE>Realtek High Definition Audio</VALUE></PROPERTY></INSTANCE>");
        using (Form1 form = Collect(repository))
        {
            Dictionary<string, string> shown = Shown(form);
            Assert.StartsWith("e1:", shown["Error"]);
            Assert.Equal("Realtek High Definition Audio", shown["Sound1Name"]);
        }
        File.Delete(repository);

        // With the variable removed, every comma-separated entry in the Error row starts with "e2"
        // and no mainboard device count is shown.
        using (Form1 form = Collect(null))
        {
            Dictionary<string, string> shown = Shown(form);
            Assert.All(shown["Error"].Split(','), error => Assert.StartsWith("e2", error));
            Assert.False(shown.ContainsKey("MainboardDeviceCount"));
        }
    }

    [Fact]
    public void MasterIteratorCleansValuesAndLeavesOutGenericDevices()
    {
        // The "&amp;amp;" text parses as XML to "&amp;", and the expected "Acer & Co" shows that
        // the form decodes that remaining entity itself.
        string repository = Repository(
            Instance("Win32_NetworkAdapter", "Name=Intel(R) PRO/1000 MT Ethernet Adapter(TM)")
            + Instance("Win32_NetworkAdapter", "Name=WAN Miniport (PPTP)")
            + Instance("Win32_DesktopMonitor", "Name=Acer &amp;amp; Co"));
        using (Form1 form = Collect(repository))
        {
            Dictionary<string, string> shown = Shown(form);
            // "(R)", "(TM)" and the word between "MT" and "Adapter" are removed, which leaves a
            // double space where the word stood. The miniport adapter is left out entirely, so no
            // Network2 row exists.
            Assert.Equal("Intel PRO/1000 MT  Adapter", shown["Network1Name"]);
            Assert.False(shown.ContainsKey("Network2Name"));
            Assert.Equal("Acer & Co", shown["Monitor1Name"]);
        }
        File.Delete(repository);
    }

    [Fact]
    public void NamesAreNormalizedAndOnBoardDeviceExcluded()
    {
        using (Form1 form = Collect(Sample))
        {
            Dictionary<string, string> shown = Shown(form);
            Assert.Equal("Base Board", shown["MainboardName"]);
            Assert.Equal("Onboard IGD", shown["OnBoardDevice1Name"]);
            // Several values of one property are joined with a comma and no space.
            Assert.Equal("Numeric Sensor,CPU Temperature", shown["Cooling2Name"]);
        }
    }

    [Fact]
    public void ControllersFoldUsbDevicesAndTellSata()
    {
        using (Form1 form = Collect(Sample))
        {
            Dictionary<string, string> shown = Shown(form);
            // USB: the root hub and composite device are dropped, the receiver kept once.
            Assert.Equal("1", shown["Controller4DeviceCount"]);
            Assert.Equal("Logitech Unifying Receiver", shown["Device41Name"]);
            Assert.Equal("VID_046D&PID_C52B", shown["Device41DeviceID"]);
            Assert.Equal("Logitech", shown["Device41Manufacturer"]);
            Assert.DoesNotContain(shown.Keys, key => key.StartsWith("Device42"));
            // Controller 5 is shown with a device count of zero.
            Assert.Equal("0", shown["Controller5DeviceCount"]);
            Assert.Equal("SATA", shown["Controller3Type"]);
            // 1394 has no association rows, so it is read as a plain controller.
            Assert.Equal("1394", shown["Controller1Type"]);
            Assert.Equal("0", shown["Controller1DeviceCount"]);
        }

        // A SATA controller does not make the SCSI controller after it SATA too.
        string repository = Repository(
            Instance("Win32_SCSIControllerDevice", "Antecedent=Win32_SCSIController.DeviceID=\"PCI1\"", "Dependent=Win32_PnPEntity.DeviceID=\"DISK1\"")
            + Instance("Win32_SCSIControllerDevice", "Antecedent=Win32_SCSIController.DeviceID=\"PCI2\"", "Dependent=Win32_PnPEntity.DeviceID=\"DISK2\"")
            + Instance("Win32_PnPEntity", "DeviceID=PCI1", "Name=Intel ICH10R SATA RAID Controller")
            + Instance("Win32_PnPEntity", "DeviceID=PCI2", "Name=LSI Adapter, Ultra320 SCSI"));
        using (Form1 form = Collect(repository))
        {
            Dictionary<string, string> shown = Shown(form);
            // Each controller's type is decided from its own name: PCI1 is SATA while PCI2, which
            // follows it, stays SCSI.
            Assert.Equal("SATA", shown["Controller1Type"]);
            Assert.Equal("SCSI", shown["Controller2Type"]);
        }
        File.Delete(repository);
    }

    [Fact]
    public void MemoryModulesJoinTheirArray()
    {
        using (Form1 form = Collect(Sample))
        {
            Dictionary<string, string> shown = Shown(form);
            // Location and Use are not properties of the module itself. The module takes them from
            // the memory array it belongs to.
            Assert.Equal("Mainboard", shown["Memory2Location"]);
            Assert.Equal("System", shown["Memory2Use"]);
            Assert.Equal("2 GB", shown["Memory2Capacity"]);
            Assert.Equal("2", shown["MemoryCount"]);
        }
    }

    [Fact]
    public void ProcessorNameComesFromTheRegistryForCoreDuo()
    {
        const string key = @"Hardware\DESCRIPTION\System\CentralProcessor\0";
        // The value has leading spaces and runs of several spaces, which the asserted name shows
        // trimmed and collapsed to single spaces, with the trademark marks removed.
        Registry.LocalMachine.CreateSubKey(key).SetValue("ProcessorNameString", "  Intel(R) Core(TM)2 Duo CPU     E8400  @ 3.00GHz");
        try
        {
            using (Form1 form = Collect(Sample))
            {
                Assert.Equal("Intel Core2 Duo CPU E8400 @ 3.00GHz", Shown(form)["Processor2Name"]);
            }
        }
        finally
        {
            // Runs in finally so the key is removed even when the assertion fails.
            Registry.LocalMachine.DeleteSubKeyTree(key);
        }
    }
}
