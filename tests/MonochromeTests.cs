/*
 * Runs the monochrome applet's Program.Main on its own thread, using the scripted Player and the
 * emulator window of the LCD. Program's and MainPage's private static and instance fields are read
 * and written through reflection. Tests drive the applet through typed player commands and through
 * Use, which presses emulator buttons or flips its check boxes. The static constructor installs
 * SameIcons, so every icon name yields one shared instance and icons can be compared by reference.
 * Start resets mustExit and waits for the player and the first frame. Dispose closes the player
 * and joins the thread, and Moving compares PNG snapshots of the screen taken 300 ms apart.
 */
using GammaJul.LgLcd;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZentaBex.ZuneLcd.Api;
using ZentaBex.ZuneLcd.Monochrome;

namespace ZentaBex.ZuneLcd.Tests {

    /// <summary>
    /// Runs the applet from Program.Main, with the player stand-in and the emulator window of the
    /// LCD stand-in, and reads what Program and its page hold.
    /// </summary>
    public class MonochromeTests : IDisposable {

        /// <summary>
        /// Finds private members, both static and instance ones.
        /// </summary>
        private const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        private Player player;
        private Thread applet;

        /// <summary>
        /// Replaces the resource manager that Icons reads from, before any test reads an icon, so
        /// Icons.X and the icon shown on the page are the same object.
        /// </summary>
        static MonochromeTests() => typeof(Icons).GetField("resourceMan", hidden).SetValue(null, new SameIcons());

        /// <summary>
        /// Closes the player if it still runs, and waits until it has, so that its Closed event
        /// can't end the next test's applet.
        /// </summary>
        public void Dispose() {
            // Skipped when a test already closed the player or never launched one.
            if (Zune?.IsReady == true) {
                using (ManualResetEventSlim closed = new ManualResetEventSlim()) {
                    // The handler is attached before close is typed so that the event can't be
                    // missed.
                    Zune.Closed += (sender, e) => closed.Set();
                    player.Type("close");
                    Assert.True(closed.Wait(TimeSpan.FromSeconds(10)));
                }
            }
            // A test that never started the applet has no thread to join.
            Assert.True(applet?.Join(TimeSpan.FromSeconds(10)) ?? true);
        }

        [Fact]
        public void StartShowsThePageAndLaunchesThePlayer() {
            Start();
            Assert.Equal("Zune LCD v0.3 beta", Page.Line1.Text);
            Assert.Equal("Copyright © ZentaBex 2010, 2011", Page.Line2.Text);
            Assert.Equal("Zune LCD (Monochrome)", Window.Text);
            // The player and page are ready before the emulator has drawn its first frame, so the
            // test waits for that too.
            Player.WaitFor(() => Screen.Image != null);
        }

        [Fact]
        public void TrackShowsArtistTitleAndDurationAndScrollsWhenWide() {
            Start(Player.Robots, Player.Wide);
            Player.WaitFor(() => Page.Line1.Text == "Kraftwerk" && Page.Line2.Text == "The Robots" && Page.Duration.Text == "6:11");
            // The Robots artist and title fit on the display, so the screen settles; the Wide
            // title, 95 s long and shown as "1:35", keeps scrolling.
            Player.WaitFor(() => !Moving());
            player.Type("next");
            Player.WaitFor(() => Page.Line2.Text == "A Title Much Wider Than The Display" && Page.Duration.Text == "1:35");
            Player.WaitFor(Moving);
        }

        [Fact]
        public void PositionShowsAsTimeAndWholeSecondPercent() {
            Start(Player.Robots);
            player.Type("seek 185.5");
            // The position shows whole seconds, 3:05. The percent uses whole seconds too: 185 /
            // 371 is 49.86, which is shown as 49, while 185.5 / 371 would have made exactly 50.
            Player.WaitFor(() => Page.Position.Text == "3:05" && Page.Progress.Value == 49);
        }

        [Fact]
        public void ProgressStaysEmptyForTracksUnderASecond() {
            Start(Player.Robots, Player.Blip);
            player.Type("seek 185.5");
            Player.WaitFor(() => Page.Progress.Value == 49);
            player.Type("next");
            // Blip lasts 0.5 s, which is zero whole seconds, so the progress must fall back to 0
            // instead of keeping 49.
            Player.WaitFor(() => Page.Line2.Text == "Blip" && Page.Progress.Value == 0);
        }

        [Fact]
        public void StateIconFollowsTrackStateAndFastForward() {
            Start(Player.Robots);
            Assert.Same(Icons.Stop, IconOf("trackStateIcon"));
            // While fast-forwarding, pausing shows Pause, and playing again brings back
            // FastForward rather than Play.
            foreach (var (command, icon) in new[] { ("play", Icons.Play), ("ff", Icons.FastForward), ("pause", Icons.Pause), ("play", Icons.FastForward), ("stop", Icons.Stop) }) {
                player.Type(command);
                Player.WaitFor(() => IconOf("trackStateIcon") == icon);
            }
        }

        [Fact]
        public void StatusIconsAndVolumeFollowThePlayer() {
            Start(Player.Robots);
            Player.WaitFor(() => Page.Volume.Value == 50 && IconOf("trackRatingIcon") == Icons.RatingUnrated);
            Assert.Equal(new[] { Icons.RepeatOff, Icons.ShuffleOff, Icons.MuteOff }, new[] { IconOf("repeatIcon"), IconOf("shuffleIcon"), IconOf("muteIcon") });
            // The commands are typed back to back, and only their combined result is awaited; rate
            // turns Unrated into Like.
            foreach (string command in new[] { "rate", "repeat", "shuffle", "mute", "volume 30" }) player.Type(command);
            Player.WaitFor(() => Page.Volume.Value == 30
                && new[] { Icons.RatingLike, Icons.RepeatOn, Icons.ShuffleOn, Icons.MuteOn }.SequenceEqual(new[] { IconOf("trackRatingIcon"), IconOf("repeatIcon"), IconOf("shuffleIcon"), IconOf("muteIcon") }));
        }

        [Fact]
        public void SoftButtonsToggleRatingRepeatShuffleAndMute() {
            Start(Player.Robots);
            // Buttons 0 to 3 toggle rating, repeat, shuffle and mute, in that order.
            foreach (string button in new[] { "Button0", "Button1", "Button2", "Button3" }) Use(button);
            Player.WaitFor(() => Zune.CurrentTrack.Rating == TrackRating.Like && Zune.Repeating && Zune.Shuffling && Zune.Muted);
        }

        [Fact]
        public void SoftButtonsWaitForThePlayerAndItsTrack() {
            MethodInfo pressed = typeof(Program).GetMethod("device_SoftButtonsChanged", hidden);
            object[] button0 = { null, new LcdSoftButtonsEventArgs(LcdSoftButtons.Button0) };
            typeof(Program).GetField("zune", hidden).SetValue(null, new ZuneLcdApi());
            // A press with a ZuneLcdApi that was never launched, then one with a ready player that
            // has no track. Reflection wraps any exception in a TargetInvocationException, so
            // either press throwing fails the test.
            pressed.Invoke(null, button0);
            Start();
            pressed.Invoke(null, button0);
        }

        [Fact]
        public void DrawingStopsWhileDetachedOrDisabledAndResumes() {
            Start(Player.Wide);
            // Unchecking attached, and then enabled, must stop the frames, and checking it again
            // must restart them.
            foreach (string box in new[] { "attached", "enabled" }) {
                Player.WaitFor(Moving);
                Use(box);
                Player.WaitFor(() => !Moving());
                Use(box);
            }
            Player.WaitFor(Moving);
        }

        [Theory]
        [InlineData("close")]
        [InlineData("connected")]
        public void ClosingThePlayerOrCuttingTheConnectionEndsTheApplet(string how) {
            Start(Player.Robots);
            if (how == "close") player.Type(how);
            else Use(how);
            Assert.True(applet.Join(TimeSpan.FromSeconds(10)));
            // Ending the applet must also leave no form open.
            Assert.Empty(Application.OpenForms);
        }

        private static ZuneLcdApi Zune => (ZuneLcdApi) typeof(Program).GetField("zune", hidden).GetValue(null);
        private static MainPage Page => (MainPage) typeof(Program).GetField("mainPage", hidden).GetValue(null);
        /// <summary>
        /// Assumes the emulator window is the only open form.
        /// </summary>
        private static Form Window => Application.OpenForms.Cast<Form>().Single();
        private static PictureBox Screen => Window.Controls[0].Controls.OfType<PictureBox>().Single();

        /// <summary>
        /// Runs Program.Main with the playlist until the player is ready with its first track and the
        /// emulator shows a frame.
        /// </summary>
        private void Start(params string[] playlist) {
            player = new Player(playlist);
            // A run ends with this set, and Program keeps it.
            typeof(Program).GetField("mustExit", hidden).SetValue(null, false);
            applet = new Thread(Program.Main);
            applet.Start();
            // With an empty playlist there is never a current track, so only readiness and a frame
            // are awaited.
            Player.WaitFor(() => Zune?.IsReady == true && (playlist.Length == 0 || Zune.CurrentTrack != null) && Screen.Image != null);
        }

        private static Icon IconOf(string field) => ((LcdGdiIcon) typeof(MainPage).GetField(field, hidden).GetValue(Page)).Icon;

        /// <summary>
        /// Clicks the emulator's button, or flips its check box, with that text.
        /// </summary>
        private static void Use(string text) => Window.Invoke((Action) (() => {
            // Runs through Invoke because the controls belong to the applet's thread.
            Control control = Window.Controls[0].Controls.Cast<Control>().Single(c => c.Text == text);
            if (control is CheckBox box) box.Checked = !box.Checked;
            else ((Button) control).PerformClick();
        }));

        /// <summary>
        /// Whether what the emulator shows changes within a third of a second.
        /// </summary>
        private static bool Moving() {
            byte[] before = Shown();
            Thread.Sleep(300);
            return !before.SequenceEqual(Shown());
        }

        private static byte[] Shown() {
            using (MemoryStream stream = new MemoryStream()) {
                // The image is saved on the window's thread, and its PNG bytes act as a snapshot
                // to compare.
                Window.Invoke((Action) (() => Screen.Image.Save(stream, ImageFormat.Png)));
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Hands out one instance of each icon, so that a test can tell which one the page shows.
        /// </summary>
        private class SameIcons : ResourceManager {

            /// <summary>
            /// Concurrent because the test thread and the applet thread can both ask for icons.
            /// </summary>
            private readonly ConcurrentDictionary<string, object> icons = new ConcurrentDictionary<string, object>();

            internal SameIcons() : base(typeof(Icons).FullName, typeof(Icons).Assembly) { }

            /// <summary>
            /// Under a race, base.GetObject may run twice, but GetOrAdd keeps one value per name,
            /// and every caller receives that value.
            /// </summary>
            public override object GetObject(string name, CultureInfo culture) => icons.GetOrAdd(name, key => base.GetObject(key, culture));

        }

    }

}
