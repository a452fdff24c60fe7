using System;
using System.ComponentModel;
using System.Threading;
using Zune;

namespace ZentaBex.ZuneLcd.Api {

    /// <summary>
    /// Drives the Zune player: launches it on a thread of its own, passes commands to it while it
    /// is ready and keeps a copy of its state current from its reports. Each event is raised on
    /// the player's thread once its property holds the new value.
    /// </summary>
    public class ZuneLcdApi {

        /// <summary>
        /// The reports copied once the player is ready, before Ready is raised.
        /// </summary>
        private static readonly string[] readyState = {
            nameof(Player.WindowState), nameof(Player.ShowInTaskbar), nameof(Player.TrackState), nameof(Player.FastForwarding),
            nameof(Player.Volume), nameof(Player.Muted), nameof(Player.Repeating), nameof(Player.Shuffling),
        };

        private Player player;
        private bool showInTaskbar;
        private float volume;

        public event EventHandler Starting;
        public event EventHandler Ready;
        public event EventHandler Closed;
        public event EventHandler WindowStatusChanged;
        public event EventHandler PlayerStatusChanged;
        public event EventHandler TrackStatusChanged;
        public event EventHandler TrackChanged;
        public event EventHandler TrackTypeChanged;
        public event EventHandler TrackPositionChanged;
        public event EventHandler TrackListChanged;
        public event EventHandler TrackRatingChanged;
        public event EventHandler FastForwardChanged;
        public event EventHandler VolumeChanged;
        public event EventHandler MuteChanged;
        public event EventHandler RepeatChanged;
        public event EventHandler ShuffleChanged;

        public bool IsReady { get; private set; }
        public PlayerState PlayerState { get; private set; }
        public WindowState WindowState { get; private set; }
        public TrackState TrackState { get; private set; }
        public TrackType TrackType { get; private set; }
        public int TrackCount { get; private set; }
        /// <summary>
        /// Null until the player reports a track.
        /// </summary>
        public Track CurrentTrack { get; private set; }
        public bool FastForwarding { get; private set; }
        public bool Muted { get; private set; }
        public bool Repeating { get; private set; }
        public bool Shuffling { get; private set; }

        public bool ShowInTaskbar {
            get => showInTaskbar;
            set => Send(p => p.ShowInTaskbar = value);
        }

        /// <summary>
        /// From 0 to 100.
        /// </summary>
        public float Volume {
            get => volume;
            set => Send(p => p.Volume = value);
        }

        /// <summary>
        /// Starts the player on a thread of its own and returns at once.
        /// </summary>
        public void Launch() {
            player = new Player();
            player.PropertyChanged += player_PropertyChanged;
            new Thread(Run) { IsBackground = true, Name = "Zune" }.Start(player);
        }

        public void Close() => player?.Close();

        public void Play() => Send(p => p.Play());
        public void Pause() => Send(p => p.Pause());
        public void Stop() => Send(p => p.Stop());
        public void Forward() => Send(p => p.Next());
        public void Back() => Send(p => p.Previous());
        public void SeekToPosition(float seconds) => Send(p => p.Seek(TimeSpan.FromSeconds(seconds)));
        public void ToggleFastForward() => Send(p => p.FastForwarding = !FastForwarding);
        public bool ToggleMute() => Toggle(Muted, (p, value) => p.Muted = value);
        public bool ToggleRepeat() => Toggle(Repeating, (p, value) => p.Repeating = value);
        public bool ToggleShuffle() => Toggle(Shuffling, (p, value) => p.Shuffling = value);

        internal static T Convert<T>(Enum value) => (T) Enum.Parse(typeof(T), value.ToString());

        /// <summary>
        /// Commands are ignored while the player is not ready.
        /// </summary>
        private void Send(Action<Player> command) {
            if (IsReady) command(player);
        }

        /// <summary>
        /// Sets the opposite of the current value in the player and returns it.
        /// </summary>
        private bool Toggle(bool current, Action<Player, bool> set) {
            Send(p => set(p, !current));
            return !current;
        }

        private void Run(object player) {
            ((Player) player).Run();
            IsReady = false;
            Raise(Closed);
        }

        private void Raise(EventHandler handler) => handler?.Invoke(this, EventArgs.Empty);

        private void player_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Player player = (Player) sender;
            switch (e.PropertyName) {
                case nameof(Player.State):
                    PlayerState = Convert<PlayerState>(player.State);
                    if (PlayerState == PlayerState.Ready) {
                        foreach (string name in readyState) Update(player, name);
                        IsReady = true;
                    }
                    Raise(PlayerStatusChanged);
                    Raise(PlayerState == PlayerState.Starting ? Starting : PlayerState == PlayerState.Ready ? Ready : null);
                    break;
                case nameof(Player.CurrentTrack):
                    // The LCD sets its rating icon only from TrackRatingChanged, and shows Invalid
                    // before the first track.
                    TrackRating shown = CurrentTrack?.Rating ?? TrackRating.Invalid;
                    CurrentTrack = new Track(player.CurrentTrack);
                    Raise(TrackChanged);
                    if (CurrentTrack.Rating != shown) Raise(TrackRatingChanged);
                    break;
                default:
                    Raise(Update(player, e.PropertyName));
                    break;
            }
        }

        /// <summary>
        /// Copies one report of the player and returns the event that tells of it.
        /// </summary>
        private EventHandler Update(Player player, string name) {
            switch (name) {
                case nameof(Player.WindowState): WindowState = Convert<WindowState>(player.WindowState); return WindowStatusChanged;
                case nameof(Player.ShowInTaskbar): showInTaskbar = player.ShowInTaskbar; return WindowStatusChanged;
                case nameof(Player.TrackState): TrackState = Convert<TrackState>(player.TrackState); return TrackStatusChanged;
                case nameof(Player.TrackType): TrackType = Convert<TrackType>(player.TrackType); return TrackTypeChanged;
                case nameof(Player.TrackCount): TrackCount = player.TrackCount; return TrackListChanged;
                case nameof(Player.Position): CurrentTrack.Position = player.Position; return TrackPositionChanged;
                case nameof(Zune.Track.Rating): CurrentTrack.Rating = Convert<TrackRating>(player.CurrentTrack.Rating); return TrackRatingChanged;
                case nameof(Player.FastForwarding): FastForwarding = player.FastForwarding; return FastForwardChanged;
                case nameof(Player.Volume): volume = player.Volume; return VolumeChanged;
                case nameof(Player.Muted): Muted = player.Muted; return MuteChanged;
                case nameof(Player.Repeating): Repeating = player.Repeating; return RepeatChanged;
                case nameof(Player.Shuffling): Shuffling = player.Shuffling; return ShuffleChanged;
                default: return null;
            }
        }

    }

}
