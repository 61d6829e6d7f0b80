#!/usr/bin/env python3
"""Stand-in for the app's HTTP server (index.php/hcp/...): launch reports, the station list, the
three timetable searches and the feedback box, computed from the timetable in timetable.json.
State lives in memory while it runs. Python 3 standard library only.

    python3 stubs/server/hcp.py [--port 8080] [--notice TEXT]
"""
import argparse
import base64
import itertools
import json
import os
import sys
import threading
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

DATA = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "timetable.json"), encoding="utf-8"))
SEATS = ("hardseat", "sleepermiddleseat", "softseat", "sleeperbuttonseat")
ORIGIN, TERMINUS = "始发", "终到"

# The first row of each list reply holds the column titles that the app shows as labels.
HCP_HEADER = {"trainnumber": "车次", "type": "类型", "sande": "始发-终点", "setime": "发时-到时",
              "rumtime": "历时", "pric": "硬座票价"}
CHECI_HEADER = {"station": "站名", "date": "日期", "stoptime": "停车时间", "opentime": "开车时间",
                "mileage": "里程(公里)", "hardseat": "硬座", "sleepermiddleseat": "硬卧中",
                "softseat": "软座", "sleeperbuttonseat": "软卧下"}
STATION_HEADER = {"train": "车次", "type": "类型", "startstation": "始发站", "opentime": "始发时间",
                  "station": "本站", "arrivaltime": "到站时间", "offsitetime": "离站时间",
                  "endstation": "终点站", "endtime": "终点时间"}


class State:
    """What the server has been told since it started."""

    def __init__(self, notice):
        self.notice = notice
        self.lock = threading.Lock()
        self.reports = []
        self.devices = {}          # device id -> (usercode, clientid)
        self.usercodes = itertools.count(10001)
        self.suggestions = []
        self.suggestion_ids = itertools.count(1)


def stops(train):
    """The stops with each time as minutes from the first departure, counting days past midnight."""
    result, day, last = [], 0, None
    for station, arrives, departs, km in train["stops"]:
        times = []
        for clock in (arrives, departs):
            if not clock:
                times.append(None)
                continue
            minutes = int(clock[:2]) * 60 + int(clock[3:])
            if last is not None and minutes < last:
                day += 1
            last = minutes
            times.append(day * 1440 + minutes)
        result.append({"station": station, "arrives": arrives or ORIGIN, "departs": departs or TERMINUS,
                       "arrival": times[0], "departure": times[1], "km": km, "day": day + 1})
    return result


def fare(km, seat):
    return "%.1f元" % (km * DATA["rates"][seat])


def huochepiao(query):
    rows = [HCP_HEADER]
    for train in DATA["trains"]:
        route = stops(train)
        names = [s["station"] for s in route]
        if query.get("start") not in names or query.get("end") not in names:
            continue
        start, end = route[names.index(query["start"])], route[names.index(query["end"])]
        if start["departure"] is None or end["arrival"] is None or start["km"] >= end["km"]:
            continue
        minutes = end["arrival"] - start["departure"]
        rows.append({"trainnumber": train["train"], "type": train["type"],
                     "sande": names[0] + "-" + names[-1], "setime": start["departs"] + "-" + end["arrives"],
                     "rumtime": "%d小时%02d分" % divmod(minutes, 60), "pric": fare(end["km"] - start["km"], "hardseat")})
    return rows


def searchcheci(query):
    number = (query.get("checi") or "").strip().upper()
    for train in DATA["trains"]:
        if train["train"] == number:
            rows = [CHECI_HEADER]
            for stop in stops(train):
                row = {"station": stop["station"], "date": "第%d天" % stop["day"], "stoptime": stop["arrives"],
                       "opentime": stop["departs"], "mileage": str(stop["km"])}
                row.update({seat: fare(stop["km"], seat) if stop["km"] else "--" for seat in SEATS})
                rows.append(row)
            return rows
    return []


def searchstation(query):
    rows = [STATION_HEADER]
    for train in DATA["trains"]:
        route = stops(train)
        for stop in route:
            if stop["station"] == query.get("station"):
                rows.append({"train": train["train"], "type": train["type"],
                             "startstation": route[0]["station"], "opentime": route[0]["departs"],
                             "station": stop["station"], "arrivaltime": stop["arrives"], "offsitetime": stop["departs"],
                             "endstation": route[-1]["station"], "endtime": route[-1]["arrives"]})
    return rows


def reply(business=None, clientid=None, cmd="", alert=None):
    """ResponseBean's fields; bussinessData and cmd are JSON held in strings."""
    return {"resultFlag": "1", "resultExceptionfInfo": None, "key": None, "dateType": None, "sessionid": None,
            "clientid": clientid, "backurl": None,
            "bussinessData": None if business is None else json.dumps(business, ensure_ascii=False),
            "medium": None, "sespublic": None, "cmd": cmd, "map": None, "alertContent": alert,
            "closeLoginout": None, "pictureUrl": None}


def listed(rows):
    """A list reply: with nothing but its header row, nothing was found."""
    return reply({"response": rows if len(rows) > 1 else []})


def answer(state, name, request):
    data = request.get("bussinessData")
    query = json.loads(base64.b64decode(data).decode("utf-8")) if data else {}
    usercode = request.get("usercode")
    if name == "openhcp":
        device = query.get("deviceid")
        with state.lock:
            if device not in state.devices:
                state.devices[device] = (next(state.usercodes), uuid.uuid4().hex)
            code, clientid = state.devices[device]
            state.reports.append({"device": query, "extd": request.get("extd"), "usercode": code})
        # One write, so that no other request's log line comes in between.
        sys.stderr.write("openhcp: %s usercode %d %s\n" % (query.get("DeviceName"), code, request.get("extd")))
        return reply(clientid=clientid, cmd=json.dumps({"method": "setusercode", "parm": code}), alert=state.notice)
    if name == "getstation":
        return reply({"response": DATA["provinces"]})
    if name == "huochepiao":
        return listed(huochepiao(query))
    if name == "searchcheci":
        return listed(searchcheci(query))
    if name == "searchstation":
        return listed(searchstation(query))
    if name == "suggest":
        with state.lock:
            return reply({"response": [s for s in state.suggestions if s["usercode"] == usercode]})
    if name == "returnme":
        with state.lock:
            number = str(next(state.suggestion_ids))
            state.suggestions.append({"id": number, "usercode": usercode, "context": query.get("context", ""), "flag": "0",
                                      "suggestback": {"id": number, "sugid": number, "backcontext": "", "flag": "0"}})
        return reply()
    return None


def handler(state):
    class Handler(BaseHTTPRequestHandler):
        def do_POST(self):
            name = self.path.split("?")[0].rstrip("/")
            prefix = "/index.php/hcp/"
            body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
            # The app sends a form, content=<RequestBean JSON, URL-encoded>&.
            content = parse_qs(body).get("content")
            try:
                request = json.loads(content[0]) if content else {}
                result = answer(state, name[len(prefix):], request) if name.startswith(prefix) else None
            except (ValueError, KeyError):
                self.send_error(400)
                return
            if result is None:
                self.send_error(404)
                return
            data = (json.dumps(result, ensure_ascii=False) + "\n").encode("utf-8")
            self.send_response(200)
            self.send_header("Content-Type", "application/json; charset=utf-8")
            self.send_header("Content-Length", str(len(data)))
            self.end_headers()
            self.wfile.write(data)

    return Handler


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8080)
    parser.add_argument("--notice", help="shown by the app as an alert at launch")
    args = parser.parse_args()
    server = ThreadingHTTPServer(("localhost", args.port), handler(State(args.notice)))
    print("hcp server stand-in on http://localhost:%d/" % args.port, file=sys.stderr, flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
