/* Stand-in for the kernel32 functions that NativeController calls, built into libkernel32.so:
 * CreateFileW opens a plain file (or a pipe) as the HID device, ReadFileEx reads one report of the
 * size asked, or leaves the read pending while a pipe has no data yet, and queues its completion
 * routine, which SleepEx runs during an alertable wait as Windows does; a report cut short by the
 * end of the file completes as failed. CancelIo makes pending reads complete as aborted, and
 * CloseHandle closes the file. The end of the file means the device has gone. Errors are left in errno, where .NET looks for the last error on
 * Linux. One completion queue serves every thread. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_HANDLE_EOF 38
#define ERROR_OPERATION_ABORTED 995
#define ERROR_DEVICE_NOT_CONNECTED 1167
#define MAX_HANDLES 64
#define MAX_PENDING 64

typedef void (*completion_routine)(uint32_t error, uint32_t bytes, void *overlapped);

struct completion {
	intptr_t handle;
	uint32_t error;
	uint32_t bytes;
	void *overlapped;
	completion_routine routine;
	void *buffer;
	uint32_t size;
	int done;
};

static int files[MAX_HANDLES]; /* fd + 1 of each handle; 0 for a free slot */
static struct completion pending[MAX_PENDING];
static int pending_count;

static int fd_of(intptr_t handle)
{
	if (handle < 1 || handle > MAX_HANDLES || files[handle - 1] == 0) return -1;
	return files[handle - 1] - 1;
}

/* The path arrives as UTF-16; the file system takes UTF-8. */
static char *to_utf8(const uint16_t *text)
{
	size_t length = 0;
	while (text[length]) length++;
	char *out = malloc(length * 3 + 1), *p = out;
	for (size_t i = 0; i < length; i++) {
		uint32_t c = text[i];
		if (c >= 0xD800 && c < 0xDC00 && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
		if (c < 0x80) *p++ = (char)c;
		else if (c < 0x800) { *p++ = (char)(0xC0 | c >> 6); *p++ = (char)(0x80 | (c & 0x3F)); }
		else if (c < 0x10000) { *p++ = (char)(0xE0 | c >> 12); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
		else { *p++ = (char)(0xF0 | c >> 18); *p++ = (char)(0x80 | (c >> 12 & 0x3F)); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
	}
	*p = 0;
	return out;
}

intptr_t CreateFileW(const uint16_t *name, uint32_t access, int32_t share, void *security, int32_t creation, int32_t flags, int32_t template_file)
{
	char *path = to_utf8(name);
	int fd = open(path, O_RDONLY | O_NONBLOCK);
	free(path);
	for (int i = 0; fd >= 0 && i < MAX_HANDLES; i++) {
		if (files[i] == 0) { files[i] = fd + 1; return i + 1; }
	}
	if (fd >= 0) close(fd);
	errno = ERROR_FILE_NOT_FOUND;
	return -1;
}

/* Reads one report into a queued read: done when data or the end of the file came, or when the
 * device has none yet (a pipe whose writer has not written), left pending for a later try. */
static void try_read(struct completion *request)
{
	ssize_t count = read(fd_of(request->handle), request->buffer, request->size);
	if (count < 0 && errno == EAGAIN) return;
	request->done = 1;
	request->bytes = count > 0 ? (uint32_t)count : 0;
	request->error = count <= 0 ? ERROR_DEVICE_NOT_CONNECTED : (uint32_t)count < request->size ? ERROR_HANDLE_EOF : 0;
}

int32_t ReadFileEx(intptr_t handle, void *buffer, uint32_t size, void *overlapped, completion_routine routine)
{
	if (fd_of(handle) < 0 || pending_count == MAX_PENDING) { errno = ERROR_INVALID_HANDLE; return 0; }
	struct completion request = { handle, 0, 0, overlapped, routine, buffer, size, 0 };
	try_read(&request);
	if (request.done && request.bytes == 0) { errno = ERROR_DEVICE_NOT_CONNECTED; return 0; }
	pending[pending_count++] = request;
	return 1;
}

uint32_t SleepEx(uint32_t milliseconds, int32_t alertable)
{
	if (!alertable) { usleep(milliseconds * 1000); return 0; }
	struct completion done[MAX_PENDING];
	int count = 0, left = 0;
	for (int i = 0; i < pending_count; i++) {
		if (!pending[i].done) try_read(&pending[i]);
		if (pending[i].done) done[count++] = pending[i];
		else pending[left++] = pending[i];
	}
	pending_count = left;
	for (int i = 0; i < count; i++) done[i].routine(done[i].error, done[i].bytes, done[i].overlapped);
	if (count > 0) return 0xC0; /* WAIT_IO_COMPLETION */
	usleep(milliseconds * 1000);
	return 0;
}

int32_t CancelIo(intptr_t handle)
{
	if (fd_of(handle) < 0) { errno = ERROR_INVALID_HANDLE; return 0; }
	for (int i = 0; i < pending_count; i++) {
		if (pending[i].handle == handle) { pending[i].done = 1; pending[i].error = ERROR_OPERATION_ABORTED; pending[i].bytes = 0; }
	}
	return 1;
}

int32_t CloseHandle(intptr_t handle)
{
	int fd = fd_of(handle);
	if (fd < 0) { errno = ERROR_INVALID_HANDLE; return 0; }
	close(fd);
	files[handle - 1] = 0;
	return 1;
}
