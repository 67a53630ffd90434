/* Stand-in for Windows' kernel32 high-resolution timer (QueryPerformanceFrequency, QueryPerformanceCounter),
   which the engine's VXTimer calls through DllImport("kernel32"). Built as libkernel32.so, which Mono finds
   beside the assemblies; the counter is the monotonic clock in nanoseconds. Returns a Win32 BOOL (nonzero = ok). */
#include <stdint.h>
#include <time.h>

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec ts;
    if (clock_gettime(CLOCK_MONOTONIC, &ts) != 0)
        return 0;
    *count = (int64_t)ts.tv_sec * 1000000000LL + ts.tv_nsec;
    return 1;
}
