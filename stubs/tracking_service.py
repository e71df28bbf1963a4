#!/usr/bin/env python3
"""Stand-in for the ValdaBex web service (not to be had here). The add-in reaches it through http_proxy.
Usage: tracking_service.py PORT user:password[:inactive]...   (PORT 0 takes a free port; the first line printed names it)
A POST with test=1 answers 1 (valid), 2 (unknown user or wrong sha1) or 3 (inactive account); sha1 is the hex SHA-1
of "salty" + password. Any other POST from a valid account answers an HTML snippet with a new tracking image for
that mail, and logs it."""
import hashlib
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

accounts = {}
for arg in sys.argv[2:]:
    user, password, *state = arg.split(":")
    accounts[user] = (hashlib.sha1(("salty" + password).encode()).hexdigest(), state == ["inactive"])


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        data = self.rfile.read(int(self.headers["Content-Length"])).decode()
        form = {k: v[0] for k, v in parse_qs(data, keep_blank_values=True).items()}
        account = accounts.get(form.get("login"))
        check = "2" if account is None or account[0] != form.get("sha1") else "3" if account[1] else "1"
        answer = ""
        if "test" in form:
            answer = check
        elif check == "1":
            answer = '<img src="http://www.readtracker.example/t/%s.gif" width="1" height="1">' % uuid.uuid4().hex
            print("tracked", answer, "login=%s to=%s subj=%s" % (form["login"], form.get("to"), form.get("subj")), flush=True)
        body = answer.encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
print("listening on 127.0.0.1:%d" % server.server_port, flush=True)
server.serve_forever()
