using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using System.Web;

namespace SELVILOR
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds the controls only; nothing is collected until the Collect button is clicked.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs every collector and shows the result on one page per group of keys, a key's text
        /// before its first '_', in the order the keys came. Each page lists the keys and values
        /// as MasterIterator cleans them. Earlier pages are first emptied as Clear List does.
        /// </summary>
        private void _btnCollect_Click(object sender, EventArgs e)
        {
            if (_tabResult.TabPages.Count > 0) _btnClear_Click(sender, e);

            NameValueCollection nvcResult = GetWin32ComputerSystem();
            int pageIndex = 0;
            foreach (var group in nvcResult.AllKeys.GroupBy(key => key.Split('_')[0]))
            {
                NameValueCollection nvcGroup = new NameValueCollection();
                foreach (string key in group) nvcGroup.Add(key, nvcResult[key]);
                NameValueCollection cleaned = MasterIterator(nvcGroup);

                ListView list = new ListView();
                list.View = View.Details;
                list.Dock = DockStyle.Fill;
                list.Columns.Add("Key", 220);
                list.Columns.Add("Value", 340);
                for (int i = 0; i < cleaned.Count; i++)
                    list.Items.Add(new ListViewItem(new string[] { cleaned.GetKey(i), cleaned[i] }));

                // Clear List keeps page 0, so the first group goes there; the others get new pages.
                if (pageIndex > 0 || _tabResult.TabPages.Count == 0) _tabResult.TabPages.Add(new TabPage());
                _tabResult.TabPages[pageIndex].Text = group.Key;
                _tabResult.TabPages[pageIndex].Controls.Add(list);
                pageIndex++;
            }
        }

        /// <summary>
        /// Writes one "key:value" line per distinct key. The NameValueCollection indexer joins all
        /// values added under a key with commas. For example, a slot key given "PCI" and then
        /// "Male" becomes "Slot_1_ConnectorType:PCI,Male". Before the first Collect there is
        /// nothing to copy, and the clipboard is left as it is.
        /// </summary>
        private void _btnCopy_Click(object sender, EventArgs e)
        {
            if (_nvcMaster == null) return;
            string[] res = new string[_nvcMaster.Count];

            for (int i = 0; i < _nvcMaster.Keys.Count; i++)
            {
                res[i] = _nvcMaster.Keys[i] + ":" + _nvcMaster[_nvcMaster.Keys[i]];
            }

            string finalResult = "";
            for (int i = 0; i < _nvcMaster.Count; i++)
                finalResult += res[i] + "\n";

            Clipboard.SetText(finalResult);
        }

        /// <summary>
        /// Returns a new collection and leaves mc unchanged. Each value is HTML-decoded.
        /// Underscores are removed from keys, so "OnBoardDevice_1_Name" becomes
        /// "OnBoardDevice1Name". Trademark marks and "Ethernet" are removed from both keys and
        /// values.
        /// </summary>
        private static System.Collections.Specialized.NameValueCollection MasterIterator(System.Collections.Specialized.NameValueCollection mc)
        {
            System.Collections.Specialized.NameValueCollection result = new System.Collections.Specialized.NameValueCollection();

            for (int i = 0; i < mc.Keys.Count; i++)
            {
                string result_key = mc.Keys[i];
                string result_val = HttpUtility.HtmlDecode(mc[mc.Keys[i]]);

                result_key = result_key.Replace("_", "");
                result_key = result_key.Replace("(TM)", "");
                result_key = result_key.Replace("(tm)", "");
                result_key = result_key.Replace("(Tm)", "");
                result_key = result_key.Replace("(R)", "");
                result_key = result_key.Replace("(r)", "");
                result_key = result_key.Replace("Ethernet", "");
                result_val = result_val.Replace("(TM)", "");
                result_val = result_val.Replace("(tm)", "");
                result_val = result_val.Replace("(Tm)", "");
                result_val = result_val.Replace("(R)", "");
                result_val = result_val.Replace("(r)", "");
                result_val = result_val.Replace("Ethernet", "");

                // The match is exact and case-sensitive against the already-stripped value. An
                // entry whose value matches a listed name is left out of the result.
                switch (result_val)
                {
                    case "ATK Generic Function":
                    case "Plug-and-Play Modem":
                    case "HID-compliant vendor-defined device":
                    case "Composite Bus Enumerator":
                    case "WAN Miniport (PPTP)":
                    case "Standard Floppy disk controller":
                    case "Standard IDE ATA/ATAPI controllers":
                    case "Standard NV PCI System Management Controller":
                    case "Microsoft ACPI-Compliant System":
                    case "Microsoft UAA Bus Driver for High Definition Audio":
                    case "Bluetooth devices":
                    case "Intel PCI-to-PCI Bridge - 2448":
                    case "Intel Management Engine Interface":
                    case "UMBUS Enumerator":
                    case "Microsoft Virtual WiFi Miniport Adapter":
                    case "Standard Serial over Bluetooth link (COM8)":
                    case "Standard Serial over Bluetooth link (COM9)":
                    case "Microsoft System Management BIOS Driver": break;
                    default:
                        result.Add(result_key, result_val);
                        break;
                }
            }
            return result;
        }

        private void _btnClear_Click(object sender, EventArgs e)
        {
            TabControl.TabPageCollection tpc = _tabResult.TabPages;
            // Removes pages from the end down to index 1 so that each removal does not shift the
            // pages still to be visited. Page 0 stays and only its controls are cleared; before
            // the first Collect there is no page and nothing to clear.
            for (int i = tpc.Count - 1; i > 0; i--)
                _tabResult.TabPages.RemoveAt(i);

            if (tpc.Count > 0) _tabResult.TabPages[0].Controls.Clear();
        }
    }
}
