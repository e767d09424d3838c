"""Stand-in for the EZVIZ open platform (the cloud HTTP API), for tests on 127.0.0.1.

Run:  python3 stubs/ezviz_platform.py <port> [account-file]
      (account file default: $EZVIZ_ACCOUNT_FILE, else ./ezviz-account.tsv)
Prints one startup line, then serves until killed.  Python 3 standard library only.

Account file (shared with stubs/opennetstream.c): read whole on every call, rewritten whole on a
change (temp file next to it + rename).  TAB-separated; '#' lines and blank lines kept as they are:
    app     <appKey> <appSecret>
    token   <accessToken>
    camera  <deviceSerial> <deviceId> <deviceName> <securityCode> <inAccount 0|1> <online 0|1>
            <isEncrypt 0|1> <isShared 0|1> <cameraId> <cameraName>
A device is all camera lines with its serial.  Tokens never expire.  Presets live in memory only.

Every call is a form POST (query-string fields are accepted too, the body wins).  Every reply is
HTTP 200 with compact JSON {"code":"<string>","msg":"...","data":...}; an unknown path gives 404,
a GET on a known path 405.
    /api/lapp/token/get           appKey, appSecret -> data {accessToken, expireTime, areaDomain}
    /api/lapp/device/info         accessToken, deviceSerial -> data {deviceSerial, deviceName,
                                  status (online 0|1), isEncrypt}
    /api/lapp/device/add          accessToken, deviceSerial, validateCode (= md5 hex of the
                                  securityCode, lowercase) -> sets inAccount 1
    /api/lapp/device/name/update  accessToken, deviceSerial, deviceName -> renames the device
    /api/lapp/device/preset/add   accessToken, deviceSerial, channelNo -> data {index} (1, 2, ...
                                  per serial+channel)
    /api/lapp/device/preset/move  accessToken, deviceSerial, channelNo, index
Codes:
    200    success
    10001  missing or bad parameter (empty field, deviceName empty or with TAB/newline,
           channelNo/index not a non-negative integer)
    10002  accessToken missing or not listed in the account file
    10017  appKey unknown
    10030  appSecret does not match the appKey
    20002  device serial unknown
    20010  validateCode wrong
    20017  device already in the account (add)
    20018  device known but not in the account (inAccount 0)
    49999  account file cannot be read or written
    60016  preset index not added for that serial+channel (move)
"""
import hashlib
import json
import os
import secrets
import sys
import threading
import time
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

F_SERIAL, F_DEVID, F_DEVNAME, F_SECCODE, F_INACC, F_ONLINE, F_ENCRYPT = range(1, 8)
CAMERA_FIELDS = 11

LOCK = threading.Lock()
PRESETS = {}  # (serial, channelNo) -> list of added indexes
ACCOUNT_FILE = "ezviz-account.tsv"
PORT = 0


class ApiError(Exception):
    def __init__(self, code, msg):
        super().__init__(msg)
        self.code, self.msg = code, msg


class Account:
    """The whole file as lines: [raw text, fields or None (comment/blank), dirty flag]."""

    def __init__(self, path):
        self.path = path
        try:
            with open(path, "r", encoding="utf-8", newline="") as f:
                text = f.read()
        except FileNotFoundError:
            text = ""
        except OSError:
            raise ApiError("49999", "Account file cannot be read")
        raws = text.split("\n")
        if raws[-1] == "":
            raws.pop()  # text ends with a newline, or is empty
        self.lines = []
        for raw in raws:
            body = raw.rstrip("\r")
            fields = None if raw.startswith("#") or not body.strip(" \t") else body.split("\t")
            self.lines.append([raw, fields, False])

    def save(self):
        tmp = "%s.tmp.%d.%d" % (self.path, os.getpid(), threading.get_ident())
        try:
            with open(tmp, "w", encoding="utf-8", newline="") as f:
                for raw, fields, dirty in self.lines:
                    f.write(("\t".join(fields) if dirty else raw) + "\n")
            os.replace(tmp, self.path)
        except OSError:
            if os.path.exists(tmp):
                os.unlink(tmp)
            raise ApiError("49999", "Account file cannot be written")

    def kind(self, name, minimum):
        return [ln for ln in self.lines if ln[1] and ln[1][0] == name and len(ln[1]) >= minimum]

    def cameras(self, serial):
        return [ln for ln in self.kind("camera", CAMERA_FIELDS) if ln[1][F_SERIAL] == serial]

    def set_field(self, lines, index, value):
        for ln in lines:
            ln[1][index], ln[2] = value, True


def reply(code, msg, data=None):
    return ({} if data is None else {"data": data}) | {"code": code, "msg": msg}


def need(params, *names):
    values = [params.get(n, "") for n in names]
    if any(v == "" for v in values):
        raise ApiError("10001", "Parameter error: %s required" % ", ".join(names))
    return values


def nonneg_int(text):
    if not (text.isascii() and text.isdigit()):
        raise ApiError("10001", "Parameter error: not a non-negative integer")
    return int(text)


def device_in_account(acct, serial):
    lines = acct.cameras(serial)
    if not lines:
        raise ApiError("20002", "Device does not exist")
    if not any(ln[1][F_INACC] == "1" for ln in lines):
        raise ApiError("20018", "The user does not own the device")
    return lines


def token_get(acct, p):
    app_key, app_secret = need(p, "appKey", "appSecret")
    apps = [ln[1] for ln in acct.kind("app", 3) if ln[1][1] == app_key]
    if not apps:
        raise ApiError("10017", "appKey does not exist")
    if not any(f[2] == app_secret for f in apps):
        raise ApiError("10030", "appKey and appSecret mismatch")
    token = "at." + secrets.token_hex(16)
    acct.lines.append(["token\t" + token, ["token", token], False])
    acct.save()
    expire = int(time.time() * 1000) + 7 * 24 * 3600 * 1000
    return reply("200", "Operation succeeded", {
        "accessToken": token, "expireTime": str(expire),
        "areaDomain": "http://127.0.0.1:%d" % PORT})


def device_info(acct, p):
    (serial,) = need(p, "deviceSerial")
    f = device_in_account(acct, serial)[0][1]
    return reply("200", "Operation succeeded", {
        "deviceSerial": serial, "deviceName": f[F_DEVNAME],
        "status": 1 if f[F_ONLINE] == "1" else 0, "isEncrypt": 1 if f[F_ENCRYPT] == "1" else 0})


def device_add(acct, p):
    serial, code = need(p, "deviceSerial", "validateCode")
    lines = acct.cameras(serial)
    if not lines:
        raise ApiError("20002", "Device does not exist")
    if code != hashlib.md5(lines[0][1][F_SECCODE].encode("utf-8")).hexdigest():
        raise ApiError("20010", "Device validate code is wrong")
    if any(ln[1][F_INACC] == "1" for ln in lines):
        raise ApiError("20017", "The device has been added by yourself")
    acct.set_field(lines, F_INACC, "1")
    acct.save()
    return reply("200", "Operation succeeded")


def name_update(acct, p):
    serial, name = need(p, "deviceSerial", "deviceName")
    if any(c in name for c in "\t\r\n"):
        raise ApiError("10001", "Parameter error: deviceName")
    acct.set_field(device_in_account(acct, serial), F_DEVNAME, name)
    acct.save()
    return reply("200", "Operation succeeded")


def preset_add(acct, p):
    serial, channel = need(p, "deviceSerial", "channelNo")
    key = (serial, nonneg_int(channel))
    device_in_account(acct, serial)
    added = PRESETS.setdefault(key, [])
    added.append(len(added) + 1)
    return reply("200", "Operation succeeded", {"index": added[-1]})


def preset_move(acct, p):
    serial, channel, index = need(p, "deviceSerial", "channelNo", "index")
    key = (serial, nonneg_int(channel))
    index = nonneg_int(index)
    device_in_account(acct, serial)
    if index not in PRESETS.get(key, []):
        raise ApiError("60016", "Preset does not exist")
    return reply("200", "Operation succeeded")


ROUTES = {
    "/api/lapp/token/get": token_get,
    "/api/lapp/device/info": device_info,
    "/api/lapp/device/add": device_add,
    "/api/lapp/device/name/update": name_update,
    "/api/lapp/device/preset/add": preset_add,
    "/api/lapp/device/preset/move": preset_move,
}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, fmt, *args):  # quiet
        pass

    def send_json(self, status, obj):
        body = json.dumps(obj, separators=(",", ":")).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json;charset=UTF-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = urllib.parse.urlsplit(self.path).path
        if path in ROUTES:
            self.send_json(405, reply("405", "Method not allowed, use POST"))
        else:
            self.send_json(404, reply("404", "Not found"))

    def do_POST(self):
        url = urllib.parse.urlsplit(self.path)
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length).decode("utf-8", "replace") if length > 0 else ""
        route = ROUTES.get(url.path)
        if route is None:
            self.send_json(404, reply("404", "Not found"))
            return
        params = dict(urllib.parse.parse_qsl(url.query, keep_blank_values=True))
        params.update(urllib.parse.parse_qsl(body, keep_blank_values=True))
        try:
            with LOCK:
                acct = Account(ACCOUNT_FILE)
                if route is not token_get:
                    token = params.get("accessToken", "")
                    if not token or not any(ln[1][1] == token for ln in acct.kind("token", 2)):
                        raise ApiError("10002", "accessToken expired or invalid")
                result = route(acct, params)
        except ApiError as e:
            result = reply(e.code, e.msg)
        self.send_json(200, result)


def main(argv):
    global ACCOUNT_FILE, PORT
    if len(argv) not in (2, 3) or not argv[1].isdigit():
        sys.stderr.write("usage: python3 ezviz_platform.py <port> [account-file]\n")
        return 2
    PORT = int(argv[1])
    ACCOUNT_FILE = argv[2] if len(argv) == 3 else (
        os.environ.get("EZVIZ_ACCOUNT_FILE") or "ezviz-account.tsv")
    server = ThreadingHTTPServer(("127.0.0.1", PORT), Handler)
    PORT = server.server_address[1]
    print("ezviz_platform: serving on http://127.0.0.1:%d, account file %s"
          % (PORT, ACCOUNT_FILE), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        return 0


if __name__ == "__main__":
    sys.exit(main(sys.argv))
