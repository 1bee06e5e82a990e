/*
 * Resolves paths on mapped network drives to UNC form, using a drive-to-share table read through
 * WMI and cached in a static field shared by all instances.
 */
using System.Collections.Generic;
using System.Management;
using System.IO;
using System;

namespace DMSAdapter
{
    public class NetworkHelper
    {
        static Dictionary<string, string> g_dictMappingDrives;

        public NetworkHelper()
        {
        }

        public Dictionary<string, string> GetMappingList(bool bForceRenew)
        {
            // Re-queries when there is no cache, when it is empty, or on request; an empty result
            // is queried again on each call.
            if (g_dictMappingDrives == null || g_dictMappingDrives.Count == 0 || bForceRenew)
            {
                g_dictMappingDrives = new Dictionary<string, string>();
                using (ManagementObjectSearcher searcher =
                new ManagementObjectSearcher("select * from Win32_MappedLogicalDisk"))
                using (ManagementObjectCollection drives = searcher.Get())
                {
                    foreach (ManagementObject drive in drives)
                    {
                        using (drive)
                        {
                            // The added backslash makes keys such as "Z:\" match Path.GetPathRoot
                            // output.
                            g_dictMappingDrives.Add(drive["Name"].ToString() + @"\", drive["ProviderName"].ToString());
                        }
                    }
                }
            }
            return g_dictMappingDrives;
        }

        public string GetUncPath(string sPath, bool bForceRenew = false)
        {
            Dictionary<string, string> dictMapping = GetMappingList(bForceRenew);
            string sReturn = string.Empty;
            string sRoot = Path.GetPathRoot(sPath);

            foreach (var mapping in dictMapping)
            {
                if (mapping.Key.Equals(sRoot, StringComparison.OrdinalIgnoreCase))
                {
                    // E.g. "Z:\Apps\x.dll" with Z:\ mapped to "\\srv\share" becomes
                    // "\\srv\share\Apps\x.dll"; no match leaves the empty string.
                    sReturn = Path.Combine(mapping.Value, sPath.Substring(Path.GetPathRoot(sPath).Length));
                    break;
                }
            }
            return sReturn;
        }

    }
}
