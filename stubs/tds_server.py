#!/usr/bin/env python3
"""Stand-in for SQL Server, for the example and the tests: a small TDS server on loopback.

It takes a login without checking it and hands each SQL batch to an in-memory SQLite
database loaded from a .sql file, answering with the real rows as NVARCHAR columns.
Usage: tds_server.py DATA.sql PORT
"""
import socketserver, sqlite3, struct, sys, threading

db = sqlite3.connect(':memory:', check_same_thread=False)
db.executescript(open(sys.argv[1], encoding='utf-8').read())
lock = threading.Lock()


def text(s):
    return s.encode('utf-16-le')


def done(count=0, status=0x10):
    return struct.pack('<BHHQ', 0xFD, status, 0xC1, count)


def prelogin():
    # VERSION, ENCRYPTION (0x02: not supported, so the login goes in clear), INSTOPT, MARS
    options = [(0, bytes([16, 0, 0, 0, 0, 0])), (1, b'\x02'), (2, b'\x00'), (4, b'\x00')]
    offset, head, data = 5 * len(options) + 1, b'', b''
    for token, value in options:
        head += struct.pack('>BHH', token, offset + len(data), len(value))
        data += value
    return head + b'\xff' + data


def loginack():
    name = b'SQLite stand-in'
    body = struct.pack('<B', 1) + bytes([0x74, 0, 0, 4]) + bytes([len(name)]) + text(name.decode()) + bytes([16, 0, 0, 0])
    return struct.pack('<BH', 0xAD, len(body)) + body + done(0, 0)


def error(message):
    body = struct.pack('<iBB', 50000, 1, 16) + struct.pack('<H', len(message)) + text(message) + b'\x00\x00' + struct.pack('<i', 1)
    return struct.pack('<BH', 0xAA, len(body)) + body + done(0, 0x02)


def results(query):
    with lock:
        try:
            cursor = db.execute(query)
            rows = cursor.fetchall()
        except sqlite3.Error as e:
            return error(str(e))
    if cursor.description is None:
        return done(max(cursor.rowcount, 0))
    out = struct.pack('<BH', 0x81, len(cursor.description))
    for column in cursor.description:
        # user type, flags (nullable), NVARCHAR(4000) with a 5-byte collation, then the name
        out += struct.pack('<IHBH', 0, 1, 0xE7, 8000) + bytes([9, 4, 208, 0, 52]) + bytes([len(column[0])]) + text(column[0])
    for row in rows:
        out += b'\xd1'
        for value in row:
            out += b'\xff\xff' if value is None else struct.pack('<H', len(text(str(value)))) + text(str(value))
    return out + done(len(rows))


class Connection(socketserver.BaseRequestHandler):
    def receive(self):
        message, last = b'', False
        while not last:
            header = self.read(8)
            if not header:
                return None, None
            kind, status, length = struct.unpack('>BBH', header[:4])
            message += self.read(length - 8)
            last = status & 1
        return kind, message

    def read(self, n):
        data = b''
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return b''
            data += chunk
        return data

    def send(self, payload):
        size = 4096 - 8
        for i in range(0, max(len(payload), 1), size):
            part = payload[i:i + size]
            last = 1 if i + size >= len(payload) else 0
            self.request.sendall(struct.pack('>BBHHBB', 0x04, last, len(part) + 8, 0, 1, 0) + part)

    def handle(self):
        while True:
            kind, message = self.receive()
            if kind is None:
                return
            if kind == 0x12:
                self.send(prelogin())
            elif kind == 0x10:
                self.send(loginack())
            elif kind == 0x01:
                headers = struct.unpack('<I', message[:4])[0]
                self.send(results(message[headers:].decode('utf-16-le')))


socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer.daemon_threads = True
socketserver.ThreadingTCPServer(('127.0.0.1', int(sys.argv[2])), Connection).serve_forever()
