"""Stand-in for SQL Server, which can't be had here: speaks enough of TDS 7.4 on
127.0.0.1:1433 for SqlClient and runs each query on an in-memory SQLite database
loaded from the SQL script named as its argument. Every login is accepted."""
import socketserver, sqlite3, struct, sys, threading

db = sqlite3.connect(':memory:', isolation_level=None, check_same_thread=False)
db.executescript(open(sys.argv[1]).read())
lock = threading.Lock()


def text(s, size='B'):
    return struct.pack('<' + size, len(s)) + s.encode('utf-16le')


def done(status, count):
    return struct.pack('<BHHQ', 0xFD, status, 0xC1, count)


def result(cur):
    rows = cur.fetchall()
    kinds = []
    out = struct.pack('<BH', 0x81, len(cur.description))
    for i, col in enumerate(cur.description):
        values = [row[i] for row in rows if row[i] is not None]
        if all(type(v) is int for v in values):
            kinds.append('<q')
            info = b'\x26\x08'
        elif all(type(v) in (int, float) for v in values):
            kinds.append('<d')
            info = b'\x6d\x08'
        else:
            kinds.append(None)
            info = b'\xe7\x40\x1f\x09\x04\xd0\x00\x34'
        out += struct.pack('<IH', 0, 1) + info + text(col[0])
    for row in rows:
        out += b'\xd1'
        for kind, v in zip(kinds, row):
            if kind and v is None:
                out += b'\x00'
            elif kind:
                out += b'\x08' + struct.pack(kind, v)
            elif v is None:
                out += b'\xff\xff'
            else:
                v = str(v).encode('utf-16le')
                out += struct.pack('<H', len(v)) + v
    return out + done(0x10, len(rows))


def batch(data):
    query = data[struct.unpack('<I', data[:4])[0]:].decode('utf-16le')
    try:
        with lock:
            cur = db.execute(query)
            if cur.description:
                return result(cur)
            return done(0x10, max(cur.rowcount, 0))
    except sqlite3.Error as e:
        body = struct.pack('<IBB', 50000, 1, 16) + text(str(e), 'H') + text('sqlite') + text('') + struct.pack('<I', 1)
        return struct.pack('<BH', 0xAA, len(body)) + body + done(2, 0)


def answer(kind, data):
    if kind == 0x12:
        return struct.pack('>BHHBHHB', 0, 11, 6, 1, 17, 1, 0xFF) + bytes([11, 0, 0, 0, 0, 0, 2])
    if kind == 0x10:
        ack = b'\x01\x74\x00\x00\x04' + text('sqlite') + bytes([11, 0, 0, 0])
        return struct.pack('<BH', 0xAD, len(ack)) + ack + done(0, 0)
    return batch(data)


class Connection(socketserver.StreamRequestHandler):
    def handle(self):
        data = b''
        while True:
            head = self.rfile.read(8)
            if len(head) < 8:
                return
            kind, status, length = struct.unpack('>BBH', head[:4])
            data += self.rfile.read(length - 8)
            if status & 1:
                out, data = answer(kind, data), b''
                for at in range(0, len(out), 4088):
                    part = out[at:at + 4088]
                    last = at + 4088 >= len(out)
                    self.wfile.write(struct.pack('>BBHHBB', 4, last, len(part) + 8, 0, 1, 0) + part)


socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer.daemon_threads = True
socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Connection).serve_forever()
