/* Stand-in for the Windows API (user32, advapi32, kernel32 serial functions) that TagTool's P/Invoke classes call.
 * Mapped by <dllmap> in TagTool.exe.config on Linux. Build: gcc -shared -fPIC -O2 -o libwin32stub.so win32.c
 * Serial: "\\.\COMn" opens $TAGTOOL_COM_DIR/COMn (a tty or pty). Window functions reach no other process. */
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

typedef uint32_t DWORD;
typedef void *HANDLE;
#define MAXDWORD 0xFFFFFFFFu
#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define MAXFD 1024
#define TOKEN ((HANDLE)(intptr_t)0x7E57)

typedef struct { DWORD ri, rm, rc, wm, wc; } COMMTIMEOUTS;
typedef struct {
    DWORD DCBlength, BaudRate;
    DWORD fBinary:1, fParity:1, fOutxCtsFlow:1, fOutxDsrFlow:1, fDtrControl:2, fDsrSensitivity:1, fTXContinueOnXoff:1,
          fOutX:1, fInX:1, fErrorChar:1, fNull:1, fRtsControl:2, fAbortOnError:1, fDummy2:17;
    uint16_t wReserved, XonLim, XoffLim;
    uint8_t ByteSize, Parity, StopBits;
    char XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
    uint16_t wReserved1;
} DCB;
typedef struct { DWORD flags, cbInQue, cbOutQue; } COMSTAT;

static COMMTIMEOUTS tmo[MAXFD];
static char used[MAXFD];
static char *msgs[256];

static int fdof(HANDLE h) { intptr_t fd = (intptr_t)h; return fd >= 0 && fd < MAXFD && used[fd] ? (int)fd : -1; }
static int fail(int winerr) { errno = winerr; return 0; }
static long long now_ms(void) { struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t); return t.tv_sec * 1000LL + t.tv_nsec / 1000000; }

/* user32 */
DWORD RegisterWindowMessage(const char *s)
{
    int i;
    for (i = 0; i < 256 && msgs[i]; i++)
        if (!strcmp(msgs[i], s)) return 0xC000 + i;
    if (i == 256) return fail(8);
    msgs[i] = strdup(s);
    return 0xC000 + i;
}
intptr_t SendMessage(HANDLE w, DWORD m, intptr_t wp, intptr_t lp) { return 0; }
HANDLE RegisterDeviceNotification(HANDLE w, void *filter, DWORD flags) { return (HANDLE)1; }
/* The foreground window is played by $TAGTOOL_FOREGROUND, "<pid>:<title>"; unset, there is none. */
HANDLE GetForegroundWindow(void) { return getenv("TAGTOOL_FOREGROUND") ? (HANDLE)1 : 0; }
DWORD GetWindowThreadProcessId(HANDLE w, DWORD *pid) { if (pid) *pid = w && getenv("TAGTOOL_FOREGROUND") ? (DWORD)atol(getenv("TAGTOOL_FOREGROUND")) : 0; return 0; }
int GetWindowText(HANDLE w, uint16_t *buf, int n)
{
    const char *t = w && getenv("TAGTOOL_FOREGROUND") ? strchr(getenv("TAGTOOL_FOREGROUND"), ':') : NULL;
    int i = 0;
    for (; t && t[1] && i < n - 1; t++) buf[i++] = (uint8_t)t[1];
    if (n > 0) buf[i] = 0;
    return i;
}

/* advapi32 */
int OpenProcessToken(HANDLE p, DWORD access, HANDLE *tok) { *tok = TOKEN; return 1; }
int GetTokenInformation(HANDLE tok, int cls, void *info, DWORD len, DWORD *ret)
{
    if (tok != TOKEN || cls != 20 /* TokenElevation */ || len < 4) return fail(87);
    *(DWORD *)info = geteuid() == 0;
    *ret = 4;
    return 1;
}

/* kernel32 */
HANDLE CreateFile(const char *name, DWORD access, DWORD share, void *sa, DWORD disp, DWORD flags, void *tmpl)
{
    const char *dir = getenv("TAGTOOL_COM_DIR"), *base = strrchr(name, '\\');
    char path[4096];
    int fd;
    snprintf(path, sizeof path, "%s/%s", dir ? dir : ".", base ? base + 1 : name);
    if ((fd = open(path, O_RDWR | O_NOCTTY)) < 0) { fail(errno == ENOENT ? 2 : 5); return INVALID_HANDLE_VALUE; }
    if (fd >= MAXFD || flock(fd, LOCK_EX | LOCK_NB) < 0) { close(fd); fail(5); return INVALID_HANDLE_VALUE; }
    used[fd] = 1;
    memset(&tmo[fd], 0, sizeof tmo[fd]);
    return (HANDLE)(intptr_t)fd;
}

int CloseHandle(HANDLE h)
{
    int fd = fdof(h);
    if (fd < 0) return h == TOKEN ? 1 : fail(6);
    used[fd] = 0;
    return close(fd) == 0;
}

int ReadFile(HANDLE h, uint8_t *buf, DWORD n, DWORD *got, void *ov)
{
    int fd = fdof(h);
    COMMTIMEOUTS t;
    long long total, end;
    if (fd < 0) return fail(6);
    t = tmo[fd];
    *got = 0;
    /* Win32 rules: no total timeout when both total values are 0; RI=MAXDWORD with RM=RC=0 returns at once;
       RI=RM=MAXDWORD waits up to RC for the first byte, then returns what is there. */
    total = (t.rm || t.rc) ? (t.ri == MAXDWORD && t.rm == MAXDWORD ? t.rc : (long long)t.rm * n + t.rc) : -1;
    if (t.ri == MAXDWORD && !t.rm && !t.rc) total = 0;
    if (total >= 0x7FFFFFFF) total = -1;
    end = now_ms() + total;
    while (*got < n)
    {
        struct pollfd p = { fd, POLLIN, 0 };
        long long ms = total < 0 ? -1 : end - now_ms();
        int r;
        if (total >= 0 && ms < 0) ms = 0;
        if (*got && t.ri == MAXDWORD) ms = 0;
        else if (*got && t.ri && (ms < 0 || t.ri < ms)) ms = t.ri;
        r = poll(&p, 1, (int)ms);
        if (r < 0 && errno == EINTR) continue;
        if (r <= 0) break;
        r = read(fd, buf + *got, n - *got);
        if (r < 0) return fail(errno == EIO ? 1167 /* device not connected */ : 31);
        if (r == 0) break;
        *got += r;
    }
    return 1;
}

int WriteFile(HANDLE h, const uint8_t *buf, DWORD n, DWORD *done, void *ov)
{
    int fd = fdof(h), r;
    if (fd < 0) return fail(6);
    for (*done = 0; *done < n; *done += r)
        if ((r = write(fd, buf + *done, n - *done)) < 0) return fail(31);
    return 1;
}

int PurgeComm(HANDLE h, DWORD f)
{
    int fd = fdof(h);
    if (fd < 0) return fail(6);
    if (f & 0x0A) tcflush(fd, TCIFLUSH);
    if (f & 0x05) tcflush(fd, TCOFLUSH);
    return 1;
}

int CancelIo(HANDLE h) { return fdof(h) < 0 ? fail(6) : 1; }
int SetupComm(HANDLE h, DWORD in, DWORD out) { return fdof(h) < 0 ? fail(6) : 1; }
int GetCommProperties(HANDLE h, void *props) { return fdof(h) < 0 ? fail(6) : 1; }

int SetCommTimeouts(HANDLE h, const COMMTIMEOUTS *t)
{
    int fd = fdof(h);
    if (fd < 0) return fail(6);
    tmo[fd] = *t;
    return 1;
}

int ClearCommError(HANDLE h, DWORD *errs, COMSTAT *st)
{
    int fd = fdof(h), in = 0, out = 0;
    if (fd < 0) return fail(6);
    ioctl(fd, FIONREAD, &in);
    ioctl(fd, TIOCOUTQ, &out);
    if (errs) *errs = 0;
    if (st) { st->flags = 0; st->cbInQue = in; st->cbOutQue = out; }
    return 1;
}

int SetCommState(HANDLE h, const DCB *d)
{
    static const tcflag_t cs[] = { CS5, CS6, CS7, CS8 };
    int fd = fdof(h), bits;
    struct termios tio;
    if (fd < 0) return fail(6);
    if (tcgetattr(fd, &tio) < 0 || d->ByteSize < 5 || d->ByteSize > 8) return fail(87);
    cfmakeraw(&tio);
    if (cfsetspeed(&tio, d->BaudRate) < 0) return fail(87);
    tio.c_cflag = (tio.c_cflag & ~(CSIZE | PARENB | PARODD | CMSPAR | CSTOPB | CRTSCTS)) | CLOCAL | CREAD | cs[d->ByteSize - 5];
    if (d->fParity && d->Parity) tio.c_cflag |= PARENB | (d->Parity == 1 || d->Parity == 3 ? PARODD : 0) | (d->Parity >= 3 ? CMSPAR : 0);
    if (d->StopBits) tio.c_cflag |= CSTOPB;
    if (d->fOutxCtsFlow) tio.c_cflag |= CRTSCTS;
    tio.c_iflag |= (d->fOutX ? IXON : 0) | (d->fInX ? IXOFF : 0);
    tio.c_cc[VSTART] = d->XonChar;
    tio.c_cc[VSTOP] = d->XoffChar;
    tio.c_cc[VMIN] = 1;
    tio.c_cc[VTIME] = 0;
    if (tcsetattr(fd, TCSANOW, &tio) < 0) return fail(87);
    bits = TIOCM_DTR;
    ioctl(fd, d->fDtrControl == 1 ? TIOCMBIS : TIOCMBIC, &bits); /* fails on a pty: ignored */
    bits = TIOCM_RTS;
    ioctl(fd, d->fRtsControl == 1 ? TIOCMBIS : TIOCMBIC, &bits);
    return 1;
}
