/*
 * Stand-in for a USB serial driver's modem lines, loaded with LD_PRELOAD: not a driver.
 * A pseudo-terminal refuses TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC, which Mono's
 * SerialPort.Open() uses to set DTR and RTS; for a terminal that refuses them this keeps
 * the lines as a driver would. Every other call is passed through.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int lines = TIOCM_DSR | TIOCM_CTS | TIOCM_CAR;

int ioctl(int fd, unsigned long request, ...)
{
	static int (*next)(int, unsigned long, ...);
	va_list ap;
	int *arg, rc;

	va_start(ap, request);
	arg = va_arg(ap, int *);
	va_end(ap);
	if (!next)
		next = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	rc = next(fd, request, arg);
	if (rc == 0 || errno != ENOTTY || !isatty(fd))
		return rc;
	switch (request) {
	case TIOCMGET: *arg = lines; break;
	case TIOCMSET: lines = *arg; break;
	case TIOCMBIS: lines |= *arg; break;
	case TIOCMBIC: lines &= ~*arg; break;
	default: return rc;
	}
	return 0;
}
