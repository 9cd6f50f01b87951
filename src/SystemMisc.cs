using System.Collections;
using System.Collections.Specialized;

namespace SELVILOR
{
    /// <summary>
    /// Keyboards, pointing devices, modems and serial ports, read as SystemCooling reads its
    /// classes: they share one counter, so Misc_N numbering runs across classes in this order.
    /// </summary>
    class SystemMisc
    {
        public ArrayList Get(NameValueCollection nvcMaster)
        {
            return new SystemCooling().Get(nvcMaster, "Misc", new string[] { "Keyboard", "PointingDevice", "POTSModem", "SerialPort" });
        }
    }
}
