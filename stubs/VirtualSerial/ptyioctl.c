/*
 * Stand-in for the serial hardware's modem lines: an LD_PRELOAD library that lets Mono's
 * SerialPort open a pseudo-terminal (the virtual null-modem links of virtual-ports.sh).
 * Mono always reads and sets the modem lines (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC), which a
 * pty refuses with ENOTTY; those four calls are answered with success (no lines set). Every
 * other call, and every call that does not fail with ENOTTY, is left to the real ioctl.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list args;
	void *argument;
	int result;

	va_start(args, request);
	argument = va_arg(args, void *);
	va_end(args);

	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *)) dlsym(RTLD_NEXT, "ioctl");

	result = real_ioctl(fd, request, argument);
	if (result == -1 && errno == ENOTTY &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET && argument)
			*(int *) argument = 0;
		errno = 0;
		return 0;
	}
	return result;
}
