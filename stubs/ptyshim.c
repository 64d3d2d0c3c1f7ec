/*
 * Stand-in for the modem lines (DTR, RTS, CTS, ...) of a serial port, on a pty pair made by socat.
 * Mono's SerialPort asks the port for its modem lines when it opens it and when DtrEnable / RtsEnable change;
 * a pty has none, the ioctl fails with ENOTTY ("Inappropriate ioctl for device") and Open throws.
 * Preloaded (LD_PRELOAD=stubs/ptyshim.so), this ioctl calls the real one and, where TIOCMGET, TIOCMSET,
 * TIOCMBIS or TIOCMBIC fail, answers success (TIOCMGET: no line set). Every other call is the real one.
 * Build: gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *) = 0;
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return ret;
}
