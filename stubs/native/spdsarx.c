/* Stand-in for the plug-in's native module SPDS.ARX: its per-handle table of annotative entities. */
#include <stdint.h>
#include <stdlib.h>
/* Flags are 4-byte BOOLs, as the managed side marshals bool. */
static int64_t *handles; static int *flags; static int count, cap;
static int find(int64_t h) { for (int i = 0; i < count; i++) if (handles[i] == h) return i; return -1; }
void SetAnnotative(int64_t handle, int annotative)
{
    int i = find(handle);
    if (i < 0) {
        if (count == cap) { cap = cap ? cap * 2 : 64; handles = realloc(handles, cap * sizeof *handles); flags = realloc(flags, cap * sizeof *flags); }
        i = count++; handles[i] = handle;
    }
    flags[i] = annotative != 0;
}
int GetAnnotative(int64_t handle) { int i = find(handle); return i >= 0 && flags[i]; }
void UnregisterAnnotative(int64_t handle) { int i = find(handle); if (i < 0) return; count--; handles[i] = handles[count]; flags[i] = flags[count]; }
