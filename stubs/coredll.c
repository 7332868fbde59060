/* Stand-in for the Windows CE device's system library coredll.dll: only the five functions that the programs import. */
#include <stdint.h>
#include <stdlib.h>
#include <time.h>

int GetProcessHeap(void)
{
    return 1;
}

void *HeapAlloc(int heap, int flags, int size)
{
    /* Zeroed, as HEAP_ZERO_MEMORY asks; a size of 0 still gives a block that can be freed. */
    return calloc(1, size > 0 ? (size_t)size : 1);
}

int HeapFree(int heap, int flags, void *block)
{
    free(block);
    return 1;
}

/* A monotonic clock in nanoseconds, so the frequency is 10^9 ticks a second. */
int QueryPerformanceCounter(int64_t *count)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    *count = (int64_t)now.tv_sec * 1000000000 + now.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000;
    return 1;
}
