using System.Net;
using System.IO;
using System.Web;
namespace CheckFWHash
{
    /// <summary>
    /// Posts an error report to the team chat webhook. Returns the response body, or an empty
    /// string when there is no connection or the request fails.
    /// </summary>
    public static class ChatWebhook
    {
        public static string SendMessage(string message)
        {
            string result = string.Empty;
            string url = System.Configuration.ConfigurationManager.AppSettings["UrlChat"];
            string avatar = "https://cdn0.iconfinder.com/data/icons/shift-free/32/Error-64.png";
            string channel = "veldadex-checkfdw";
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
           
            // "\\n" puts a literal backslash-n into the JSON text, which the JSON parser reads as
            // a newline. The user name and the message are escaped for a JSON string. The triple
            // backticks wrap the report in a code block.
            string mensaje = "```\\nERROR - Usuario: " + HttpUtility.JavaScriptStringEncode(PCData.Instance().UserName) + "\\n" + HttpUtility.JavaScriptStringEncode(message) + "```\\n";

            // An empty IP is taken to mean there is no connection, so nothing is sent and an empty
            // string is returned.
            if (GlobalVars.DatosPC.Network.IP != string.Empty) // si tiene conexion
            {
                try
                {
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        string strJSON = "{\"text\":\"" + mensaje + "\",\"alias\":\"VELDADEX - CHEQUEADOR\",\"channel\":\"" + channel + "\",\"avatar\":\"" + avatar + "\"}";

                        streamWriter.Write(strJSON);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }

                    using (StreamReader sr = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                    {
                        result = sr.ReadToEnd();
                    }
                }
                catch
                {
                    // Every failure gives the same empty result as having no connection.
                    result = string.Empty;
                }
            }

            return result;
        }
    }
}
