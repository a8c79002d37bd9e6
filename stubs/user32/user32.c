/* Stand-in of Windows' user32.dll under Mono: SendMessageA delivers WM_COPYDATA to a form's WndProc. */
#include <X11/Xlib.h>
#include <stdint.h>
#include <string.h>
#include <sys/mman.h>

#define WM_COPYDATA 0x4A

/* Mono's X11 driver dispatches a ClientMessage of type _SWF_PostMessageAtom, data (hwnd, msg, wParam,
   lParam), to the window's WndProc. WM_COPYDATA's lParam is copied with its bytes, because the caller frees
   its own as soon as SendMessageA returns; the copy stays valid for the WndProc that reads it later.
   X carries each data item as 32 bits (Mono sign-extends it), so copies live in a ring below 2 GB. */
#define RING (1 << 20)
static char *low_copy(size_t n)
{
	static char *ring; static size_t used;
	for (uintptr_t a = 0x10000000; !ring && a < 0x7ff00000; a += 0x1000000) {
		void *m = mmap((void *)a, RING, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE, -1, 0);
		if (m == (void *)a) ring = m; else if (m != MAP_FAILED) munmap(m, RING);
	}
	n = (n + 15) & ~(size_t)15;
	if (!ring || n > RING) return NULL;
	if (used + n > RING) used = 0;
	used += n;
	return ring + used - n;
}
intptr_t SendMessageA(intptr_t hWnd, uint32_t Msg, intptr_t wParam, intptr_t lParam)
{
	Display *dpy = XOpenDisplay(NULL);
	if (!dpy) return 0;
	if (Msg == WM_COPYDATA && lParam) {
		intptr_t *cds = (intptr_t *)lParam, n = cds[1];
		intptr_t *copy = (intptr_t *)low_copy(3 * sizeof(intptr_t) + n);
		if (!copy) { XCloseDisplay(dpy); return 0; }
		copy[0] = cds[0]; copy[1] = n; copy[2] = (intptr_t)(copy + 3);
		memcpy(copy + 3, (void *)cds[2], n);
		lParam = (intptr_t)copy;
	}
	XEvent ev;
	memset(&ev, 0, sizeof ev);
	ev.xclient.type = ClientMessage;
	ev.xclient.display = dpy;
	ev.xclient.window = (Window)hWnd;
	ev.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
	ev.xclient.format = 32;
	ev.xclient.data.l[0] = hWnd;
	ev.xclient.data.l[1] = Msg;
	ev.xclient.data.l[2] = wParam;
	ev.xclient.data.l[3] = lParam;
	XSendEvent(dpy, (Window)hWnd, False, NoEventMask, &ev);
	XFlush(dpy);
	XCloseDisplay(dpy);
	return 1;
}
