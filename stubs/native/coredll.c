/* Stand-in for coredll.dll, the Windows CE system library the program calls through P/Invoke.
   Windows CE is a device here: each call answers as the OS would on success, or with the
   error code the OS gives for bad input; no hardware is driven and the host clock is not set. */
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

int CloseHandle(unsigned int handle) { return handle != 0 && handle != 0xffffffffu; }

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
