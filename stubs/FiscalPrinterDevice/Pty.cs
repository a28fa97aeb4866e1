// Stand-in device plumbing: a pseudo-terminal pair opened through libc (posix_openpt), so that a
// driver's System.IO.Ports.SerialPort can open the slave side (/dev/pts/N) as its port while the
// stand-in device reads and answers on the master side. No socat needed.
using System;
using System.Runtime.InteropServices;

namespace FiscalPrinterDevice
{
    public class Pty : IDisposable
    {
        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const int TCSANOW = 0;

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, IntPtr termios);
        [DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int action, IntPtr termios);
        [DllImport("libc")] private static extern void cfmakeraw(IntPtr termios);

        private int master = -1;
        // The stand-in keeps the slave open too, so the master does not read EIO between a
        // driver's ClosePort and its next OpenPort.
        private int slave = -1;

        public string PortName { get; private set; }

        public Pty()
        {
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new InvalidOperationException("posix_openpt: " + Marshal.GetLastWin32Error());
            PortName = Marshal.PtrToStringAnsi(ptsname(master));
            slave = open(PortName, O_RDWR | O_NOCTTY);
            if (slave < 0)
                throw new InvalidOperationException("open " + PortName + ": " + Marshal.GetLastWin32Error());
            // Raw line discipline: no echo, no line buffering, bytes pass unchanged.
            IntPtr termios = Marshal.AllocHGlobal(256);
            try
            {
                tcgetattr(slave, termios);
                cfmakeraw(termios);
                tcsetattr(slave, TCSANOW, termios);
            }
            finally
            {
                Marshal.FreeHGlobal(termios);
            }
        }

        /// <summary>Blocks until the driver writes; returns the number of bytes, 0 when closed.</summary>
        public int Read(byte[] buffer)
        {
            long n = (long)read(master, buffer, (IntPtr)buffer.Length);
            return n < 0 ? 0 : (int)n;
        }

        public void Write(byte[] data)
        {
            write(master, data, (IntPtr)data.Length);
        }

        public void Dispose()
        {
            if (slave >= 0) close(slave);
            if (master >= 0) close(master);
            slave = master = -1;
        }
    }
}
