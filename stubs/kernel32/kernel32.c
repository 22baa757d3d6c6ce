/*
 * Stand-in for Windows' kernel32.dll on Linux, built as libkernel32.so. It holds only
 * GlobalMemoryStatusEx, which PinvokeGlobalMemStatEx in LocalResourceModule calls, and fills the four
 * values the module reads, in bytes as Windows does, from this machine's /proc/meminfo.
 * Mono sends kernel32.dll here through LocalResourceModule.dll.config; on Windows the real one answers.
 */
#include <stdio.h>
#include <string.h>

typedef struct
{
    int dwLength;
    int dwMemoryLoad;
    unsigned long long ullTotalPhys;
    unsigned long long ullAvailPhys;
    unsigned long long ullTotalPageFile;
    unsigned long long ullAvailPageFile;
    unsigned long long ullTotalVirtual;
    unsigned long long ullAvailVirtual;
    unsigned long long ullAvailExtendedVirtual;
} MEMORYSTATUSEX;

/* Returns nonzero on success, 0 when /proc/meminfo cannot be read */
int GlobalMemoryStatusEx(MEMORYSTATUSEX *lpBuffer)
{
    static const char *names[] = { "MemTotal", "MemAvailable", "SwapTotal", "SwapFree" };
    unsigned long long kb[4];
    unsigned long long value;
    char line[256], name[64];
    int found = 0, i;
    FILE *meminfo = fopen("/proc/meminfo", "r");

    if (meminfo == NULL)
        return 0;
    while (fgets(line, sizeof line, meminfo) != NULL)
    {
        if (sscanf(line, "%63[^:]: %llu", name, &value) != 2)
            continue;
        for (i = 0; i < 4; i++)
        {
            if (strcmp(name, names[i]) == 0)
            {
                kb[i] = value;
                found |= 1 << i;
            }
        }
    }
    fclose(meminfo);
    if (found != 15)
        return 0;

    lpBuffer->ullTotalPhys = kb[0] * 1024;
    lpBuffer->ullAvailPhys = kb[1] * 1024;
    /* memory and swap together, so that what is free never exceeds the total */
    lpBuffer->ullTotalVirtual = (kb[0] + kb[2]) * 1024;
    lpBuffer->ullAvailVirtual = (kb[1] + kb[3]) * 1024;
    return 1;
}
