#!/usr/bin/env python3
"""Stand-in for the serial (USB) devices TagTool talks to. Each kind plays its device on the far end of a pty whose
other end is linked as $TAGTOOL_COM_DIR/COMn (what TagTool opens as \\\\.\\COMn through the Windows API stand-in), and
is listed in the PnP file $TAGTOOL_PNP_FILE (what the WMI stand-in stubs/Management answers from) while it runs.

    device.py active [--port COM5] [--box-type usb|management|chronotrack|trayscanner|trackbox|0xNN]
                     [--serial 12345] [--firmware 2.6.1234] [--hardware 2.3] [--input FILE|-] [--log FILE]
                     [--refuse-page N]

    device.py trayscanner [the options of active]    input also: "place ROW COL [ID ...]" (the tags on a place,
                     from 1: 5 rows, 4 columns), "clear", "button" (the box's button: a marker passing ffff, hits ff)
    device.py management [the options of active]     input also: "trackbox ADDR [KEY=VALUE ...]" adds or changes a
                     track box in radio range (keys: channel, dbm (empty: replies without it), battery, customer,
                     type, on, firmware and its settings name, pin, apn, apnuser, apnpass, trackpingurl, statusurl,
                     firmwareurl)
    device.py barcode [--port COM5] [--serial S] [--firmware F] [--input FILE|-] [--log FILE]
                     input: "code TEXT" (the code in front of it, \t and \n as escapes), "code" (none)

--input: each line added to FILE (followed as it grows), or read from stdin ("-"; its end unplugs the device):
  * a passing "ID[;wakeup;ts;hits;RL;batt;temp;intDet;loop;chan;intActive]" (the box's ASCII passing fields, hex;
    missing or empty fields are filled: a new wakeup count, the box clock now, hits 5, RL 6b, 3.0 V, 20 C, ...)
  * "set NAME=VALUE" for a value the box reports: power, channel, loop, mode (config), battery, voltage, state,
    temperature, supply, loopstatus (info).
--log: every line received and sent (and each firmware page) is appended to FILE.
SIGTERM, SIGINT or the end of --input - unplug the device (link and PnP line removed).
"""
import argparse, fcntl, os, re, select, signal, sys, threading, time, tty


class Device:
    """A device on a pty: plugged in (link + PnP line) while running, fed lines or raw byte blocks by its port."""
    USB_ID = None
    NAME = "USB Serial Port"

    def __init__(self, args):
        self.args = args
        self.lock = threading.RLock()
        self.running = True
        self.buf = b""
        self.need = 0        # >0: the next block of this many raw bytes goes to on_bytes instead of lines
        self.timers = []     # (time, function)
        self.logfile = open(args.log, "a", buffering=1) if args.log else None
        self.master, self.slave = os.openpty()   # the slave stays open here too, so reads never see EIO
        tty.setraw(self.slave)
        self.link = os.path.join(os.environ["TAGTOOL_COM_DIR"], args.port)
        if os.path.lexists(self.link):
            os.remove(self.link)
        os.symlink(os.ttyname(self.slave), self.link)
        self.pnp_line = "%s|%s (%s)" % (self.device_id(), self.NAME, args.port)
        self.edit_pnp(lambda lines: lines + [self.pnp_line])

    @classmethod
    def add_options(cls, parser):
        parser.add_argument("--port", default="COM5", help="COM name (default COM5)")
        parser.add_argument("--input", help="file of input lines, followed as it grows, or - for stdin")
        parser.add_argument("--log", help="file that gets every line received and sent")

    def device_id(self):
        return self.USB_ID

    def edit_pnp(self, change):
        with open(os.environ["TAGTOOL_PNP_FILE"], "a+") as f:
            fcntl.flock(f, fcntl.LOCK_EX)
            f.seek(0)
            lines = change([l for l in f.read().splitlines() if l and l != self.pnp_line])
            f.seek(0)
            f.truncate()
            f.write("".join(l + "\n" for l in lines))

    def log(self, text):
        if self.logfile:
            self.logfile.write("%s %s\n" % (time.strftime("%H:%M:%S"), text))

    def send(self, *lines):
        with self.lock:
            for line in lines:
                self.log(">> " + line)
                os.write(self.master, (line + "\n").encode("ascii"))

    def send_bytes(self, data):
        with self.lock:
            os.write(self.master, data)

    def after(self, seconds, function):
        self.timers.append((time.time() + seconds, function))

    def serve(self):
        while self.running:
            ready, _, _ = select.select([self.master], [], [], 0.05)
            with self.lock:
                if ready:
                    self.buf += os.read(self.master, 4096)
                while True:
                    if self.need:
                        if len(self.buf) < self.need:
                            break
                        block, self.buf = self.buf[:self.need], self.buf[self.need:]
                        self.need = 0
                        self.on_bytes(block)
                    else:
                        line = self.take()
                        if line is None:
                            break
                        self.log("<< " + line)
                        self.on_line(line)
                for due in [t for t in self.timers if t[0] <= time.time()]:
                    self.timers.remove(due)
                    due[1]()

    def take(self):
        """The next complete message received (a line), or None."""
        if b"\n" not in self.buf:
            return None
        line, self.buf = self.buf.split(b"\n", 1)
        return line.decode("ascii", "replace").rstrip("\r")

    def unplug(self):
        self.edit_pnp(lambda lines: lines)
        if os.path.islink(self.link) and os.readlink(self.link) == os.ttyname(self.slave):
            os.remove(self.link)
        self.log("unplugged")

    def on_line(self, line):
        pass

    def on_bytes(self, data):
        pass

    def on_input(self, line):
        pass


class ActiveBox(Device):
    """An active box (FTDI serial): the ASCII protocol, debug mode for writing transponder config, and the bootloader."""
    USB_ID = "FTDIBUS\\VID_0403+PID_6001+RR%sA\\0000"
    BOX_TYPES = {"usb": 0x28, "management": 0x1E, "chronotrack": 0x01, "trayscanner": 0x46, "trackbox": 0x0E}
    BOX_MODES = {0x28: 0x41, 0x1E: 0x31, 0x46: 0x71}
    PAGE_SIZE = 256
    BOOT_WAIT = 2.0
    CONFIG_NAMES = {"power": 0x08, "channel": 0x06, "loop": 0x07, "mode": 0x0D}
    INFO_NAMES = {"voltage": 0x05, "state": 0x07, "battery": 0x08, "temperature": 0x09, "supply": 0x0A, "loopstatus": 0x0B}

    def __init__(self, args):
        super().__init__(args)
        box_type = self.BOX_TYPES.get(args.box_type) or int(args.box_type, 0)
        fw = [int(x) for x in args.firmware.split(".")] + [0, 0]
        hw = [int(x) for x in args.hardware.split(".")] + [0]
        self.config = {0x08: 50, 0x04: 0, 0x0A: 1, 0x06: 0, 0x07: 0, 0x0D: self.BOX_MODES.get(box_type, 0x41)}
        self.info = {0x01: int(args.serial), 0x02: fw[0] * 10 + fw[1], 0x03: hw[0] * 10 + hw[1], 0x04: box_type,
                     0x05: 41, 0x07: 3, 0x08: 85, 0x09: 24, 0x0A: 50, 0x0B: 0, 0x0C: fw[2]}
        self.boot_time = time.time()
        self.epoch = (0, 0)          # (unix time set by EPOCHREFSET, box clock at that second)
        self.passings = []           # the stored passings; ids count from 1
        self.wakeups = 0
        self.mode = "ascii"          # ascii, debug, boot (bootloader waiting), load (receiving pages)
        self.unlocked = False
        self.writing_config = False
        self.refuse_page = args.refuse_page

    @classmethod
    def add_options(cls, parser):
        super().add_options(parser)
        parser.add_argument("--box-type", default="usb", help="|".join(cls.BOX_TYPES) + " or a type number (default usb)")
        parser.add_argument("--serial", default="12345", help="decoder id (default 12345)")
        parser.add_argument("--firmware", default="2.6.1234", help="major.minor.build (default 2.6.1234)")
        parser.add_argument("--hardware", default="2.3", help="major.minor (default 2.3)")
        parser.add_argument("--refuse-page", type=int, help="answer 0 (retry) the first time this page (from 1) comes")

    def device_id(self):
        return self.USB_ID % self.args.serial

    def clock(self):
        return int((time.time() - self.boot_time) * 256) & 0xFFFFFFFF

    def reply(self, cmd, rc=0, *data):
        self.send("%s;%02x" % (cmd, rc), *data, "")

    def on_line(self, line):
        if self.mode in ("boot", "load"):
            return self.on_bootloader_line(line)
        if self.mode == "debug":
            return self.on_debug_line(line)
        parts = line.split(";")
        cmd, params = parts[0].upper(), [p for p in parts[1:] if p]
        handler = getattr(self, "cmd_" + cmd.replace("DEBUG312", "DEBUG"), None)
        if handler is None:
            return self.send("COMMANDNOTEXISTING;ff", "")
        try:
            handler(cmd, *params)
        except (TypeError, ValueError):
            self.reply(cmd, 0x01)

    # ASCII commands
    def cmd_ASCII(self, cmd):
        self.reply(cmd)

    def cmd_INFOGET(self, cmd, param):
        p = int(param, 16)
        if p not in self.info:
            return self.reply(cmd, 0x10)
        self.reply(cmd, 0, "%02X;%s" % (p, self.info[p] if p == 0x0C else "%X" % self.info[p]))

    def cmd_CONFGET(self, cmd, param):
        p = int(param, 16)
        if p not in self.config:
            return self.reply(cmd, 0x10)
        self.reply(cmd, 0, "%02X;%02X" % (p, self.config[p]))

    def cmd_CONFSET(self, cmd, param, value):
        self.config[int(param, 16)] = int(value, 16)
        self.reply(cmd)

    def cmd_EPOCHREFGET(self, cmd):
        self.reply(cmd, 0, "%08X;%08X" % self.epoch)

    def cmd_EPOCHREFSET(self, cmd, timestamp):
        # The host pulses DTR at that second, which a pty does not carry: the box latches its clock at the second itself.
        second = int(timestamp, 16)
        time.sleep(max(0.0, second - time.time()))
        self.epoch = (second, self.clock())
        self.reply(cmd, 0, "%08X;%08X" % self.epoch)

    def cmd_PASSINGINFOGET(self, cmd):
        count = len(self.passings)
        first_ts = self.passing_ts(0) if count else 0
        last_ts = self.passing_ts(count - 1) if count else 0
        # Empty, the last id is the one the next passing gets (a tray scanner reads on from it).
        self.reply(cmd, 0, "%X;%X;%X;%X;%X" % (count, 1, first_ts, max(count, 1), last_ts))

    def cmd_PASSINGGET(self, cmd, first):
        start = int(first, 16)
        if start < 1:
            return self.reply(cmd, 0x12, "%s;%X" % (first, 1))
        lines = self.passings[start - 1:start - 1 + 32]
        self.send("%s;00" % cmd, "%s;%X" % (first, len(lines)), *lines, "")

    def cmd_RESET(self, cmd):
        self.send("RESET;00", "rractive")
        self.enter_bootloader()

    def cmd_SNIFF(self, cmd):
        self.send("ACTIVE_EXTENSION;%s;%d;%d;%d;" % ("B" if self.mode in ("boot", "load") else "A",
                                                    self.info[0x01], self.info[0x02], self.info[0x03]))

    def cmd_DEBUG(self, cmd):
        self.mode = "debug"
        self.reply(cmd)

    def passing_ts(self, index):
        return int(self.passings[index].split(";")[2], 16)

    # Debug mode: only what writing transponder config uses
    def on_debug_line(self, line):
        if line == "DEBUG312":
            self.unlocked = not self.unlocked
            self.send("DEBUG312 " + ("enabled" if self.unlocked else "disabled"))
        elif line == "WRITECONFIG=1" and self.unlocked:
            self.writing_config = True
            self.send("config decoderid=%d ActiveBox in WRITECONFIG power=%d%% channel=%d loopid=%d"
                      % (self.info[0x01], self.config[0x08], self.config[0x06], self.config[0x07]),
                      "WRITECONFIG waiting for transponders")
        elif line == "WRITECONFIG=0":
            self.writing_config = False
            self.send("WRITECONFIG=0 done")
        elif line == "ASCII":
            self.mode, self.unlocked = "ascii", False
            self.reply(line)
        else:
            self.send("COMMANDNOTEXISTING;ff")

    # Bootloader: RESET enters it; it waits BOOT_WAIT s for LOAD, anything else starts the application at once.
    def enter_bootloader(self):
        self.mode = "boot"
        self.timers = []
        self.after(self.BOOT_WAIT, self.autoboot)

    def autoboot(self):
        self.timers = []
        self.mode, self.unlocked, self.writing_config = "ascii", False, False
        self.send("AUTOBOOT")

    def on_bootloader_line(self, line):
        if line.startswith("LOAD="):
            self.timers = []
            size, self.load_sum = [int(x) for x in line[5:].split(",")]
            self.load_pages = [min(self.PAGE_SIZE, size - i * self.PAGE_SIZE) for i in range(size // self.PAGE_SIZE + 1)]
            self.loaded = []
            self.mode = "load"
            self.send_bytes(bytes([self.PAGE_SIZE >> 8, self.PAGE_SIZE & 0xFF]))
            self.need = self.load_pages[0] + 1
        elif line == "SNIFF":
            self.cmd_SNIFF(line)
        elif line == "RESET":
            self.cmd_RESET(line)
        elif line == "DEBUG312":
            self.send("DEBUG312 bootloader left")
            self.mode = "ascii"
        elif self.mode == "boot":
            self.autoboot()

    def on_bytes(self, data):
        page, total = len(self.loaded) + 1, len(self.load_pages)
        checksum = 0xAA
        for b in data[:-1]:
            checksum ^= b
        if checksum != data[-1] or page == self.refuse_page:
            self.refuse_page = None
            self.log("<< page %d/%d (%d bytes) refused" % (page, total, len(data) - 1))
            self.send_bytes(b"\x00")
            self.need = len(data)
            return
        self.log("<< page %d/%d (%d bytes) ok" % (page, total, len(data) - 1))
        self.loaded.append(data[:-1])
        self.send_bytes(b"\x01")
        if page < total:
            self.need = self.load_pages[page] + 1
        else:
            ok = sum(b"".join(self.loaded)) == self.load_sum
            self.log("firmware %s (%d bytes)" % ("written" if ok else "checksum wrong", sum(self.load_pages)))
            self.send_bytes(b"\x02" if ok else b"\x03")
            self.mode = "boot"

    # Input: passings and changed values
    def on_input(self, line):
        if line.startswith("set "):
            name, value = line[4:].split("=")
            if name in self.CONFIG_NAMES:
                self.config[self.CONFIG_NAMES[name]] = int(value, 0)
            else:
                self.info[self.INFO_NAMES[name]] = int(value, 0)
            return
        with self.lock:
            if self.writing_config:
                self.send("ACK %s config written" % line.split(";")[0])
            else:
                self.store(self.passing(line))

    def passing(self, line, ts=None):
        """The box's passing line for "ID[;fields]", empty fields filled (the timestamp with ts or the clock now)."""
        fields = (line.split(";") + [""] * 11)[:11]
        self.wakeups += 1
        defaults = [None, "%04x" % self.wakeups, "%08x" % (self.clock() if ts is None else ts), "5", "6b", "1e", "14",
                    "01", "%02x" % self.config[0x07], "%x" % self.config[0x06], "00"]
        return ";".join(f or d for f, d in zip(fields, defaults))

    def store(self, passing):
        self.passings.append(passing)
        self.log("passing %d: %s" % (len(self.passings), passing))


class TrayScanner(ActiveBox):
    """A tray scanner box: 5 row and 4 column antennas under a tray of 5 x 4 places. TRAYSCAN;00 scans with the CONFSET
    parameters (A0 power, A1 antenna time and A3 row/column switch time in clock ticks, A2 ramp-up in 10 ticks, A4
    repetitions): a marker passing (id 00000127, mode = antenna index (row << 4 | column) and pass) opens each antenna's
    window and the tags on its places pass in it; TRAYSCAN;FF aborts. Every scan line is also stored as a passing."""
    MARKER = "00000127"

    def __init__(self, args):
        super().__init__(args)
        self.config.update({0xA0: 20, 0xA1: 12, 0xA2: 20, 0xA3: 200, 0xA4: 0})
        self.places = {}             # (row, col) from 1: the transponder ids on that place

    @classmethod
    def add_options(cls, parser):
        super().add_options(parser)
        parser.set_defaults(box_type="trayscanner")

    def cmd_TRAYSCAN(self, cmd, param):
        self.timers = []
        self.send("%s;00" % cmd)
        if int(param, 16) == 0xFF:
            return self.send("")
        start = t = self.clock()
        lines = [(t, self.marker(0, 0, t))]
        t += self.config[0xA2] * 10
        for scan_pass in range(self.config[0xA4] + 1):
            for antennas, on in (([(r, 0) for r in range(1, 6)], lambda a, p: p[0] == a[0]),
                                 ([(0, c) for c in range(1, 5)], lambda a, p: p[1] == a[1])):
                for antenna in antennas:
                    ids = [i for place, tags in sorted(self.places.items()) if on(antenna, place) for i in tags]
                    lines.append((t, self.marker((antenna[0] << 4) | antenna[1], scan_pass, t)))
                    lines += [(t + 1 + n, self.passing(i, t + 1 + n)) for n, i in enumerate(ids)]
                    t += max(self.config[0xA1], len(ids) + 2)
                t += self.config[0xA3]
        lines.append((t, self.marker(0, 0, t)))
        for ts, line in lines:
            self.after((ts - start) / 256.0, lambda line=line: (self.store(line), self.send(line)))
        self.after((t - start) / 256.0 + 0.01, lambda: self.send(""))

    def marker(self, antenna, scan_pass, ts):
        return self.passing("%s;%02X%02X" % (self.MARKER, antenna, scan_pass), ts)

    def on_input(self, line):
        words = line.split()
        if words[0] == "place":
            self.places[(int(words[1]), int(words[2]))] = words[3:]
        elif words[0] == "clear":
            self.places = {}
        elif words[0] == "button":
            self.store(self.passing("%s;ffff;;ff" % self.MARKER))
        else:
            super().on_input(line)


class ManagementBox(ActiveBox):
    """A management box relaying "@ADDR:CH<CMD" (no ADDR: to all) by radio to the simulated track boxes on channel CH,
    whose replies come as "@ADDR:CH-NNdBm>REPLY"; an addressed command nobody answers gives REMOTE COMMAND SEND ERROR."""
    TRACKBOX = {"channel": "0", "dbm": "-50", "battery": "80", "customer": "0", "type": "TrackBox", "on": "1",
                "firmware": "12.345", "name": "", "pin": "", "apn": "", "apnuser": "", "apnpass": "",
                "trackpingurl": "", "statusurl": "", "firmwareurl": ""}

    def __init__(self, args):
        super().__init__(args)
        self.trackboxes = {}

    @classmethod
    def add_options(cls, parser):
        super().add_options(parser)
        parser.set_defaults(box_type="management")

    def on_line(self, line):
        route = re.match(r"^@(\d*):(\d*)<(.*)$", line)
        if not route:
            return super().on_line(line)
        channel = int(route.group(2)) if route.group(2) else self.config[0x06]
        if not route.group(1):
            self.config[0x06] = channel     # a broadcast switches the box to it (the program sets it back)
        boxes = [(a, b) for a, b in sorted(self.trackboxes.items()) if b["on"] == "1" and int(b["channel"]) == channel
                 and route.group(1) in ("", str(a))]
        for n, (address, box) in enumerate(boxes):
            self.after(0.05 * (n + 1), lambda a=address, b=box: self.relay(a, b, channel, route.group(3)))
        if not boxes and route.group(1):
            self.after(0.2, lambda: self.send("REMOTE COMMAND SEND ERROR"))

    def relay(self, address, box, channel, cmd):
        name, _, value = cmd.partition("=")
        if name.upper() == "INFO":
            reply = ("INFO=5 %s=%d %s 12V5 %s%% CHG=FAST CH=%s CID=%s RSSI=70 SIM=OK NET=OK"
                     % (box["type"], address, box["firmware"], box["battery"], box["channel"], box["customer"]))
        elif name.upper() == "MODEM":
            reply = "MODEM=M1 IMEI=3520990%08d IMSI=26201%010d ICC=8949%015d" % (address, address, address)
        elif name.upper() == "VERSION":
            reply = "VERSION=%s SVN=%s %s HW=10" % (box["firmware"].split(".")[0], box["firmware"].split(".")[1], box["type"])
        elif cmd.upper() == "SHUTDOWN":
            reply, box["on"] = "SHUTDOWN", "0"
        else:
            if value != "?":
                box[name.lower()] = value
            reply = "%s=%s" % (name, box.get(name.lower(), ""))
        self.send("@%d:%d%s>%s" % (address, channel, "-%ddBm" % abs(int(box["dbm"])) if box["dbm"] else "", reply))

    def on_input(self, line):
        words = line.split()
        if words[0] == "trackbox":
            box = self.trackboxes.setdefault(int(words[1]), dict(self.TRACKBOX))
            box.update(dict(w.split("=", 1) for w in words[2:]))
        else:
            super().on_input(line)


class BarcodeScanner(Device):
    """A barcode scanner on its USB serial port: menu commands (SYN M CR command, then ! or .) answered with the command,
    ACK and the terminator (REVINF with its product lines), a trigger (SYN T CR) with the code in front of it and CR,
    SYN U CR ends the trigger."""
    USB_ID = "USB\\VID_0C2E&PID_0B6A&MI_00\\7&%s&0&0000"
    NAME = "USB Serial Device"

    def __init__(self, args):
        super().__init__(args)
        self.code = None

    @classmethod
    def add_options(cls, parser):
        super().add_options(parser)
        parser.add_argument("--serial", default="15123B4567", help="serial number (default 15123B4567)")
        parser.add_argument("--firmware", default="BK000123AAA", help="firmware (default BK000123AAA)")

    def device_id(self):
        return self.USB_ID % self.args.serial

    def take(self):
        start = self.buf.find(b"\x16")
        self.buf = self.buf[start:] if start >= 0 else b""
        m = re.match(rb"\x16(M\r([^!.]*[!.])|([TU])\r)", self.buf)
        if not m:
            return None
        self.buf = self.buf[m.end():]
        return ("MENU " + m.group(2).decode()) if m.group(2) else {"T": "TRIGGER", "U": "UNTRIGGER"}[m.group(3).decode()]

    def write(self, text):
        self.log(">> " + text.encode("unicode_escape").decode())
        self.send_bytes(text.encode("latin-1"))

    def on_line(self, line):
        if line.startswith("MENU "):
            cmd, term = line[5:-1], line[-1]
            if cmd == "REVINF":
                cmd += "".join("\r\n%s: %s" % kv for kv in (("Product Name", "Barcode Scanner"), ("Firmware Revision",
                       self.args.firmware), ("Boot Revision", "BK000001"), ("Serial Number", self.args.serial))) + "\r\n"
            self.write(cmd + "\x06" + term)
        elif line == "TRIGGER" and self.code is not None:
            self.after(0.1, lambda code=self.code: self.write(code + "\r"))
        elif line == "UNTRIGGER":
            self.timers = []

    def on_input(self, line):
        """"code TEXT" puts the code TEXT (backslash escapes as in Python, e.g. \t, \n) in front of it; "code" takes it away."""
        if line.split()[0] == "code":
            self.code = line[5:].encode("latin-1").decode("unicode_escape") if len(line) > 4 else None


KINDS = {"active": ActiveBox, "trayscanner": TrayScanner, "management": ManagementBox, "barcode": BarcodeScanner}


def follow(path, device):
    """Feeds the device each line of the file as it grows (or of stdin, whose end unplugs the device)."""
    f = sys.stdin if path == "-" else open(path, "a+")
    if f is not sys.stdin:
        f.seek(0)
    while device.running:
        pos = f.tell() if f is not sys.stdin else 0
        line = f.readline()
        if line.endswith("\n"):
            try:
                if line.strip():
                    with device.lock:
                        device.on_input(line.strip())
            except (KeyError, ValueError) as e:
                device.log("bad input %r: %s" % (line.strip(), e))
        elif f is sys.stdin:
            device.running = False
        else:
            f.seek(pos)
            time.sleep(0.1)


def main():
    parser = argparse.ArgumentParser(description="TagTool device stand-in")
    kinds = parser.add_subparsers(dest="kind", required=True)
    for name, cls in KINDS.items():
        cls.add_options(kinds.add_parser(name))
    args = parser.parse_args()
    device = KINDS[args.kind](args)
    signal.signal(signal.SIGTERM, lambda *a: setattr(device, "running", False))
    signal.signal(signal.SIGINT, lambda *a: setattr(device, "running", False))
    if args.input:
        threading.Thread(target=follow, args=(args.input, device), daemon=True).start()
    try:
        device.serve()
    finally:
        device.unplug()


if __name__ == "__main__":
    main()
