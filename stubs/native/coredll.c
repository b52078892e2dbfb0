/* Stand-in for coredll.dll, the Windows CE system library the program calls through P/Invoke.
   Windows CE is a device here: each call answers as the OS would on success, or with the
   error code the OS gives for bad input; no hardware is driven and the host clock is not set.
   Serial ports are device files (see CreateFile below). */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_DATA 13
#define ERROR_INVALID_PARAMETER 87
#define SND_MEMORY 0x0004
#define SND_FILENAME 0x20000

static __thread unsigned int last_error;

unsigned int GetLastError(void) { return last_error; }

/* Idle timers and named events: the power manager is not there, so they only succeed. */
void SystemIdleTimerReset(void) { }

static intptr_t next_event = 0x100;

intptr_t CreateEvent(intptr_t attributes, int manualReset, int initialState, const char *name)
{
    last_error = 0;
    return next_event++;
}

int EventModify(intptr_t handle, unsigned int action) { return handle != 0; }

/* CloseHandle is with the serial ports below: it closes event and file handles alike. */

/* A font file is "added" when it can be read. */
int AddFontResource(const char *fileName)
{
    FILE *f = fileName ? fopen(fileName, "rb") : NULL;
    if (!f) { last_error = ERROR_FILE_NOT_FOUND; return 0; }
    fclose(f);
    last_error = 0;
    return 1;
}

/* Window procedures: a table of (window, index) -> value; CallWindowProc calls the pointer. */
typedef int (*wndproc_t)(intptr_t, unsigned int, unsigned int, int);
static struct { intptr_t hwnd; int index; intptr_t value; } longs[512];
static int long_count;

intptr_t SetWindowLong(intptr_t hwnd, int index, intptr_t value)
{
    for (int i = 0; i < long_count; i++)
        if (longs[i].hwnd == hwnd && longs[i].index == index)
        {
            intptr_t old = longs[i].value;
            longs[i].value = value;
            return old;
        }
    if (long_count < 512)
    {
        longs[long_count].hwnd = hwnd;
        longs[long_count].index = index;
        longs[long_count].value = value;
        long_count++;
    }
    return 0;
}

int CallWindowProc(intptr_t prev, intptr_t hwnd, unsigned int msg, unsigned int wParam, int lParam)
{
    return prev ? ((wndproc_t)prev)(hwnd, msg, wParam, lParam) : 0;
}

int PostMessage(int hwnd, int msg, int wParam, int lParam) { return 1; }

/* Clock: the time is checked as SetSystemTime checks it and kept, not applied to the host. */
typedef struct { uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;
static SYSTEMTIME system_time;

int SetSystemTime(const SYSTEMTIME *t)
{
    if (!t || t->wYear < 1601 || t->wMonth < 1 || t->wMonth > 12 || t->wDay < 1 || t->wDay > 31
        || t->wHour > 23 || t->wMinute > 59 || t->wSecond > 59 || t->wMilliseconds > 999)
    {
        last_error = ERROR_INVALID_PARAMETER;
        return 0;
    }
    system_time = *t;
    last_error = 0;
    return 1;
}

/* Sound: there is no audio device; a sound is accepted when it is a RIFF/WAVE image. */
static int is_wave(const unsigned char *h) { return memcmp(h, "RIFF", 4) == 0 && memcmp(h + 8, "WAVE", 4) == 0; }

int PlaySound(const void *sound, intptr_t module, unsigned int flags)
{
    unsigned char head[12];
    if (!sound || ((flags & SND_FILENAME) && ((const char *)sound)[0] == 0))
    {
        last_error = 0;                   /* stop the current sound */
        return 1;
    }
    if (flags & SND_MEMORY)
        memcpy(head, sound, sizeof head);
    else
    {
        FILE *f = fopen((const char *)sound, "rb");
        if (!f) { last_error = ERROR_FILE_NOT_FOUND; return 0; }
        size_t n = fread(head, 1, sizeof head, f);
        fclose(f);
        if (n < sizeof head) { last_error = ERROR_INVALID_DATA; return 0; }
    }
    if (!is_wave(head)) { last_error = ERROR_INVALID_DATA; return 0; }
    last_error = 0;
    return 1;
}

/* Serial ports: CreateFile opens the port as a device file. "COM3:" is looked up in the
   environment (COM3=/dev/pts/5), a name holding '/' is the path itself; the line is made raw.
   File handles are kept apart from the event handles above (FILE_HANDLE + descriptor). */
#include <fcntl.h>
#include <poll.h>
#include <stdlib.h>
#include <termios.h>
#include <unistd.h>
#include <sys/ioctl.h>

#define FILE_HANDLE 0x10000u
#define INVALID_HANDLE 0xffffffffu
#define EV_RXCHAR 1
#define PURGE_RXCLEAR 8

typedef struct { int ReadIntervalTimeout, ReadTotalTimeoutMultiplier, ReadTotalTimeoutConstant,
                 WriteTotalTimeoutMultiplier, WriteTotalTimeoutConstant; } COMMTIMEOUTS;
typedef struct { int DCBlength, BaudRate; unsigned int flags; uint16_t wReserved, XonLim, XoffLim;
                 unsigned char ByteSize, Parity, StopBits, XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
                 uint16_t wReserved1; } DCB;
typedef struct { unsigned int flags; int cbInQue, cbOutQue; } COMSTAT;

#define MAX_PORTS 64
static struct { int fd, mask; DCB dcb; COMMTIMEOUTS timeouts; } ports[MAX_PORTS];

static int port_of(unsigned int handle)
{
    unsigned int fd = handle - FILE_HANDLE;
    if (handle < FILE_HANDLE || fd > 0xffff)
        return -1;
    for (int i = 0; i < MAX_PORTS; i++)
        if (ports[i].fd == (int)fd + 1)
            return i;
    return -1;
}

unsigned int CreateFile(const char *name, unsigned int access, int share, int security, int disposition, int flags, int templ)
{
    char path[256];
    snprintf(path, sizeof path, "%s", name ? name : "");
    size_t n = strlen(path);
    if (n > 0 && path[n - 1] == ':')
        path[n - 1] = 0;
    const char *device = strchr(path, '/') ? path : getenv(path);
    int fd = device ? open(device, O_RDWR | O_NOCTTY | O_NONBLOCK) : -1;
    if (fd < 0) { last_error = ERROR_FILE_NOT_FOUND; return INVALID_HANDLE; }
    struct termios t;
    if (tcgetattr(fd, &t) == 0) { cfmakeraw(&t); tcsetattr(fd, TCSANOW, &t); }
    for (int i = 0; i < MAX_PORTS; i++)
        if (ports[i].fd == 0)
        {
            memset(&ports[i], 0, sizeof ports[i]);
            ports[i].fd = fd + 1;
            last_error = 0;
            return FILE_HANDLE + (unsigned int)fd;
        }
    close(fd);
    last_error = ERROR_INVALID_PARAMETER;
    return INVALID_HANDLE;
}

int CloseHandle(unsigned int handle)
{
    int p = port_of(handle);
    if (p >= 0)
    {
        close(ports[p].fd - 1);
        ports[p].fd = 0;
        return 1;
    }
    return handle != 0 && handle != INVALID_HANDLE;
}

int SetCommMask(unsigned int handle, int mask)
{
    int p = port_of(handle);
    if (p < 0) { last_error = ERROR_INVALID_PARAMETER; return 0; }
    ports[p].mask = mask;
    return 1;
}

/* Returns EV_RXCHAR once bytes are waiting; a mask of 0 or a closed port ends the wait. */
int WaitCommEvent(unsigned int handle, unsigned int *events, void *overlapped)
{
    for (;;)
    {
        int p = port_of(handle);
        if (p < 0 || ports[p].mask == 0) { *events = 0; return 0; }
        struct pollfd pfd = { ports[p].fd - 1, POLLIN, 0 };
        if (poll(&pfd, 1, 100) > 0)
        {
            if (pfd.revents & (POLLNVAL | POLLERR)) { *events = 0; return 0; }
            if ((pfd.revents & POLLIN) && (ports[p].mask & EV_RXCHAR)) { *events = EV_RXCHAR; return 1; }
            if (pfd.revents & POLLHUP) usleep(100000);
        }
    }
}

int ClearCommError(unsigned int handle, unsigned int *errors, COMSTAT *stat)
{
    int p = port_of(handle), waiting = 0;
    if (p < 0) { last_error = ERROR_INVALID_PARAMETER; return 0; }
    ioctl(ports[p].fd - 1, FIONREAD, &waiting);
    if (errors) *errors = 0;
    if (stat) { memset(stat, 0, sizeof *stat); stat->cbInQue = waiting; }
    return 1;
}

int GetCommState(unsigned int handle, DCB *dcb)
{
    int p = port_of(handle);
    if (p < 0 || !dcb) { last_error = ERROR_INVALID_PARAMETER; return 0; }
    *dcb = ports[p].dcb;
    return 1;
}

int SetCommState(unsigned int handle, const DCB *dcb)
{
    int p = port_of(handle);
    if (p < 0 || !dcb || dcb->ByteSize < 5 || dcb->ByteSize > 8 || !(dcb->flags & 1))
    {
        last_error = ERROR_INVALID_PARAMETER;   /* fBinary must be set */
        return 0;
    }
    ports[p].dcb = *dcb;
    return 1;
}

int GetCommTimeouts(unsigned int handle, COMMTIMEOUTS *timeouts)
{
    int p = port_of(handle);
    if (p < 0 || !timeouts) { last_error = ERROR_INVALID_PARAMETER; return 0; }
    *timeouts = ports[p].timeouts;
    return 1;
}

int SetCommTimeouts(unsigned int handle, const COMMTIMEOUTS *timeouts)
{
    int p = port_of(handle);
    if (p < 0 || !timeouts) { last_error = ERROR_INVALID_PARAMETER; return 0; }
    ports[p].timeouts = *timeouts;
    return 1;
}

/* Waits up to the read timeout for the first byte, then takes what is there. */
int ReadFile(unsigned int handle, unsigned char *buffer, int count, int *read_count, void *overlapped)
{
    int p = port_of(handle);
    *read_count = 0;
    if (p < 0) { last_error = ERROR_INVALID_PARAMETER; return 0; }
    struct pollfd pfd = { ports[p].fd - 1, POLLIN, 0 };
    if (poll(&pfd, 1, ports[p].timeouts.ReadTotalTimeoutConstant) > 0)
    {
        ssize_t n = read(ports[p].fd - 1, buffer, count);
        *read_count = n > 0 ? (int)n : 0;
    }
    return 1;
}

int WriteFile(unsigned int handle, const unsigned char *buffer, int count, int *written, void *overlapped)
{
    int p = port_of(handle);
    *written = 0;
    if (p < 0) { last_error = ERROR_INVALID_PARAMETER; return 0; }
    while (*written < count)
    {
        ssize_t n = write(ports[p].fd - 1, buffer + *written, count - *written);
        if (n > 0) *written += (int)n;
        else
        {
            struct pollfd pfd = { ports[p].fd - 1, POLLOUT, 0 };
            if (poll(&pfd, 1, ports[p].timeouts.WriteTotalTimeoutConstant) <= 0) break;
        }
    }
    return 1;
}

int PurgeComm(unsigned int handle, int flags)
{
    int p = port_of(handle);
    if (p < 0) { last_error = ERROR_INVALID_PARAMETER; return 0; }
    if (flags & PURGE_RXCLEAR)
    {
        unsigned char scrap[256];
        while (read(ports[p].fd - 1, scrap, sizeof scrap) > 0) { }
    }
    return 1;
}

int SetupComm(unsigned int handle, unsigned int in_queue, int out_queue) { return port_of(handle) >= 0; }
