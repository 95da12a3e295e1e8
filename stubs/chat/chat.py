"""Stand-in for the team chat webhook: an HTTP server on 127.0.0.1, port given as its argument, that
takes the webhook's POST, prints its text, alias and channel, and answers {"success":true}."""
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Webhook(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            message = json.loads(body)
        except ValueError:
            self.send_error(400, "El cuerpo no es JSON")
            return
        print("[%s] %s:\n%s" % (message.get("channel"), message.get("alias"), message.get("text")), flush=True)
        answer = b'{"success":true}'
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Webhook).serve_forever()
