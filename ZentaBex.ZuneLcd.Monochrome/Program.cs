/*
 * Connects an LCD applet and blocks the main thread until a monochrome device arrives. It then
 * redraws that device about 30 times a second until an exit flag is set, and afterwards disposes
 * of everything. On the first arrival it opens the device, builds the page and launches the player
 * API; its events copy player state onto the page. Later arrivals reopen the same device. The main
 * thread and the event handlers share two volatile flags and one auto-reset event, and soft-button
 * presses become player toggle commands.
 */
using GammaJul.LgLcd;
using System;
using System.Threading;
using ZentaBex.ZuneLcd.Api;

namespace ZentaBex.ZuneLcd.Monochrome {

    internal class Program {

        /// <summary>
        /// Blocks the main thread until a monochrome device arrives or the connection is disrupted;
        /// the applet event handlers also wait on it while the device is gone or the applet is disabled.
        /// </summary>
        private static readonly AutoResetEvent waitAre = new AutoResetEvent(false);

        /// <summary>
        /// These flags are written by event handlers and read by the main loop, which checks them
        /// once per pass.
        /// </summary>
        private static volatile bool deviceArrived = false;
        private static volatile bool mustExit = false;

        /// <summary>
        /// The player handlers use mainPage without null checks. They rely on the page being built
        /// before Launch is called.
        /// </summary>
        private static MainPage mainPage;
        private static ZuneLcdApi zune;

        [MTAThread]
        internal static void Main() {

            LcdApplet applet = new LcdApplet("Zune LCD (Monochrome)", LcdAppletCapabilities.Monochrome, false);
            applet.DeviceArrival += new EventHandler<LcdDeviceTypeEventArgs>(applet_DeviceArrival);
            applet.DeviceRemoval += new EventHandler<LcdDeviceTypeEventArgs>(applet_DeviceRemoval);
            applet.IsEnabledChanged += new EventHandler(applet_IsEnabledChanged);
            applet.ConnectionDisrupted += new EventHandler(applet_ConnectionDisrupted);
            // The handlers are attached first, so any arrival or disruption raised once connected
            // reaches them.
            applet.Connect();
            // If this wakes because the connection was disrupted, the loop body still runs once.
            // deviceArrived is false and device is null, so it only sleeps once and then exits.
            waitAre.WaitOne();

            LcdDeviceMonochrome device = null;
            // One thirtieth of a second is about 33 ms, which is added after each draw.
            TimeSpan loopSleep = TimeSpan.FromSeconds(1 / 30d);
            do {

                if (deviceArrived) {
                    // This branch runs only on the first arrival. Every player event is subscribed
                    // before Launch so none raised during startup is missed.
                    if (device == null) {
                        device = (LcdDeviceMonochrome) applet.OpenDeviceByType(LcdDeviceType.Monochrome);
                        device.SoftButtonsChanged += new EventHandler<LcdSoftButtonsEventArgs>(device_SoftButtonsChanged);
                        mainPage = new MainPage(device);
                        device.Pages.Add(mainPage);
                        device.CurrentPage = mainPage;
                        zune = new ZuneLcdApi();
                        zune.Starting += new EventHandler(zune_Starting);
                        zune.Ready += new EventHandler(zune_Ready);
                        zune.Closed += new EventHandler(zune_Closed);
                        zune.TrackChanged += new EventHandler(zune_TrackChanged);
                        zune.TrackPositionChanged += new EventHandler(zune_TrackPositionChanged);
                        zune.TrackStatusChanged += new EventHandler(zune_TrackStatusChanged);
                        zune.TrackRatingChanged += new EventHandler(zune_TrackRatingChanged);
                        zune.FastForwardChanged += new EventHandler(zune_FastForwardChanged);
                        zune.VolumeChanged += new EventHandler(zune_VolumeChanged);
                        zune.MuteChanged += new EventHandler(zune_MuteChanged);
                        zune.RepeatChanged += new EventHandler(zune_RepeatChanged);
                        zune.ShuffleChanged += new EventHandler(zune_ShuffleChanged);
                        zune.Launch();
                    }
                    else {
                        // Later arrivals reuse the same device object, page and player, so the
                        // player is never launched twice.
                        device.ReOpen();
                    }
                    deviceArrived = false;
                }

                // Drawing is skipped while the applet is disabled or before any device is open.
                if (applet.IsEnabled && device != null && !device.IsDisposed) {
                    device.DoUpdateAndDraw();
                }

                Thread.Sleep(loopSleep);

            } while (!mustExit);

            // cleanup
            if (device != null) {
                // The page is disposed before the device whose Pages collection holds it.
                if (mainPage != null) {
                    mainPage.Dispose();
                }
                device.Dispose();
            }
            // After a disruption the applet may already be disconnected, hence the check.
            if (applet.IsConnected) {
                applet.Disconnect();
            }
            applet.Dispose();

        }

        private static void applet_DeviceArrival(object sender, LcdDeviceTypeEventArgs e) {
            // Arrivals of other device types are ignored, so they neither set the flag nor wake
            // the main thread.
            if (e.DeviceType == LcdDeviceType.Monochrome) {
                deviceArrived = true;
                waitAre.Set();
            }
        }

        /// <summary>
        /// This blocks the thread raising the removal until the event is next signalled by an
        /// arrival, enable or disruption. Each signal releases one waiter.
        /// </summary>
        private static void applet_DeviceRemoval(object sender, LcdDeviceTypeEventArgs e) => waitAre.WaitOne();

        private static void applet_IsEnabledChanged(object sender, EventArgs e) {
            LcdApplet applet = (LcdApplet) sender;
            // Enabling signals the event; disabling blocks this handler's thread until the next
            // signal.
            if (applet.IsEnabled) waitAre.Set(); else waitAre.WaitOne();
        }

        /// <summary>
        /// Ends the main loop, waking it if no device has arrived yet: the connection is gone.
        /// </summary>
        private static void applet_ConnectionDisrupted(object sender, EventArgs e) {
            mustExit = true;
            // This wakes the main thread if it is still waiting for a first device, or releases
            // one blocked handler.
            waitAre.Set();
        }

        private static void device_SoftButtonsChanged(object sender, LcdSoftButtonsEventArgs e) {
            // Presses are ignored until the player reports ready.
            if (!zune.IsReady) return;
            // The value is matched against single buttons. Pressing two buttons together, e.g.
            // Button0 with Button1, matches no case and does nothing.
            switch (e.SoftButtons) {
                case LcdSoftButtons.Button0: zune.CurrentTrack?.ToggleRating(); break;
                case LcdSoftButtons.Button1: zune.ToggleRepeat(); break;
                case LcdSoftButtons.Button2: zune.ToggleShuffle(); break;
                case LcdSoftButtons.Button3: zune.ToggleMute(); break;
                default: break;
            }
        }

        private static void zune_Starting(object sender, EventArgs e) {
        }

        /// <summary>
        /// Only volume, mute, repeat and shuffle are set here. Rating and play state wait for their
        /// own events.
        /// </summary>
        private static void zune_Ready(object sender, EventArgs e) {
            mainPage.Volume.Value = (int) zune.Volume;
            mainPage.SetMute(zune.Muted);
            mainPage.SetRepeat(zune.Repeating);
            mainPage.SetShuffle(zune.Shuffling);
        }

        /// <summary>
        /// Closing the player ends the main loop, so cleanup runs within one pass.
        /// </summary>
        private static void zune_Closed(object sender, EventArgs e) => mustExit = true;

        private static void zune_TrackChanged(object sender, EventArgs e) {
            mainPage.Line1.Text = zune.CurrentTrack.Artist;
            mainPage.Line2.Text = zune.CurrentTrack.Title;
            mainPage.Duration.Text = zune.CurrentTrack.DurationFormat;
        }

        /// <summary>
        /// The cast binds before the multiply, so fractional seconds are dropped first. For
        /// example, 90.7 s of 240 s gives 90 * 100 / 240, which is 37 after integer division. A
        /// duration under one second gives 0 and skips the division.
        /// </summary>
        private static void zune_TrackPositionChanged(object sender, EventArgs e) {
            mainPage.Position.Text = zune.CurrentTrack.PositionFormat;
            int durationSeconds = (int) zune.CurrentTrack.Duration.TotalSeconds;
            if (durationSeconds > 0) mainPage.Progress.Value = (int) zune.CurrentTrack.Position.TotalSeconds * 100 / durationSeconds;
            else mainPage.Progress.Value = 0;
        }

        private static void zune_TrackStatusChanged(object sender, EventArgs e) {
            // Paused shows Pause; any state other than Playing or Paused shows Stop.
            switch (zune.TrackState) {
                case TrackState.Playing:
                    mainPage.SetTrackStateIcon(zune.FastForwarding ? Icons.FastForward : Icons.Play);
                    break;
                case TrackState.Paused:
                    mainPage.SetTrackStateIcon(Icons.Pause);
                    break;
                default:
                    mainPage.SetTrackStateIcon(Icons.Stop);
                    break;
            }
        }

        private static void zune_TrackRatingChanged(object sender, EventArgs e) => mainPage.SetTrackRating(zune.CurrentTrack.Rating);

        /// <summary>
        /// This picks from the same pair as the Playing case above and does not read TrackState.
        /// </summary>
        private static void zune_FastForwardChanged(object sender, EventArgs e) => mainPage.SetTrackStateIcon(zune.FastForwarding ? Icons.FastForward : Icons.Play);

        /// <summary>
        /// The fractional part of the volume is dropped before it is written to the 0 to 100 bar.
        /// </summary>
        private static void zune_VolumeChanged(object sender, EventArgs e) => mainPage.Volume.Value = (int) zune.Volume;

        private static void zune_MuteChanged(object sender, EventArgs e) => mainPage.SetMute(zune.Muted);

        private static void zune_RepeatChanged(object sender, EventArgs e) => mainPage.SetRepeat(zune.Repeating);

        private static void zune_ShuffleChanged(object sender, EventArgs e) => mainPage.SetShuffle(zune.Shuffling);

    }

}
