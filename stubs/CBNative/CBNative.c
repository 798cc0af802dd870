/*
 * CBNative.c - stand-in for CBNative, the program's native helper library.
 *
 * On Windows the real library hooks the strategy game's process (ck3.exe) and
 * reads and writes its memory. It can't be had, so this file takes its place on
 * Linux, built with:  gcc -shared -fPIC -O2 -o libCBNative.so CBNative.c
 *
 * Real here:
 *   - KillAllProcess, CheckProcess: this machine's processes, by name. A program
 *     X.exe runs either as an executable file named X.exe or as "mono .../X.exe".
 *   - GetCpuName: the processor's name from /proc/cpuinfo.
 *   - GetRamSize: the memory size in MiB from /proc/meminfo.
 *
 * Simulated (the game can't run here; see shared/ck3-layout.md, "The stand-in"):
 *   - HookManager, WriteReadMem, GetAllRegimentAdress, SetRegimentChunkCount work
 *     on one flat 16 MiB address space, all zero at load, little-endian. Accesses
 *     that don't fit wholly inside it read 0 and writes are dropped. The pid
 *     arguments are ignored: there is one simulated game.
 *
 * C# bool arrives as a 4-byte int, uint as uint32_t, ulong as uint64_t.
 */
#define _POSIX_C_SOURCE 200809L

#include <ctype.h>
#include <dirent.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

/* ---- Simulated game memory ---------------------------------------------- */

#define MEM_SIZE ((uint64_t)16 << 20)
#define VALUE_TABLE 0x10000u   /* what HookManager returns */
#define REGIMENTS 0x20000u     /* what GetAllRegimentAdress returns */

static unsigned char mem[MEM_SIZE];

static int fits(uint64_t address, int size)
{
    return size >= 1 && size <= 8 && address <= MEM_SIZE - (uint64_t)size;
}

/* Bytes are stored little-endian by shifting, so this holds on any host. */
static uint64_t mem_read(uint64_t address, int size)
{
    uint64_t v = 0;
    int i;
    if (!fits(address, size))
        return 0;
    for (i = 0; i < size; i++)
        v |= (uint64_t)mem[address + i] << (8 * i);
    return v;
}

static void mem_write(uint64_t address, uint64_t value, int size)
{
    int i;
    if (!fits(address, size))
        return;
    for (i = 0; i < size; i++)
        mem[address + i] = (unsigned char)(value >> (8 * i));
}

uint64_t HookManager(uint32_t pid)
{
    (void)pid;
    return VALUE_TABLE;
}

uint64_t WriteReadMem(uint32_t pid, uint64_t address, uint64_t value, int write, int size)
{
    (void)pid;
    if (write) {
        mem_write(address, value, size);
        return 0;
    }
    return mem_read(address, size);
}

uint64_t GetAllRegimentAdress(uint32_t pid)
{
    (void)pid;
    return REGIMENTS;
}

void SetRegimentChunkCount(uint32_t pid, uint64_t chunk, uint32_t count)
{
    (void)pid;
    mem_write(chunk, count, 4);
}

/* ---- Real processes ------------------------------------------------------ */

static const char *base_name(const char *path)
{
    const char *slash = strrchr(path, '/');
    return slash ? slash + 1 : path;
}

static int ends_with_exe(const char *s)
{
    size_t n = strlen(s);
    return n >= 4 && strcasecmp(s + n - 4, ".exe") == 0;
}

/* Whether process `pid` is the program `want` (e.g. "ck3.exe"): by argv[0]'s
 * basename, or for mono by the basename of the first argument ending in .exe. */
static int process_is(long pid, const char *want)
{
    char path[64], buf[8192];
    const char *arg, *end;
    size_t n;
    FILE *f;

    snprintf(path, sizeof path, "/proc/%ld/cmdline", pid);
    f = fopen(path, "rb");
    if (!f)
        return 0;
    n = fread(buf, 1, sizeof buf - 1, f);
    fclose(f);
    if (n == 0)
        return 0;             /* kernel thread or zombie */
    buf[n] = '\0';
    end = buf + n;

    if (strcasecmp(base_name(buf), want) == 0)
        return 1;
    if (strncasecmp(base_name(buf), "mono", 4) != 0)
        return 0;
    for (arg = buf + strlen(buf) + 1; arg < end; arg += strlen(arg) + 1)
        if (ends_with_exe(arg))
            return strcasecmp(base_name(arg), want) == 0;
    return 0;
}

/* Calls fn(pid, ctx) for every process named `want`; stops when fn returns 0. */
static void each_process(const char *want, int (*fn)(long, void *), void *ctx)
{
    DIR *d = opendir("/proc");
    struct dirent *e;
    if (!d)
        return;
    while ((e = readdir(d)) != NULL) {
        char *rest;
        long pid = strtol(e->d_name, &rest, 10);
        if (pid <= 0 || *rest != '\0')
            continue;
        if (process_is(pid, want) && !fn(pid, ctx))
            break;
    }
    closedir(d);
}

static int kill_one(long pid, void *except)
{
    if (pid != (long)getpid() && pid != *(long *)except)
        kill((pid_t)pid, SIGKILL);
    return 1;
}

/* ck3 true: end every ck3.exe. False: end every other CrusaderBlade.exe but
 * `except`. */
void KillAllProcess(int ck3, uint32_t except)
{
    long keep = (long)except;
    each_process(ck3 ? "ck3.exe" : "CrusaderBlade.exe", kill_one, &keep);
}

static int found_one(long pid, void *ctx)
{
    (void)pid;
    *(int *)ctx = 1;
    return 0;
}

int CheckProcess(void)
{
    int found = 0;
    each_process("ck3.exe", found_one, &found);
    return found;
}

/* ---- Real machine ------------------------------------------------------- */

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s))
        s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = '\0';
    return s;
}

/* The first "model name" of /proc/cpuinfo, else its "Hardware" (as on some Arm
 * machines), else "unknown". */
const char *GetCpuName(void)
{
    static char name[256];
    char line[512];
    FILE *f = fopen("/proc/cpuinfo", "r");

    strcpy(name, "unknown");
    while (f && fgets(line, sizeof line, f)) {
        char *colon = strchr(line, ':'), *key;
        if (!colon)
            continue;
        *colon = '\0';
        key = trim(line);
        if (strcmp(key, "model name") == 0 || strcmp(key, "Hardware") == 0) {
            snprintf(name, sizeof name, "%s", trim(colon + 1));
            if (strcmp(key, "model name") == 0)
                break;
        }
    }
    if (f)
        fclose(f);
    return name;
}

/* MemTotal from /proc/meminfo, in MiB. */
int GetRamSize(void)
{
    char line[256];
    unsigned long long kb = 0;
    FILE *f = fopen("/proc/meminfo", "r");

    while (f && fgets(line, sizeof line, f))
        if (sscanf(line, "MemTotal: %llu", &kb) == 1)
            break;
    if (f)
        fclose(f);
    return (int)(kb / 1024);
}
