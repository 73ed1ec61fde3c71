/* Stand-in for the input device part of user32.dll: mouse_event records each synthesized mouse event
   (there is no pointer device here); mouse_event_count/mouse_event_take read them back in order. */
#include <stdint.h>
#define MAXEV 64
typedef struct { uint32_t flags, dx, dy, data; int32_t extra; } MouseEvent;
static MouseEvent events[MAXEV]; static int head, count;
void mouse_event(uint32_t dwFlags, uint32_t dx, uint32_t dy, uint32_t dwData, int32_t dwExtraInfo)
{ MouseEvent e = { dwFlags, dx, dy, dwData, dwExtraInfo }; events[(head + count) % MAXEV] = e; if (count < MAXEV) count++; else head = (head + 1) % MAXEV; }
int mouse_event_count(void) { return count; }
/* Takes the oldest recorded event; returns 0 when there is none. */
int mouse_event_take(MouseEvent *out) { if (!count) return 0; *out = events[head]; head = (head + 1) % MAXEV; count--; return 1; }
