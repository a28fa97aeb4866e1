/* Device stand-in helper: set_signal for Mono's SerialPort on a pseudo-terminal.
 * Mono 6.8 sets DTR and RTS through MonoPosixHelper's set_signal when it opens a port; on a
 * pseudo-terminal the modem-line ioctls fail with ENOTTY (Linux 5.13 and later), so the port
 * cannot be opened. This set_signal does the same for real serial ports and, where the device has
 * no modem lines (a pseudo-terminal), reports success without changing anything.
 * Signal codes are those of System.IO.Ports.SerialSignal: Cd 1, Cts 2, Dsr 4, Dtr 8, Rts 16. */
#include <errno.h>
#include <sys/ioctl.h>

static int kod(int signal)
{
    switch (signal) {
    case 1: return TIOCM_CAR;
    case 2: return TIOCM_CTS;
    case 4: return TIOCM_DSR;
    case 8: return TIOCM_DTR;
    case 16: return TIOCM_RTS;
    default: return 0;
    }
}

int set_signal(int fd, int signal, int value)
{
    int linie;
    if (ioctl(fd, TIOCMGET, &linie) == -1)
        return (errno == ENOTTY || errno == EINVAL) ? 1 : -1;
    if (value)
        linie |= kod(signal);
    else
        linie &= ~kod(signal);
    return ioctl(fd, TIOCMSET, &linie) == -1 ? -1 : 1;
}
