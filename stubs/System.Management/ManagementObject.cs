// Stand-in for WMI (the framework's System.Management), which Mono does not implement: only the
// members that commonfunction.CheckInfo calls. The volume serial, as WMI gives it for a disk
// (eight upper-case hex digits), is taken from this machine's /etc/machine-id.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public ManagementObject(string path)
        {
        }

        public void Get()
        {
            properties["VolumeSerialNumber"] = File.ReadAllText("/etc/machine-id").Substring(0, 8).ToUpperInvariant();
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }
}
