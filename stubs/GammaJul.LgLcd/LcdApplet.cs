// Stand-in for the LCD Manager and its monochrome device, which can't be had here: the applet
// attaches one 160x43 device whose frames show, scaled up, in an emulator window with the four
// soft buttons and boxes to disable the applet, detach the device or cut the connection. Only the
// members the applet program calls are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Threading;

namespace GammaJul.LgLcd {

    public enum LcdAppletCapabilities { Monochrome }

    public enum LcdDeviceType { Monochrome }

    [Flags]
    public enum LcdSoftButtons { None = 0, Button0 = 1, Button1 = 2, Button2 = 4, Button3 = 8 }

    public class LcdDeviceTypeEventArgs : EventArgs {
        public LcdDeviceTypeEventArgs(LcdDeviceType deviceType) => DeviceType = deviceType;
        public LcdDeviceType DeviceType { get; }
    }

    public class LcdSoftButtonsEventArgs : EventArgs {
        public LcdSoftButtonsEventArgs(LcdSoftButtons softButtons) => SoftButtons = softButtons;
        public LcdSoftButtons SoftButtons { get; }
    }

    public class LcdApplet : IDisposable {

        private readonly string name;
        private LcdEmulator window;

        public LcdApplet(string friendlyName, LcdAppletCapabilities capabilities, bool isAutoStartable) => name = friendlyName;

        public event EventHandler<LcdDeviceTypeEventArgs> DeviceArrival;
        public event EventHandler<LcdDeviceTypeEventArgs> DeviceRemoval;
        public event EventHandler IsEnabledChanged;
        public event EventHandler ConnectionDisrupted;

        public bool IsConnected { get; private set; }
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// Opens the emulator window and attaches its monochrome device.
        /// </summary>
        public void Connect() {
            window = LcdEmulator.Open(this, name);
            IsConnected = true;
            IsEnabled = true;
            Attach(true);
        }

        public void Disconnect() => IsConnected = false;

        public LcdDevice OpenDeviceByType(LcdDeviceType type) => new LcdDeviceMonochrome(window);

        public void Dispose() => window.Shut();

        internal void Enable(bool enabled) {
            IsEnabled = enabled;
            Raise(IsEnabledChanged, EventArgs.Empty);
        }

        /// <summary>
        /// Attaching raises DeviceArrival; detaching closes the open device and raises DeviceRemoval.
        /// </summary>
        internal void Attach(bool attached) {
            if (!attached) window.Device?.Dispose();
            Raise(attached ? DeviceArrival : DeviceRemoval, this, new LcdDeviceTypeEventArgs(LcdDeviceType.Monochrome));
        }

        /// <summary>
        /// Reconnecting raises DeviceArrival; a disruption closes the open device and raises
        /// ConnectionDisrupted.
        /// </summary>
        internal void Reconnect(bool connected) {
            IsConnected = connected;
            if (connected) Attach(true);
            else {
                window.Device?.Dispose();
                Raise(ConnectionDisrupted, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each event runs on a thread of its own, as the LCD Manager's callbacks do.
        /// </summary>
        internal static void Raise<T>(EventHandler<T> handler, object sender, T e) => new Thread(() => handler?.Invoke(sender, e)) { IsBackground = true }.Start();

        private void Raise(EventHandler handler, EventArgs e) => Raise((sender, args) => handler?.Invoke(sender, args), this, e);

    }

    public class LcdDevice : IDisposable {

        public const int Width = 160;
        public const int Height = 43;

        private readonly LcdEmulator window;
        private readonly Bitmap frame = new Bitmap(Width, Height);

        internal LcdDevice(LcdEmulator window) {
            this.window = window;
            window.Device = this;
        }

        public event EventHandler<LcdSoftButtonsEventArgs> SoftButtonsChanged;

        public List<LcdGdiPage> Pages { get; } = new List<LcdGdiPage>();
        public LcdGdiPage CurrentPage { get; set; }
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Draws the current page, black on white, and shows it on the device.
        /// </summary>
        public void DoUpdateAndDraw() {
            using (Graphics graphics = Graphics.FromImage(frame)) {
                graphics.Clear(Color.White);
                graphics.SmoothingMode = SmoothingMode.None;
                graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                CurrentPage?.Draw(graphics, new RectangleF(0, 0, Width, Height));
            }
            // Text comes out smoothed, so each pixel is made black or white.
            BitmapData data = frame.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int[] pixels = new int[Width * Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            for (int i = 0; i < pixels.Length; i++) pixels[i] = (Color.FromArgb(pixels[i]).GetBrightness() < 0.6f ? Color.Black : Color.White).ToArgb();
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            frame.UnlockBits(data);
            window.Show(frame);
        }

        public void ReOpen() => IsDisposed = false;

        public void Dispose() => IsDisposed = true;

        internal void Press(LcdSoftButtons buttons) {
            if (!IsDisposed) LcdApplet.Raise(SoftButtonsChanged, this, new LcdSoftButtonsEventArgs(buttons));
        }

    }

    public class LcdDeviceMonochrome : LcdDevice {
        internal LcdDeviceMonochrome(LcdEmulator window) : base(window) { }
    }

}
