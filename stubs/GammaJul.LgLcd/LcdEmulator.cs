// Part of the stand-in for the LCD Manager: the window that plays the monochrome device, on a
// thread of its own.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

namespace GammaJul.LgLcd {

    internal class LcdEmulator : Form {

        private const int scale = 4;

        private readonly PictureBox screen = new PictureBox { Size = new Size(LcdDevice.Width * scale, LcdDevice.Height * scale), BorderStyle = BorderStyle.FixedSingle };

        private Thread thread;

        private LcdEmulator(LcdApplet applet, string name) {
            Text = name;
            AutoSize = true;
            FlowLayoutPanel panel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            panel.Controls.Add(screen);
            panel.SetFlowBreak(screen, true);
            for (int i = 0; i < 4; i++) {
                LcdSoftButtons button = (LcdSoftButtons) (1 << i);
                Button control = new Button { Text = button.ToString() };
                control.Click += (sender, e) => Device?.Press(button);
                panel.Controls.Add(control);
            }
            panel.Controls.Add(Box("enabled", applet.Enable));
            panel.Controls.Add(Box("attached", applet.Attach));
            panel.Controls.Add(Box("connected", applet.Reconnect));
            Controls.Add(panel);
        }

        internal LcdDevice Device { get; set; }

        /// <summary>
        /// Opens the window and returns once it is shown.
        /// </summary>
        internal static LcdEmulator Open(LcdApplet applet, string name) {
            LcdEmulator window = null;
            using (ManualResetEventSlim shown = new ManualResetEventSlim()) {
                Thread thread = new Thread(() => {
                    window = new LcdEmulator(applet, name) { thread = Thread.CurrentThread };
                    window.Load += (sender, e) => shown.Set();
                    Application.Run(window);
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                shown.Wait();
            }
            return window;
        }

        /// <summary>
        /// Shows a copy of the frame, scaled up with its pixels kept sharp.
        /// </summary>
        internal void Show(Bitmap frame) {
            Bitmap image = new Bitmap(screen.Width, screen.Height);
            using (Graphics graphics = Graphics.FromImage(image)) {
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                graphics.DrawImage(frame, 0, 0, image.Width, image.Height);
            }
            BeginInvoke((Action) (() => {
                screen.Image?.Dispose();
                screen.Image = image;
            }));
        }

        /// <summary>
        /// Closes the window and waits for its thread to end.
        /// </summary>
        internal void Shut() {
            BeginInvoke((Action) Close);
            thread.Join();
        }

        private static CheckBox Box(string text, Action<bool> changed) {
            CheckBox box = new CheckBox { Text = text, Checked = true, AutoSize = true };
            box.CheckedChanged += (sender, e) => changed(box.Checked);
            return box;
        }

    }

}
