/*
 * Stand-in for the Windows window manager (user32.dll), which this machine lacks.
 * Mono loads it as libuser32.so for DialogUtils' DllImport("user32.dll"). Each call
 * writes one line with its arguments to standard error and returns TRUE; no window
 * is moved, shown or hidden.
 */
#include <stdio.h>

int ShowWindow(void *hwnd, int nCmdShow)
{
    fprintf(stderr, "user32 stand-in: ShowWindow(%p, %d)\n", hwnd, nCmdShow);
    return 1;
}

int SetWindowPos(void *hwnd, int insertAfter, int x, int y, int cx, int cy, unsigned int flags)
{
    fprintf(stderr, "user32 stand-in: SetWindowPos(%p, %d, %d, %d, %d, %d, 0x%X)\n",
            hwnd, insertAfter, x, y, cx, cy, flags);
    return 1;
}
