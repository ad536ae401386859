/*
 * Stand-in for the modem-control lines of a real serial port, so Mono's SerialPort can open a
 * pseudo-terminal (the serial device of the tests, made by socat). Mono's SerialPort.Open sets
 * DTR and RTS through ioctl TIOCMGET/TIOCMSET, which a pseudo-terminal refuses with ENOTTY
 * ("Inappropriate ioctl for device"). Loaded with LD_PRELOAD=.../libptyshim.so, this ioctl
 * answers those requests as a port with no lines raised would; every other call, and every
 * other failure, is the real ioctl's.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*realIoctl)(int, unsigned long, ...);
	va_list args;
	void *arg;
	int result;

	va_start(args, request);
	arg = va_arg(args, void *);
	va_end(args);
	if (realIoctl == NULL)
		realIoctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

	result = realIoctl(fd, request, arg);
	if (result == -1 && errno == ENOTTY &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET)
			*(int *)arg = 0;
		return 0;
	}
	return result;
}
