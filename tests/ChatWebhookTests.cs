/*
 * Checks ChatWebhook.SendMessage against a local HttpListener on the UrlChat address from the app
 * settings. The request must be a POST whose JSON text field carries the user name and the
 * message, and the listener's answer must come back as the result.
 */
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Xunit;

namespace CheckFWHash.Tests
{
    public class ChatWebhookTests
    {
        [Fact]
        public async Task SendMessagePostsJsonAndReturnsTheAnswer()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(System.Configuration.ConfigurationManager.AppSettings["UrlChat"]);
            listener.Start();
            try
            {
                // Runs on another task because SendMessage waits for an answer that the test
                // writes only after reading the request.
                Task<string> send = Task.Run(() => ChatWebhook.SendMessage("ORA-12541: sin listener en \"C:\\oracle\"\nreintentar"));
                Task<HttpListenerContext> received = listener.GetContextAsync();
                // Fails after 20 seconds without a request instead of waiting forever.
                Assert.Same(received, await Task.WhenAny(received, Task.Delay(20000)));
                HttpListenerContext context = await received;
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var json = (System.Collections.Generic.Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(body);
                // Disposing the writer closes the output stream, which ends the response and lets
                // SendMessage return.
                using (var writer = new StreamWriter(context.Response.OutputStream))
                {
                    writer.Write("{\"success\":true}");
                }

                Assert.Equal("{\"success\":true}", await send);
                Assert.Equal("POST", context.Request.HttpMethod);
                // The quotes, the backslash and the newline in the message must survive JSON
                // escaping unchanged.
                Assert.Contains("ERROR - Usuario: " + PCData.Instance().UserName + "\nORA-12541: sin listener en \"C:\\oracle\"\nreintentar", (string)json["text"]);
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
