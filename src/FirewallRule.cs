/*
 * Parses a firewall rule string of pipe-separated Key=Value pairs into private properties by
 * reflection, then exposes Spanish-labelled views of them. The constructor is the only place these
 * raw properties are set. The public getters translate or pass through the raw strings, and
 * ToString prints them in a fixed order as a Spanish text block.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CheckFWHash
{
    public class FirewallRule
    {
        /// <summary>
        /// Captures a word key and a value running up to the next pipe, e.g. "Action=Allow|Dir=In|"
        /// yields (Action, Allow) and (Dir, In).
        /// </summary>
        private readonly Regex regularExpression = new Regex(@"(\w+)=([^\|]+)");
        public FirewallRule(string rule)
        {
            foreach (Match match in regularExpression.Matches(rule))
            {
                try
                {
                    // The key must match a property name exactly, including case. An unknown key
                    // gives a null propertyInfo, and the outer catch then skips that pair.
                    var propertyInfo = GetType().GetProperty(match.Groups[1].ToString(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    string oldValue = string.Empty;
                    try
                    {
                        // An unset property returns null here, so ToString throws and the empty
                        // catch leaves oldValue empty.
                        oldValue = propertyInfo.GetValue(this).ToString();
                    }
                    catch { }
                    if (string.IsNullOrEmpty(oldValue))
                    {
                        propertyInfo.SetValue(this, match.Groups[2].ToString());
                    }
                    else
                    {
                        propertyInfo.SetValue(this, string.Join(",", oldValue, match.Groups[2].ToString()));
                    }
                }
                catch { }
            }
        }

        private string Dir { get; set; }
        private string App { get; set; }
        private string LPort2_10 { get; set; }
        private string RA4 { get; set; }
        private string Active { get; set; }
        private string Protocol { get; set; }
        private string Action { get; set; }
        private string Profile { get; set; }

        public string Name { get; internal set; }

        public string Direction
        {
            get
            {
                // Any value other than exactly "In", including null, reads as outbound.
                if (Dir == "In")
                    return "Entrada";
                else
                    return "Salida";
            }
        }
        public string Accion
        {
            get
            {
                // Anything other than exactly "Allow", including null, reads as deny.
                if (Action == "Allow")
                    return "Permitir";
                else
                    return "Denegar";
            }
        }
        public string Application
        {
            get
            {
                return this.App;
            }
        }
        public string LocalPorts
        {
            get
            {
                return this.LPort2_10;
            }
        }
        public string RemoteAddresses
        {
            get
            {
                return this.RA4;
            }
        }
        public string Status
        {
            get
            {
                // Only the exact uppercase "TRUE" counts as enabled.
                if (Active == "TRUE")
                    return "Habilitada";
                else
                    return "Deshabilitada";
            }
        }
        public string Perfil
        {
            get
            {
                // A rule with no Profile key is shown as applying to all profiles.
                if (Profile == null)
                    return "Todos";
                else
                    return Profile;
            }
        }

        public string Protocolo
        {
            get
            {
                try
                {
                    // A number outside the enum, e.g. 99, prints as "99". A null or non-numeric
                    // Protocol makes int.Parse throw, giving null, so ToString omits the line.
                    return ((Protocols)int.Parse(Protocol)).ToString();
                }
                catch (Exception) { return null; }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Nombre: " + Name);
            sb.AppendLine("Dominio: " + Perfil);
            sb.AppendLine("Estado: " + Status);
            sb.AppendLine("Sentido: " + Direction);
            sb.AppendLine("Acción: " + Accion);
            // The optional fields get a line only when their key was present.
            if (Application != null)
                sb.AppendLine("Aplicación: " + Application);
            if (Protocolo != null)
                sb.AppendLine("Protocolo: " + Protocolo);
            if (LocalPorts != null)
                sb.AppendLine("Puertos locales: " + LocalPorts);
            if (RemoteAddresses != null)
                sb.AppendLine("IPs Remotas: " + RemoteAddresses);
            // The trailing blank line separates rules when several summaries are joined.
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Enumerador con los protocolos mas comunes
        /// </summary>
        enum Protocols
        {
            HOPOPT = 0,
            ICMPv4 = 1,
            IGMP = 2,
            TCP = 6,
            UDP = 17,
            IPv6 = 41,
            RutaIPv6 = 43,
            IPv6Frag = 44,
            GRE = 47,
            ICMPv6 = 58,
            IPv6NoNxt = 59,
            IPv6Opts = 60,
            VRRP = 112,
            PGM = 113,
            L2TP = 115
        }
    }
}
