/* Stand-in for kernel32's SetSystemTime, for machines without Windows. The system clock is not
 * this library's to set here: it sets nothing, and records the UTC date and time it was asked for
 * as a line on standard error and, where SETSYSTEMTIME_LOG names a file, appended to that file.
 * Built as libkernel32.so beside Utils.dll; Utils.dll.config sends kernel32.dll to it. */
#include <stdio.h>
#include <stdlib.h>

typedef struct {
    unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

static void record(FILE *f, const SYSTEMTIME *st)
{
    fprintf(f, "SetSystemTime %04u-%02u-%02u %02u:%02u:%02u.%03u UTC\n", st->wYear, st->wMonth, st->wDay,
            st->wHour, st->wMinute, st->wSecond, st->wMilliseconds);
}

/* Returns FALSE: the clock was not set. */
int SetSystemTime(const SYSTEMTIME *st)
{
    const char *log = getenv("SETSYSTEMTIME_LOG");
    record(stderr, st);
    if (log != NULL && *log != '\0') {
        FILE *f = fopen(log, "a");
        if (f != NULL) {
            record(f, st);
            fclose(f);
        }
    }
    return 0;
}
