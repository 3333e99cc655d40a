#!/usr/bin/env python3
# Stand-in for the target firewall's REST API (not the real device): it serves, on this machine, the
# calls that RESTAPIConnector and RESTAPIJob make, from a configuration file it is given.
#   python3 stubs/device/device.py --config FILE [--user admin] [--password PW] [--address 127.0.0.1]
#       [--https-port 443] [--http-port 80]
# HTTPS (self-signed certificate made at start with openssl): POST /logincheck, POST /logout/,
# GET /api/v2/monitor/system/firmware, GET /api/v2/cmdb/system/interface,
# GET /api/v2/monitor/system/config/backup, PUT /api/v2/cmdb/system/global,
# POST /api/v2/monitor/system/config/restore. HTTP: GET / (the connection test).
import argparse, json, os, re, secrets, ssl, subprocess, tempfile, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs


def firmware_version(text):
    """'#config-version=XXX-5.04-FW-build1064-...' gives v5.4.0; the build decides nothing more."""
    m = re.search(r'^#config-version=[^-\n]*-(\d+)\.(\d+)-', text, re.M)
    return 'v%d.%d.0' % (int(m.group(1)), int(m.group(2))) if m else ''


def interfaces(text):
    """Each 'edit' under 'config system interface' with its 'set type' (physical when not set)."""
    result, inside, current = [], False, None
    for line in text.splitlines():
        s = line.strip()
        if s == 'config system interface':
            inside = True
        elif inside and s.startswith('edit ') and current is None:
            current = {'name': s[5:].strip().strip('"'), 'type': 'physical'}
        elif inside and current is not None and s.startswith('set type '):
            current['type'] = s[9:].strip()
        elif inside and current is not None and s == 'next':
            result.append(current)
            current = None
        elif inside and current is None and s == 'end':
            inside = False
    return result


class Device(BaseHTTPRequestHandler):
    def answer(self, code, body, cookies=()):
        data = body.encode('utf-8')
        self.send_response(code)
        for c in cookies:
            self.send_header('Set-Cookie', c)
        self.send_header('Content-Type', 'application/json' if body[:1] in '{[' else 'text/plain')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def authorised(self):
        token = self.headers.get('X-CSRFTOKEN', '')
        return token != '' and token in self.server.state['tokens']

    def read_body(self):
        return self.rfile.read(int(self.headers.get('Content-Length') or 0)).decode('utf-8', 'replace')

    def do_GET(self):
        url = urlparse(self.path)
        state = self.server.state
        if not self.server.secure:
            return self.answer(200, 'ok')
        if not self.authorised():
            return self.answer(401, '')
        path = url.path.rstrip('/')
        text = open(state['config'], encoding='utf-8', errors='replace').read()
        if path == '/api/v2/monitor/system/firmware':
            return self.answer(200, json.dumps({'version': state['version'] or firmware_version(text)}))
        if path == '/api/v2/cmdb/system/interface':
            return self.answer(200, json.dumps({'results': interfaces(text)}))
        if path == '/api/v2/monitor/system/config/backup':
            return self.answer(200, text)
        return self.answer(404, '')

    def do_POST(self):
        url = urlparse(self.path)
        state = self.server.state
        if url.path == '/logincheck':
            q = parse_qs(url.query)
            ok = q.get('username', [''])[0] == state['user'] and q.get('secretkey', [''])[0] == state['password']
            token = secrets.token_hex(16) if ok else ''
            if ok:
                state['tokens'].add(token)
            return self.answer(200, '1' if ok else '0', ['ccsrftoken="%s"; path=/' % token])
        if url.path.rstrip('/') == '/logout':
            # A logout ends well even for a session already closed (RESTAPIJob.ValidateInput logs out twice).
            state['tokens'].discard(self.headers.get('X-CSRFTOKEN', ''))
            return self.answer(200, '')
        if not self.authorised():
            return self.answer(401, '')
        if url.path.rstrip('/') == '/api/v2/monitor/system/config/restore':
            self.read_body()
            return self.answer(200, json.dumps({'status': 'success'}))
        return self.answer(404, '')

    def do_PUT(self):
        if not self.authorised():
            return self.answer(401, '')
        self.read_body()
        return self.answer(200, json.dumps({'status': 'success'}))

    def log_message(self, *args):
        pass


def main():
    p = argparse.ArgumentParser(description=__doc__)
    p.add_argument('--config', required=True)
    p.add_argument('--user', default='admin')
    p.add_argument('--password', default='')
    p.add_argument('--version', default='', help='firmware version to report; default: from the config header')
    p.add_argument('--address', default='127.0.0.1')
    p.add_argument('--https-port', type=int, default=443)
    p.add_argument('--http-port', type=int, default=80)
    a = p.parse_args()
    state = {'config': a.config, 'user': a.user, 'password': a.password, 'version': a.version, 'tokens': set()}
    folder = tempfile.mkdtemp()
    cert, key = os.path.join(folder, 'cert.pem'), os.path.join(folder, 'key.pem')
    subprocess.run(['openssl', 'req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '2', '-subj', '/CN=' + a.address,
                    '-keyout', key, '-out', cert], check=True, capture_output=True)
    servers = []
    for port, secure in ((a.https_port, True), (a.http_port, False)):
        server = ThreadingHTTPServer((a.address, port), Device)
        server.state, server.secure = state, secure
        if secure:
            ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
            ctx.load_cert_chain(cert, key)
            server.socket = ctx.wrap_socket(server.socket, server_side=True)
        servers.append(server)
    print('device stand-in on %s (https %d, http %d)' % (a.address, a.https_port, a.http_port), flush=True)
    threading.Thread(target=servers[1].serve_forever, daemon=True).start()
    servers[0].serve_forever()


if __name__ == '__main__':
    main()
