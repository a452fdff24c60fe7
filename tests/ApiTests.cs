/*
 * Tests ZuneLcdApi against the scripted Player, which reads its commands from Console input and
 * its playlist from the file named in ZUNE_PLAYLIST. The constructor subscribes to every public
 * event of the API, and each handler appends that event's name to the raised queue. Each step goes
 * through Expect: it swaps in an empty queue, runs a command, then polls until the expected event
 * name has arrived and the API's state agrees. Launch creates a new Player before each
 * zune.Launch, and Dispose closes the API after every test.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Xunit;
using ZentaBex.ZuneLcd.Api;

namespace ZentaBex.ZuneLcd.Tests {

    public class ApiTests : IDisposable {

        private readonly ZuneLcdApi zune = new ZuneLcdApi();
        /// <summary>
        /// Not readonly because Expect replaces the queue; the handlers read this field on every
        /// call, so they always append to the current queue.
        /// </summary>
        private ConcurrentQueue<string> raised = new ConcurrentQueue<string>();
        private Player player;

        public ApiTests() {
            foreach (EventInfo info in typeof(ZuneLcdApi).GetEvents()) {
                // The foreach variable is fresh on each pass, so every handler records the name of
                // its own event.
                info.AddEventHandler(zune, new EventHandler((sender, e) => raised.Enqueue(info.Name)));
            }
        }

        public void Dispose() => zune.Close();

        [Fact]
        public void LaunchReadyCloseAndLaunchAgain() {
            Launch(Player.Robots);
            // Launch's Expect emptied the queue before launching, so these are the first four
            // events of the launch, in the order they were raised.
            Assert.Equal(new[] { "PlayerStatusChanged", "Starting", "PlayerStatusChanged", "Ready" }, raised.Take(4));
            Expect(zune.Close, "Closed", () => !zune.IsReady && zune.PlayerState == PlayerState.Closed);

            Launch(Player.Robots);
            // Typing close makes the player shut itself down, and the API must still notice it and
            // raise Closed.
            Expect(() => player.Type("close"), "Closed", () => !zune.IsReady);
        }

        [Fact]
        public void CommandsReachThePlayerAndComeBack() {
            // Two tracks give Forward and Back somewhere to move.
            Launch(Player.Robots, Player.Video);
            Expect(zune.Play, "TrackStatusChanged", () => zune.TrackState == TrackState.Playing);
            Expect(zune.ToggleFastForward, "FastForwardChanged", () => zune.FastForwarding);
            Expect(zune.Pause, "TrackStatusChanged", () => zune.TrackState == TrackState.Paused);
            Expect(() => zune.SeekToPosition(60), "TrackPositionChanged", () => zune.CurrentTrack.Position == TimeSpan.FromSeconds(60));
            Expect(zune.Forward, "TrackChanged", () => zune.CurrentTrack.Index == 1);
            Expect(zune.Back, "TrackChanged", () => zune.CurrentTrack.Index == 0);
            Expect(zune.Stop, "TrackStatusChanged", () => zune.TrackState == TrackState.Stopped);
            // The player is asked for 150, and the test expects the volume to read back capped at
            // 100.
            Expect(() => zune.Volume = 150, "VolumeChanged", () => zune.Volume == 100);
            // Each toggle must return true here and also raise its event.
            Expect(() => Assert.True(zune.ToggleMute()), "MuteChanged", () => zune.Muted);
            Expect(() => Assert.True(zune.ToggleRepeat()), "RepeatChanged", () => zune.Repeating);
            Expect(() => Assert.True(zune.ToggleShuffle()), "ShuffleChanged", () => zune.Shuffling);
            Expect(() => zune.ShowInTaskbar = false, "WindowStatusChanged", () => !zune.ShowInTaskbar);
        }

        [Fact]
        public void TrackAndStatesFollowThePlayer() {
            Launch(Player.Robots, Player.Video);
            Track track = zune.CurrentTrack;
            // Robots lasts 371 s, which is 6 min 11 s and so shows as "6:11"; the first track has
            // index 0.
            Assert.Equal(new object[] { "Kraftwerk", "The Man-Machine", "The Robots", 1978, 0, "6:11", "file:///robots.mp3", "/covers/robots.jpg" },
                new object[] { track.Artist, track.Album, track.Title, track.ReleaseYear, track.Index, track.DurationFormat, track.Uri, track.CoverUrl });
            // TrackCount is 2 because the playlist has two lines.
            Assert.Equal(new object[] { 2, TrackType.Music, PlayerState.Ready, TrackState.Stopped },
                new object[] { zune.TrackCount, zune.TrackType, zune.PlayerState, zune.TrackState });

            Expect(zune.Play, "TrackPositionChanged", () => zune.CurrentTrack.Position > TimeSpan.Zero);
            Expect(() => player.Type("minimize"), "WindowStatusChanged", () => zune.WindowState == WindowState.Minimized);
            // Moving from the Music track to the Video track raises TrackTypeChanged.
            Expect(() => player.Type("next"), "TrackTypeChanged", () => zune.TrackType == TrackType.Video && zune.CurrentTrack.Title == "A Video");
        }

        [Fact]
        public void TimesShowHoursFromAnHourOn() {
            Launch(Player.Video);
            // 3725 s is 1 h 2 min 5 s, so the duration shows as "1:02:05", with minutes padded to
            // two digits once hours are shown.
            Assert.Equal("1:02:05", zune.CurrentTrack.DurationFormat);
            Assert.Equal("0:00", zune.CurrentTrack.PositionFormat);
            // 3599 s stays below an hour and shows as "59:59"; 3600 s is the first value that
            // gains an hour part.
            Expect(() => zune.SeekToPosition(3599), "TrackPositionChanged", () => zune.CurrentTrack.PositionFormat == "59:59");
            Expect(() => zune.SeekToPosition(3600), "TrackPositionChanged", () => zune.CurrentTrack.PositionFormat == "1:00:00");
        }

        [Fact]
        public void RatingCyclesAndIsShownOnEachNewTrack() {
            // The first track's rating differs from the Invalid shown before any track.
            Launch(Player.Robots, Player.Video);
            Player.WaitFor(() => raised.Contains("TrackRatingChanged"));
            foreach (TrackRating rating in new[] { TrackRating.Like, TrackRating.DontLike, TrackRating.Unrated }) {
                // From Unrated, each toggle moves to the next rating: Like, then DontLike, then
                // back to Unrated.
                Expect(zune.CurrentTrack.ToggleRating, "TrackRatingChanged", () => zune.CurrentTrack.Rating == rating);
            }

            // The Video track reports Invalid, and reaching it raises TrackRatingChanged.
            Expect(zune.Forward, "TrackRatingChanged", () => zune.CurrentTrack.Rating == TrackRating.Invalid);
            zune.CurrentTrack.ToggleRating();
            Expect(() => player.Type("minimize"), "WindowStatusChanged", () => true);
            // By the time the minimize event has come back, the toggle on the Invalid track must
            // not have raised a rating event.
            Assert.DoesNotContain("TrackRatingChanged", raised);
        }

        [Fact]
        public void CommandsWaitForThePlayer() {
            zune.Play();
            zune.Volume = 20;
            zune.ToggleMute();
            // Commands sent before Launch raise no events.
            Assert.Empty(raised);

            Launch(Player.Robots);
            // After launch the player still has its defaults (volume 50, unmuted, stopped), so the
            // earlier commands had no effect; 50f is boxed as a float to match the type of Volume.
            Assert.Equal(new object[] { 50f, false, TrackState.Stopped }, new object[] { zune.Volume, zune.Muted, zune.TrackState });
        }

        /// <summary>
        /// Launches the player with the playlist and waits for its first track.
        /// </summary>
        private void Launch(params string[] playlist) {
            player = new Player(playlist);
            Expect(zune.Launch, "TrackChanged", () => zune.IsReady);
        }

        /// <summary>
        /// Runs the command, then waits for the event and for what it tells of.
        /// </summary>
        private void Expect(Action command, string name, Func<bool> holds) {
            // A fresh queue means earlier events with the same name can't satisfy this wait.
            raised = new ConcurrentQueue<string>();
            command();
            // Both the event and the state must be seen, and WaitFor fails the test after five
            // seconds.
            Player.WaitFor(() => raised.Contains(name) && holds());
        }

    }

}
