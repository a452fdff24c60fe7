// Stand-in for the Zune software, a host program that can't be had here. It plays the playlist
// file named by ZUNE_PLAYLIST on its own thread and reports each change; what a user does in its
// window arrives as lines on standard input. Only the members the Api calls are here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Zune {

    public enum PlayerState { Closed, Starting, Ready }

    public enum TrackState { Stopped, Playing, Paused }

    public enum TrackType { None, Music, Video }

    /// <summary>
    /// Invalid is the rating of a track that can't be rated.
    /// </summary>
    public enum TrackRating { Unrated, Like, DontLike, Invalid }

    public enum WindowState { Normal, Minimized, Maximized }

    /// <summary>
    /// One line of the playlist: artist, album, title, year, duration in seconds, URI, cover path
    /// and type, tab-separated.
    /// </summary>
    public class Track {

        private readonly Player player;
        private TrackRating rating;

        internal Track(Player player, int index, string[] fields) {
            this.player = player;
            Index = index;
            Artist = fields[0];
            Album = fields[1];
            Title = fields[2];
            Year = int.Parse(fields[3], CultureInfo.InvariantCulture);
            Duration = TimeSpan.FromSeconds(double.Parse(fields[4], CultureInfo.InvariantCulture));
            Uri = fields[5];
            CoverPath = fields[6];
            Type = (TrackType) Enum.Parse(typeof(TrackType), fields[7], true);
            rating = Type == TrackType.Music ? TrackRating.Unrated : TrackRating.Invalid;
        }

        public int Index { get; }
        public string Artist { get; }
        public string Album { get; }
        public string Title { get; }
        public int Year { get; }
        public TimeSpan Duration { get; }
        public string Uri { get; }
        public string CoverPath { get; }
        public TrackType Type { get; }

        public TrackRating Rating {
            get => rating;
            set => player.Post(() => player.Set(ref rating, value));
        }

    }

    public class Player : INotifyPropertyChanged {

        private static readonly TimeSpan tick = TimeSpan.FromMilliseconds(200);
        /// <summary>How many times faster than real time the position moves while fast-forwarding.</summary>
        private const int fastForwardSpeed = 4;

        private readonly BlockingCollection<Action> commands = new BlockingCollection<Action>();
        private readonly List<Track> tracks = new List<Track>();
        private readonly Random random = new Random();

        private PlayerState state;
        private WindowState windowState;
        private bool showInTaskbar = true;
        private TrackState trackState;
        private TrackType trackType;
        private int trackCount;
        private Track currentTrack;
        private TimeSpan position;
        private bool fastForwarding;
        private float volume = 50;
        private bool muted;
        private bool repeating;
        private bool shuffling;

        public event PropertyChangedEventHandler PropertyChanged;

        public PlayerState State => state;
        public WindowState WindowState => windowState;
        public TrackState TrackState => trackState;
        public TrackType TrackType => trackType;
        public int TrackCount => trackCount;
        public Track CurrentTrack => currentTrack;
        public TimeSpan Position => position;

        public bool ShowInTaskbar {
            get => showInTaskbar;
            set => Post(() => Set(ref showInTaskbar, value));
        }

        public bool FastForwarding {
            get => fastForwarding;
            set => Post(() => Set(ref fastForwarding, value));
        }

        public float Volume {
            get => volume;
            set => Post(() => Set(ref volume, Math.Max(0, Math.Min(100, value))));
        }

        public bool Muted {
            get => muted;
            set => Post(() => Set(ref muted, value));
        }

        public bool Repeating {
            get => repeating;
            set => Post(() => Set(ref repeating, value));
        }

        public bool Shuffling {
            get => shuffling;
            set => Post(() => Set(ref shuffling, value));
        }

        public void Play() => PostForTrack(() => Set(ref trackState, TrackState.Playing, nameof(TrackState)));

        public void Pause() => PostForTrack(() => Set(ref trackState, TrackState.Paused, nameof(TrackState)));

        public void Stop() => PostForTrack(Halt);

        public void Next() => PostForTrack(Skip);

        public void Previous() => PostForTrack(() => Select(Math.Max(currentTrack.Index - 1, 0)));

        public void Seek(TimeSpan value) => PostForTrack(() => Set(ref position, value, nameof(Position)));

        public void Close() => Post(() => Set(ref state, PlayerState.Closed, nameof(State)));

        /// <summary>
        /// Runs the player on the calling thread until it is closed.
        /// </summary>
        public void Run() {
            Set(ref state, PlayerState.Starting, nameof(State));
            new Thread(Read) { IsBackground = true }.Start(Console.In);
            Set(ref state, PlayerState.Ready, nameof(State));
            Load(Environment.GetEnvironmentVariable("ZUNE_PLAYLIST"));
            DateTime last = DateTime.UtcNow;
            while (state != PlayerState.Closed) {
                if (commands.TryTake(out Action command, tick)) command();
                DateTime now = DateTime.UtcNow;
                if (trackState == TrackState.Playing) Advance(TimeSpan.FromTicks((now - last).Ticks * (fastForwarding ? fastForwardSpeed : 1)));
                last = now;
            }
        }

        internal void Post(Action command) => commands.Add(command);

        /// <summary>
        /// Sets the value and reports it when it changed.
        /// </summary>
        internal void Set<T>(ref T field, T value, [CallerMemberName] string name = null) {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Commands that need a track are dropped while the playlist has none.
        /// </summary>
        private void PostForTrack(Action command) => Post(() => { if (currentTrack != null) command(); });

        private void Load(string path) {
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path)) {
                if (line.Trim().Length > 0) tracks.Add(new Track(this, tracks.Count, line.Split('\t')));
            }
            Set(ref trackCount, tracks.Count, nameof(TrackCount));
            if (tracks.Count > 0) Select(0);
        }

        private void Select(int index) {
            Set(ref trackType, tracks[index].Type, nameof(TrackType));
            Set(ref currentTrack, tracks[index], nameof(CurrentTrack));
            Set(ref position, TimeSpan.Zero, nameof(Position));
        }

        /// <summary>
        /// Goes on to the next track, or a random other one when shuffling; after the last it starts
        /// over when repeating, else it stops.
        /// </summary>
        private void Skip() {
            int index = shuffling && tracks.Count > 1 ? (currentTrack.Index + random.Next(1, tracks.Count)) % tracks.Count : currentTrack.Index + 1;
            if (index < tracks.Count) Select(index);
            else if (repeating) Select(0);
            else Halt();
        }

        private void Halt() {
            Set(ref trackState, TrackState.Stopped, nameof(TrackState));
            Set(ref position, TimeSpan.Zero, nameof(Position));
        }

        private void Advance(TimeSpan elapsed) {
            if (position + elapsed < currentTrack.Duration) Set(ref position, position + elapsed, nameof(Position));
            else Skip();
        }

        /// <summary>
        /// Takes what the user does in the player's window, one command a line.
        /// </summary>
        private void Read(object input) {
            string line;
            while ((line = ((TextReader) input).ReadLine()) != null) {
                string[] words = line.Trim().Split(' ');
                bool hasNumber = double.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out double number);
                switch (words[0]) {
                    case "play": Play(); break;
                    case "pause": Pause(); break;
                    case "stop": Stop(); break;
                    case "next": Next(); break;
                    case "back": Previous(); break;
                    case "ff": FastForwarding = !FastForwarding; break;
                    case "seek" when hasNumber: Seek(TimeSpan.FromSeconds(number)); break;
                    case "volume" when hasNumber: Volume = (float) number; break;
                    case "mute": Muted = !Muted; break;
                    case "repeat": Repeating = !Repeating; break;
                    case "shuffle": Shuffling = !Shuffling; break;
                    case "rate": PostForTrack(() => { if (currentTrack.Rating != TrackRating.Invalid) currentTrack.Rating = (TrackRating) (((int) currentTrack.Rating + 1) % 3); }); break;
                    case "minimize": Post(() => Set(ref windowState, WindowState.Minimized, nameof(WindowState))); break;
                    case "maximize": Post(() => Set(ref windowState, WindowState.Maximized, nameof(WindowState))); break;
                    case "restore": Post(() => Set(ref windowState, WindowState.Normal, nameof(WindowState))); break;
                    case "close": Close(); break;
                }
            }
        }

    }

}
