#!/usr/bin/env python3
"""Stand-in for the outside servers the shop talks to, which can't be had here.

  smtp: an SMTP sink in place of the shop's mail server. It accepts every message and writes it,
        as received, to a .eml file in the mail folder.
  http: the plain-http outside services (SOAP services, payment gateways' verification calls).
        run.sh starts mono with http_proxy pointing here, so the shop's own code reaches this
        server without changes; each outside host gets a handler in HOSTS. Hosts without a
        handler answer 502.
        Alipay's verification calls answer "false" (not paid) for every notify id but those
        marked paid by a POST to this server's own address: /mark?notify_id=ID (tests do it).
 https: mono sends an https call through the proxy as a CONNECT; the stand-in speaks TLS with the
        certificate run.sh makes (and has mono trust) and answers from the same HOSTS.

Usage: outside.py SMTP_PORT HTTP_PORT MAIL_FOLDER CERT KEY   (both bound to 127.0.0.1)
"""
import os, socketserver, ssl, sys, threading, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape

MAIL = sys.argv[3] if len(sys.argv) > 3 else "mail"


class Smtp(socketserver.StreamRequestHandler):
    def reply(self, line):
        self.wfile.write((line + "\r\n").encode())

    def handle(self):
        self.reply("220 localhost SMTP sink")
        data = None
        while True:
            line = self.rfile.readline()
            if not line:
                return
            if data is not None:
                if line in (b".\r\n", b".\n"):
                    name = os.path.join(MAIL, "%.6f.eml" % time.time())
                    with open(name, "wb") as f:
                        f.write(b"".join(data))
                    data = None
                    self.reply("250 OK")
                else:
                    data.append(line[1:] if line.startswith(b"..") else line)
                continue
            verb = line[:4].decode("ascii", "replace").upper()
            if verb == "EHLO":
                self.reply("250-localhost")
                self.reply("250 AUTH PLAIN LOGIN")
            elif verb == "AUTH":
                self.reply("235 OK")
            elif verb == "DATA":
                data = []
                self.reply("354 End data with <CR><LF>.<CR><LF>")
            elif verb == "QUIT":
                self.reply("221 Bye")
                return
            else:
                self.reply("250 OK")


ENVELOPE = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
            '<soap:Body>%s</soap:Body></soap:Envelope>')


def soap(method, result):
    """A SOAP 1.1 answer of the tempuri.org services the shop's proxies (src/Components) call."""
    return 200, "text/xml", ENVELOPE % ('<{0}Response xmlns="http://tempuri.org/"><{0}Result>{1}</{0}Result></{0}Response>'
                                        .format(method, escape(result)))


def shopnews(handler, url, body):
    """The vendor's news service (xpshopwebsite.asmx): GetNews answers the news shown on the admin desk."""
    return soap("GetNews", "<ul><li>MeltaRo vendor news (stand-in): no news.</li></ul>")


# outside host -> function(handler, path, body) returning (status, content type, body)
HOSTS = {
    "www.shopnews.example": shopnews,
}

# Alipay (billing): notify ids that a POST to /mark has marked paid
PAID = set()


def alipay_verify(handler, url, body):
    """gateway.do?service=notify_verify&notify_id= and trade/notify_query.do?msg_id=: "true" only for a marked id"""
    query = parse_qs(url.query)
    ids = query.get("notify_id", []) + query.get("msg_id", [])
    return 200, "text/plain", "true" if ids and ids[0] in PAID else "false"


# the shop asks www.alipay.com over https (through CONNECT) and notify.alipay.com over plain http
HOSTS["www.alipay.com"] = HOSTS["notify.alipay.com"] = alipay_verify


# the SMS service (src/Components/Message.cs), as an account with no message credit:
# no messages left, and a message order is refused (0); SOAP method -> result
MESSAGE_SERVICE = {"GetMessageCount": "0", "AddMessageOrders": "0"}


def message_service(handler, url, body):
    method = handler.headers.get("SOAPAction", "").strip('"').rsplit("/", 1)[-1]
    if method not in MESSAGE_SERVICE:
        return 500, "text/xml", ENVELOPE % ("<soap:Fault><faultcode>soap:Client</faultcode>"
                                            "<faultstring>no stand-in for %s</faultstring></soap:Fault>" % method)
    return soap(method, MESSAGE_SERVICE[method])


HOSTS["www.messageservice.example"] = message_service


class Http(BaseHTTPRequestHandler):
    def answer(self):
        url = urlsplit(self.path)
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length).decode("utf-8", "replace")
        host = (url.hostname or self.headers.get("Host", "")).split(":")[0]
        handler = HOSTS.get(host)
        if url.hostname is None and url.path == "/mark" and self.command == "POST":
            # asked of this server itself, not through the proxy: marks a notify id paid
            PAID.update(parse_qs(url.query).get("notify_id", []))
            status, ctype, text = 200, "text/plain", "marked"
        elif handler is None:
            status, ctype, text = 502, "text/plain", "no stand-in for " + host
        else:
            status, ctype, text = handler(self, url, body)
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    do_GET = do_POST = answer

    def do_CONNECT(self):
        """An https call: TLS on the tunnel, then its requests are answered as plain-http ones."""
        self.send_response(200, "Connection established")
        self.end_headers()
        self.connection = TLS.wrap_socket(self.connection, server_side=True)
        self.rfile = self.connection.makefile("rb")
        self.wfile = self.connection.makefile("wb")
        self.handle()

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    os.makedirs(MAIL, exist_ok=True)
    TLS = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    TLS.load_cert_chain(sys.argv[4], sys.argv[5])
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    smtp = socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1])), Smtp)
    threading.Thread(target=smtp.serve_forever, daemon=True).start()
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Http).serve_forever()
