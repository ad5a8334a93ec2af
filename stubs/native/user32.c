/* Stand-in for the five user32 functions that NativeWindow declares, built into libuser32.so. It
 * keeps the window classes registered and the windows created, refuses a class name registered
 * twice, sends WM_CREATE when a window is made and WM_DESTROY then WM_NCDESTROY when it is
 * destroyed, as Windows does. Errors are left in errno, where .NET looks for the last error on
 * Linux. Nothing is drawn: every window behaves as a message-only one. */
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define WM_CREATE 0x0001
#define WM_DESTROY 0x0002
#define WM_NCDESTROY 0x0082
#define ERROR_INVALID_WINDOW_HANDLE 1400
#define ERROR_CLASS_ALREADY_EXISTS 1410
#define ERROR_CLASS_DOES_NOT_EXIST 1411
#define ERROR_CLASS_HAS_WINDOWS 1412
#define MAX_CLASSES 64
#define MAX_WINDOWS 256

typedef intptr_t (*window_procedure)(intptr_t hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam);

typedef struct {
	uint32_t style;
	window_procedure procedure;
	int32_t class_extra;
	int32_t window_extra;
	intptr_t instance;
	intptr_t icon;
	intptr_t cursor;
	intptr_t background;
	const uint16_t *menu_name;
	const uint16_t *class_name;
} window_class;

typedef struct {
	void *create_params;
	intptr_t instance;
	intptr_t menu;
	intptr_t parent;
	int32_t height, width, y, x;
	int32_t style;
	const uint16_t *name;
	const uint16_t *class_name;
	uint32_t ex_style;
} create_struct;

static struct { uint16_t *name; window_procedure procedure; int windows; } classes[MAX_CLASSES];
static struct { intptr_t hwnd; int class_index; } windows[MAX_WINDOWS];
static intptr_t next_hwnd = 0x10000;

static int same_name(const uint16_t *a, const uint16_t *b)
{
	while (*a && *a == *b) { a++; b++; }
	return *a == *b;
}

static int find_class(const uint16_t *name)
{
	for (int i = 0; i < MAX_CLASSES; i++)
		if (classes[i].name && same_name(classes[i].name, name)) return i;
	return -1;
}

static int find_window(intptr_t hwnd)
{
	for (int i = 0; i < MAX_WINDOWS; i++)
		if (hwnd && windows[i].hwnd == hwnd) return i;
	return -1;
}

uint16_t RegisterClass(const window_class *wc)
{
	if (find_class(wc->class_name) >= 0) { errno = ERROR_CLASS_ALREADY_EXISTS; return 0; }
	for (int i = 0; i < MAX_CLASSES; i++) {
		if (classes[i].name) continue;
		size_t length = 0;
		while (wc->class_name[length]) length++;
		classes[i].name = malloc((length + 1) * sizeof(uint16_t));
		memcpy(classes[i].name, wc->class_name, (length + 1) * sizeof(uint16_t));
		classes[i].procedure = wc->procedure;
		classes[i].windows = 0;
		return (uint16_t)(0xC000 + i);
	}
	errno = ERROR_CLASS_DOES_NOT_EXIST;
	return 0;
}

int32_t UnregisterClass(const uint16_t *name, intptr_t instance)
{
	int i = find_class(name);
	if (i < 0) { errno = ERROR_CLASS_DOES_NOT_EXIST; return 0; }
	if (classes[i].windows > 0) { errno = ERROR_CLASS_HAS_WINDOWS; return 0; }
	free(classes[i].name);
	classes[i].name = NULL;
	return 1;
}

intptr_t DefWindowProc(intptr_t hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam)
{
	return 0;
}

int32_t DestroyWindow(intptr_t hwnd)
{
	int w = find_window(hwnd);
	if (w < 0) { errno = ERROR_INVALID_WINDOW_HANDLE; return 0; }
	window_procedure procedure = classes[windows[w].class_index].procedure;
	procedure(hwnd, WM_DESTROY, 0, 0);
	procedure(hwnd, WM_NCDESTROY, 0, 0);
	classes[windows[w].class_index].windows--;
	windows[w].hwnd = 0;
	return 1;
}

intptr_t CreateWindowEx(uint32_t ex_style, const uint16_t *class_name, const uint16_t *name, uint32_t style, int32_t x, int32_t y, int32_t width, int32_t height, intptr_t parent, intptr_t menu, intptr_t instance, void *param)
{
	int c = find_class(class_name);
	if (c < 0) { errno = ERROR_CLASS_DOES_NOT_EXIST; return 0; }
	int w;
	for (w = 0; w < MAX_WINDOWS && windows[w].hwnd; w++) {}
	if (w == MAX_WINDOWS) { errno = ERROR_INVALID_WINDOW_HANDLE; return 0; }
	intptr_t hwnd = next_hwnd++;
	windows[w].hwnd = hwnd;
	windows[w].class_index = c;
	classes[c].windows++;
	create_struct create = { param, instance, menu, parent, height, width, y, x, (int32_t)style, name, class_name, ex_style };
	if (classes[c].procedure(hwnd, WM_CREATE, 0, (intptr_t)&create) == -1) {
		DestroyWindow(hwnd);
		return 0;
	}
	return hwnd;
}
