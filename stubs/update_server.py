#!/usr/bin/env python3
"""Stand-in for the update servers (and the CA's CRL address): an HTTP proxy on 127.0.0.1.

The programs reach it as their HTTP proxy (http_proxy=http://127.0.0.1:PORT, or the proxy values
of HKCU Software\\VELTARA\\Configuration). A GET for any host answers the file at the same path
under ROOT, else 404; the code's update addresses stay as they are. With --auth USER:PASS it asks
for those proxy credentials (407) first. Each request is printed as one line: METHOD URL STATUS.

usage: update_server.py PORT ROOT [--auth USER:PASS]
"""
import base64
import os
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    root = '.'
    auth = None

    def log_message(self, fmt, *args):
        pass

    def answer(self, status, body=b'', kind='text/plain'):
        self.send_response(status)
        if status == 407:
            self.send_header('Proxy-Authenticate', 'Basic realm="update"')
        self.send_header('Content-Type', kind)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        if self.command != 'HEAD':
            self.wfile.write(body)
        print(self.command, self.path, status, flush=True)

    def do_GET(self):
        if self.auth and self.headers.get('Proxy-Authorization') != 'Basic ' + self.auth:
            return self.answer(407)
        path = urllib.parse.unquote(urllib.parse.urlsplit(self.path).path)
        file = os.path.realpath(os.path.join(self.root, path.lstrip('/')))
        if not file.startswith(os.path.realpath(self.root) + os.sep) or not os.path.isfile(file):
            return self.answer(404, b'not found')
        with open(file, 'rb') as f:
            self.answer(200, f.read(), 'application/octet-stream')

    do_HEAD = do_GET

    def do_CONNECT(self):
        self.answer(405)


def main(argv):
    if len(argv) < 2:
        sys.exit(__doc__)
    Handler.root = argv[1]
    if '--auth' in argv:
        Handler.auth = base64.b64encode(argv[argv.index('--auth') + 1].encode()).decode()
    server = ThreadingHTTPServer(('127.0.0.1', int(argv[0])), Handler)
    print('update server on 127.0.0.1:%d serving %s' % (server.server_port, argv[1]), flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main(sys.argv[1:])
