#!/usr/bin/env python3
"""Stand-in for the update server (UpdateUrl): answers the launcher's update check and serves the new file.

Usage: update_server.py PORT NEWEST_MINOR_VERSION FILE. Listens on 127.0.0.1 and prints each request.
"""
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

port, newest, path = int(sys.argv[1]), sys.argv[2], sys.argv[3]
name = os.path.basename(path)


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        print(self.command, self.path, flush=True)
        parts = self.path.split('/')
        if len(parts) == 4 and parts[1] == 'ucheck':
            # An empty body means no newer version.
            body = b'[{"file":"%s","minor_ver":"%s"}]' % (name.encode(), newest.encode()) if int(parts[2]) < int(newest) else b''
        elif parts[1:] == [name] and os.path.isfile(path):
            with open(path, 'rb') as f:
                body = f.read()
        else:
            return self.send_error(404)
        self.send_response(200)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        if self.command == 'GET':
            self.wfile.write(body)

    do_HEAD = do_GET

    def log_message(self, *args):
        pass


server = HTTPServer(('127.0.0.1', port), Handler)
print('update server on 127.0.0.1:%d, newest minor version %s, file %s' % (port, newest, name), flush=True)
server.serve_forever()
