/* Stand-in for the handheld's system library coredll.dll: the functions that ListViewBuilder,
   SizeManagerBase and Win32Helper import. A Windows Forms window under Mono needs none of their
   effects (border styles, icon spacing, gradient fill), so each does nothing and reports success.
   Built as libcoredll.so beside the program, where Mono finds it for "coredll.dll". */
#include <stdint.h>

int GetWindowLong(void *hwnd, int index) { (void)hwnd; (void)index; return 0; }

void SetWindowLong(void *hwnd, int index, int value) { (void)hwnd; (void)index; (void)value; }

int SetWindowPos(void *hwnd, void *after, int x, int y, int cx, int cy, int flags)
{
    (void)hwnd; (void)after; (void)x; (void)y; (void)cx; (void)cy; (void)flags;
    return 1;
}

int SendMessage(void *hwnd, int msg, int wparam, int lparam)
{
    (void)hwnd; (void)msg; (void)wparam; (void)lparam;
    return 0;
}

int GradientFill(void *hdc, void *vertices, uint32_t nvertices, void *mesh, uint32_t nmesh, uint32_t mode)
{
    (void)hdc; (void)vertices; (void)nvertices; (void)mesh; (void)nmesh; (void)mode;
    return 1;
}
