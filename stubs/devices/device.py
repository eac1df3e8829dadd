#!/usr/bin/env python3
"""Stand-in for the serial (USB) devices TagTool talks to. Each kind plays its device on the far end of a pty whose
other end is linked as $TAGTOOL_COM_DIR/COMn (what TagTool opens as \\\\.\\COMn through the Windows API stand-in), and
is listed in the PnP file $TAGTOOL_PNP_FILE (what the WMI stand-in stubs/Management answers from) while it runs.

    device.py active [--port COM5] [--box-type usb|management|chronotrack|trayscanner|trackbox|0xNN]
                     [--serial 12345] [--firmware 2.6.1234] [--hardware 2.3] [--input FILE|-] [--log FILE]
                     [--refuse-page N]

--input: each line added to FILE (followed as it grows), or read from stdin ("-"; its end unplugs the device):
  * a passing "ID[;wakeup;ts;hits;RL;batt;temp;intDet;loop;chan;intActive]" (the box's ASCII passing fields, hex;
    missing or empty fields are filled: a new wakeup count, the box clock now, hits 5, RL 6b, 3.0 V, 20 C, ...)
  * "set NAME=VALUE" for a value the box reports: power, channel, loop, mode (config), battery, voltage, state,
    temperature, supply, loopstatus (info).
--log: every line received and sent (and each firmware page) is appended to FILE.
SIGTERM, SIGINT or the end of --input - unplug the device (link and PnP line removed).
"""
import argparse, fcntl, os, select, signal, sys, threading, time, tty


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
                    elif b"\n" in self.buf:
                        line, self.buf = self.buf.split(b"\n", 1)
                        line = line.decode("ascii", "replace").rstrip("\r")
                        self.log("<< " + line)
                        self.on_line(line)
                    else:
                        break
                for due in [t for t in self.timers if t[0] <= time.time()]:
                    self.timers.remove(due)
                    due[1]()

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
        self.reply(cmd, 0, "%X;%X;%X;%X;%X" % (count, 1, first_ts, count, last_ts))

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
        fields = (line.split(";") + [""] * 11)[:11]
        self.wakeups += 1
        defaults = [None, "%04x" % self.wakeups, "%08x" % self.clock(), "5", "6b", "1e", "14", "01",
                    "%02x" % self.config[0x07], "%x" % self.config[0x06], "00"]
        passing = ";".join(f or d for f, d in zip(fields, defaults))
        with self.lock:
            if self.writing_config:
                self.send("ACK %s config written" % fields[0])
            else:
                self.passings.append(passing)
                self.log("passing %d: %s" % (len(self.passings), passing))


KINDS = {"active": ActiveBox}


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
