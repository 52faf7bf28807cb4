#!/usr/bin/env python3
"""Stand-in for the timestamp server: an RFC 3161 time-stamp authority on 127.0.0.1.

On start it makes, in WORKDIR, a root and a timestamping key and certificate with openssl; then it
answers each POSTed time-stamp query (application/timestamp-query) with `openssl ts -reply`.
The address to enter in the signing tool's TSA setting is http://127.0.0.1:PORT/.

usage: tsa_server.py PORT WORKDIR
"""
import os
import subprocess
import sys
import tempfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

CONFIG = """
[req]
distinguished_name = dn
prompt = no
[dn]
CN = VELTARA Test TSA
[tsa_ext]
basicConstraints = critical, CA:false
keyUsage = critical, digitalSignature
extendedKeyUsage = critical, timeStamping
[tsa]
default_tsa = tsa_config
[tsa_config]
dir = {dir}
serial = $dir/tsaserial
crypto_device = builtin
signer_cert = $dir/tsa.crt
certs = $dir/root.crt
signer_key = $dir/tsa.key
signer_digest = sha256
default_policy = 1.2.3.4.1
digests = sha1, sha256, sha384, sha512
accuracy = secs:1
ordering = yes
tsa_name = yes
ess_cert_id_chain = no
ess_cert_id_alg = sha256
"""


def openssl(*args):
    subprocess.run(('openssl',) + args, check=True, capture_output=True)


def make_keys(workdir):
    os.makedirs(workdir, exist_ok=True)
    config = os.path.join(workdir, 'tsa.cnf')
    with open(config, 'w') as f:
        f.write(CONFIG.format(dir=workdir))
    with open(os.path.join(workdir, 'tsaserial'), 'w') as f:
        f.write('01\n')
    j = lambda name: os.path.join(workdir, name)
    openssl('req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '3650', '-subj', '/CN=VELTARA Test TSA Root',
            '-keyout', j('root.key'), '-out', j('root.crt'))
    openssl('req', '-new', '-newkey', 'rsa:2048', '-nodes', '-config', config, '-keyout', j('tsa.key'), '-out', j('tsa.csr'))
    openssl('x509', '-req', '-in', j('tsa.csr'), '-CA', j('root.crt'), '-CAkey', j('root.key'), '-CAcreateserial',
            '-days', '3650', '-extfile', config, '-extensions', 'tsa_ext', '-out', j('tsa.crt'))
    return config


class Handler(BaseHTTPRequestHandler):
    config = None

    def log_message(self, fmt, *args):
        pass

    def do_POST(self):
        query = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        with tempfile.TemporaryDirectory() as tmp:
            qfile, rfile = os.path.join(tmp, 'q.tsq'), os.path.join(tmp, 'r.tsr')
            with open(qfile, 'wb') as f:
                f.write(query)
            try:
                openssl('ts', '-reply', '-config', self.config, '-queryfile', qfile, '-out', rfile)
                with open(rfile, 'rb') as f:
                    body, status = f.read(), 200
            except subprocess.CalledProcessError:
                body, status = b'bad request', 400
        self.send_response(status)
        self.send_header('Content-Type', 'application/timestamp-reply')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)
        print('POST', self.path, status, flush=True)


def main(argv):
    if len(argv) < 2:
        sys.exit(__doc__)
    Handler.config = make_keys(os.path.abspath(argv[1]))
    server = ThreadingHTTPServer(('127.0.0.1', int(argv[0])), Handler)
    print('tsa on http://127.0.0.1:%d/' % server.server_port, flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main(sys.argv[1:])
