/*
 * Reads the user, machine, operating system, Java runtimes, antivirus products, firewall profile
 * states and network address of this PC for sending to the database. Instance hands out one shared
 * object, but it holds no data: every property read queries the environment, the registry, WMI or
 * the network interfaces again, so two reads may differ. FirewallPolicyKey is also used by the
 * firewall rule list in GlobalVars, which reads the FirewallRules subkey under the same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using Microsoft.Win32;

namespace CheckFWHash
{
    /// <summary>
    /// Datos del PC que se envían a la Base de Datos. Se leen cada vez que se piden.
    /// </summary>
    public class PCData
    {
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; Firewall adds the hive name itself because
        /// Registry.GetValue needs a full path.
        /// </summary>
        internal const string FirewallPolicyKey = @"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy";
        private static PCData instance;

        private PCData() { }

        public static PCData Instance()
        {
            // Created on the first call and reused afterwards; with the private constructor this
            // is the only way to get an instance.
            if (instance == null)
            {
                instance = new PCData();
            }
            return instance;
        }

        public string UserName { get { return Environment.UserName; } }
        public string MachineName { get { return Environment.MachineName; } }
        public string OperatingSystem { get { return Environment.OSVersion.VersionString; } }
        /// <summary>
        /// Each read builds a new NetworkData, so reading IP and CleanMAC through two separate
        /// Network reads queries the interfaces twice.
        /// </summary>
        public NetworkData Network { get { return new NetworkData(); } }

        public List<string> JavaVersions
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\JavaSoft\Java Runtime Environment"))
                {
                    // Each subkey name is taken as one version; a missing key gives an empty list,
                    // not null.
                    return key?.GetSubKeyNames().ToList() ?? new List<string>();
                }
            }
        }

        /// <summary>
        /// Antivirus registrados en el Centro de seguridad; vacío cuando WMI no responde.
        /// </summary>
        public string Antivirus
        {
            get
            {
                try
                {
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\SecurityCenter2", "SELECT displayName FROM AntiVirusProduct"))
                    {
                        // Names are joined with "; ", so two products give "A; B", and none gives
                        // an empty string, the same result as a WMI failure.
                        return string.Join("; ", searcher.Get().Cast<ManagementObject>().Select(m => Convert.ToString(m["displayName"])));
                    }
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Estado de los perfiles de dominio, privado y público del firewall.
        /// </summary>
        public string Firewall
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                string[,] perfiles = { { "DomainProfile", "dominio" }, { "StandardProfile", "privado" }, { "PublicProfile", "público" } };
                for (int i = 0; i < perfiles.GetLength(0); i++)
                {
                    object valor = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + FirewallPolicyKey + @"\" + perfiles[i, 0], "EnableFirewall", null);
                    // Registry.GetValue gives null when the subkey or the value is absent, shown
                    // as Desconocido; 1 is Activado and any other number Desactivado, so a DWORD
                    // of 0 on the public profile prints "Firewall perfil público: Desactivado".
                    string estado = valor == null ? "Desconocido" : (Convert.ToInt32(valor) == 1 ? "Activado" : "Desactivado");
                    sb.AppendLine("Firewall perfil " + perfiles[i, 1] + ": " + estado);
                }
                // The text ends with an empty line after the three profile lines.
                sb.AppendLine();
                return sb.ToString();
            }
        }

        /// <summary>
        /// IP y MAC de la primera interfaz activa que no es de bucle local; vacías cuando no hay ninguna.
        /// </summary>
        public class NetworkData
        {
            public string IP { get; private set; } = string.Empty;
            public string CleanMAC { get; private set; } = string.Empty;

            internal NetworkData()
            {
                // Takes the first match in the order the system lists interfaces, so with several
                // active adapters only one is reported.
                NetworkInterface ni = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                if (ni != null)
                {
                    // Only IPv4 addresses count; an interface with IPv6 alone leaves IP empty
                    // while CleanMAC is still filled.
                    IP = ni.GetIPProperties().UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Select(a => a.Address.ToString()).FirstOrDefault() ?? string.Empty;
                    // PhysicalAddress.ToString gives the hex digits with no separators, twelve
                    // characters for an Ethernet address.
                    CleanMAC = ni.GetPhysicalAddress().ToString();
                }
            }
        }
    }
}
