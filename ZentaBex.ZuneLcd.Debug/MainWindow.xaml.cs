/*
 * Debug window that drives one ZuneLcdApi instance from buttons, checkboxes and two progress bars,
 * and mirrors the api's events into labels, controls and a timestamped event list. User actions
 * call api methods or set api properties directly. Change events come back through handlers that
 * ignore the event args and read the current value from the api. Events may arrive off the UI
 * thread, so each control update goes through Invoke. Playback controls are enabled only when
 * Ready fires and disabled again when Closed fires; Launch is re-enabled only by Closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using ZentaBex.ZuneLcd.Api;

namespace ZentaBex.ZuneLcd.Debug
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created once in the constructor and reused across launches; every handler reads its
        /// state from here.
        /// </summary>
        private ZuneLcdApi zune;

        public MainWindow()
        {
            InitializeComponent();

            Closing += new CancelEventHandler(MainWindow_Closing);

            // Handlers are attached before any Launch call, so Starting and Ready from the first
            // launch are not missed.
            zune = new ZuneLcdApi();

            zune.Starting += new EventHandler(zune_Starting);
            zune.Ready += new EventHandler(zune_Ready);
            zune.Closed += new EventHandler(zune_Closed);

            zune.WindowStatusChanged += new EventHandler(zune_WindowStatusChanged);
            zune.PlayerStatusChanged += new EventHandler(zune_PlayerStatusChanged);
            zune.TrackStatusChanged += new EventHandler(zune_TrackStatusChanged);

            zune.TrackChanged += new EventHandler(zune_TrackChanged);
            zune.TrackTypeChanged += new EventHandler(zune_TrackTypeChanged);
            zune.TrackPositionChanged += new EventHandler(zune_TrackPositionChanged);
            zune.TrackListChanged += new EventHandler(zune_TrackListChanged);

            zune.FastForwardChanged += new EventHandler(zune_FastForwardChanged);

            zune.VolumeChanged += new EventHandler(zune_VolumeChanged);
            zune.MuteChanged += new EventHandler(zune_MuteChanged);

            zune.RepeatChanged += new EventHandler(zune_RepeatChanged);
            zune.ShuffleChanged += new EventHandler(zune_ShuffleChanged);
        }

        /// <summary>
        /// Closes the api along with the window, whether or not Launch was ever clicked.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            zune.Close();
        }

        /// <summary>
        /// Parameterless delegate used by Invoke, which hides System.Action inside this class.
        /// </summary>
        private delegate void Action();
        /// <summary>
        /// Runs the action at once when called on the UI thread; otherwise it queues it with
        /// BeginInvoke and returns without waiting, so the caller continues before the controls
        /// change.
        /// </summary>
        private void Invoke(Action action)
        {
            if (CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Appends "time-of-day: text" to the event list from any thread, using Invoke.
        /// </summary>
        private void AddEvent(string text)
        {
            Invoke(
                delegate()
                {
                    lstEvents.Items.Add(DateTime.Now.TimeOfDay + ": " + text);

                    if (chkAutoScroll.IsChecked.GetValueOrDefault())
                    {
                        // Scrolls to the entry just added, which is always the last one in the
                        // list.
                        lstEvents.ScrollIntoView(lstEvents.Items[lstEvents.Items.Count - 1]);
                    }
                }
            );
        }

        /// <summary>
        /// Launch is disabled before the call and is turned back on only in zune_Closed; the
        /// playback controls wait for Ready.
        /// </summary>
        private void btnLaunch_Click(object sender, RoutedEventArgs e)
        {
            btnLaunch.IsEnabled = false;
            zune.Launch();
            btnClose.IsEnabled = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            zune.Close();
        }

        /// <summary>
        /// Clicks before any track is known are ignored, because the seconds are computed from the
        /// track's duration.
        /// </summary>
        private void prgPosition_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (zune.CurrentTrack == null)
            {
                return;
            }

            // The click's X offset as a fraction of the bar's Width, times the track length in
            // seconds; for example X=150 on a 300-wide bar with a 240 s track seeks to 120 s.
            zune.SeekToPosition((float)(e.GetPosition(prgPosition).X / prgPosition.Width * zune.CurrentTrack.Duration.TotalSeconds));
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            zune.Play();
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            zune.Pause();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            zune.Stop();
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            zune.Forward();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            zune.Back();
        }

        private void chkShowInTaskbar_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox is not three-state, so IsChecked always has a value after a click.
            zune.ShowInTaskbar = chkShowInTaskbar.IsChecked.Value;
        }

        private void chkFastForward_Click(object sender, RoutedEventArgs e)
        {
            // Sends only a toggle; the checkbox state is then set from FastForwardChanged, not
            // from the click itself.
            zune.ToggleFastForward();
        }

        /// <summary>
        /// Y is measured from the top, so it is inverted: top edge gives 100, bottom gives 0, and
        /// Y=25 on a 100-high bar gives 75.
        /// </summary>
        private void prgVolume_MouseDown(object sender, MouseButtonEventArgs e)
        {
            zune.Volume = (float)(100 - (e.GetPosition(prgVolume).Y / prgVolume.Height * 100));
        }

        private void prgVolume_MouseMove(object sender, MouseEventArgs e)
        {
            // Only dragging with the left button held changes volume; plain hovering does nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                zune.Volume = (float)(100 - (e.GetPosition(prgVolume).Y / prgVolume.Height * 100));
            }
        }

        private void chkMute_Click(object sender, RoutedEventArgs e)
        {
            // Logs whatever ToggleMute returns; the checkbox itself is synced later by
            // MuteChanged.
            AddEvent("ToggleMute => " + zune.ToggleMute());
        }

        private void chkRepeat_Click(object sender, RoutedEventArgs e)
        {
            AddEvent("ToggleRepeat => " + zune.ToggleRepeat());
        }

        private void chkShuffle_Click(object sender, RoutedEventArgs e)
        {
            AddEvent("ToggleShuffle => " + zune.ToggleShuffle());
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            lstEvents.Items.Clear();
        }

        private void zune_Starting(object sender, EventArgs e)
        {
            AddEvent("ZuneStarting");
        }

        /// <summary>
        /// Copies the api's current taskbar, volume, mute, repeat, shuffle and fast-forward state
        /// into the controls before enabling them, so they start in sync with the player.
        /// </summary>
        private void zune_Ready(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    btnPlay.IsEnabled = true;
                    btnPause.IsEnabled = true;
                    btnStop.IsEnabled = true;
                    btnForward.IsEnabled = true;
                    btnBack.IsEnabled = true;

                    chkShowInTaskbar.IsChecked = zune.ShowInTaskbar;
                    chkShowInTaskbar.IsEnabled = true;

                    prgVolume.Value = zune.Volume;
                    prgVolume.ToolTip = "Volume: " + zune.Volume.ToString();

                    chkMute.IsChecked = zune.Muted;
                    chkMute.IsEnabled = true;
                    chkRepeat.IsChecked = zune.Repeating;
                    chkRepeat.IsEnabled = true;
                    chkShuffle.IsChecked = zune.Shuffling;
                    chkShuffle.IsEnabled = true;

                    chkFastForward.IsChecked = zune.FastForwarding;
                    chkFastForward.IsEnabled = true;
                }
            );

            // Called after the queued update, so when off the UI thread the log entry queues
            // behind the control changes.
            AddEvent("ZuneReady = " + zune.IsReady);
        }

        /// <summary>
        /// Disables every player control and swaps Close back to Launch, so the window can launch
        /// again.
        /// </summary>
        private void zune_Closed(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    btnPlay.IsEnabled = false;
                    btnPause.IsEnabled = false;
                    btnStop.IsEnabled = false;
                    btnForward.IsEnabled = false;
                    btnBack.IsEnabled = false;

                    chkShowInTaskbar.IsEnabled = false;
                    chkMute.IsEnabled = false;
                    chkRepeat.IsEnabled = false;
                    chkShuffle.IsEnabled = false;
                    chkFastForward.IsEnabled = false;

                    btnClose.IsEnabled = false;
                    btnLaunch.IsEnabled = true;
                }
            );

            AddEvent("ZuneClosed");
        }

        private void zune_WindowStatusChanged(object sender, EventArgs e)
        {
            AddEvent("WindowStatusChanged => " + zune.WindowState);
        }

        private void zune_PlayerStatusChanged(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    lblPlayerState.Content = "PlayerState: " + zune.PlayerState.ToString();
                }
            );

            AddEvent("PlayerStatusChanged => " + zune.PlayerState);
        }

        private void zune_TrackStatusChanged(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    lblTrackState.Content = "TrackState: " + zune.TrackState.ToString();
                }
            );

            AddEvent("TrackStatusChanged => " + zune.TrackState);
        }

        /// <summary>
        /// Fills the labels from the current track; the cover image is shown only for an absolute
        /// URI that points to an existing local file.
        /// </summary>
        private void zune_TrackChanged(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    lblArtist.Content = zune.CurrentTrack.Artist;
                    lblAlbum.Content = zune.CurrentTrack.ReleaseYear + " - " + zune.CurrentTrack.Album;
                    lblTitle.Content = zune.CurrentTrack.Index + " - " + zune.CurrentTrack.Title;

                    lblDuration.Content = zune.CurrentTrack.DurationFormat;
                    lblUri.Text = zune.CurrentTrack.Uri;
                    lblCover.Text = zune.CurrentTrack.CoverUrl;

                    if (!String.IsNullOrEmpty(zune.CurrentTrack.CoverUrl))
                    {
                        try
                        {
                            // A relative or malformed CoverUrl throws UriFormatException, which is
                            // swallowed so the code falls through to clear the image.
                            Uri coverUri = new Uri(zune.CurrentTrack.CoverUrl, UriKind.Absolute);
                            if (System.IO.File.Exists(coverUri.LocalPath))
                            {
                                imgCover.Source = new System.Windows.Media.Imaging.BitmapImage(coverUri);
                                // Returns from the delegate only, skipping the reset below; the
                                // event log line after Invoke still runs.
                                return;
                            }
                        }
                        catch (UriFormatException) { }
                    }

                    // Reached when there is no cover, the URI cannot be parsed, or the file is
                    // missing.
                    imgCover.Source = null;
                }

            );

            // Reads CurrentTrack on the calling thread, outside Invoke.
            AddEvent("TrackChanged => " + zune.CurrentTrack.ToString() + " [" + zune.TrackType.ToString() + "]");
        }

        private void zune_TrackTypeChanged(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    lblTrackType.Content = "TrackType: " + zune.TrackType.ToString();
                }
            );

            AddEvent("TrackTypeChanged => " + zune.TrackType.ToString());
        }

        private void zune_TrackPositionChanged(object sender, EventArgs e)
        {
            // Position updates with no current track are dropped without touching the UI.
            if (zune.CurrentTrack != null)
            {
                Invoke(
                    delegate()
                    {
                        lblPosition.Content = zune.CurrentTrack.PositionFormat;

                        // A zero duration would divide by zero, so the bar is reset instead.
                        if (zune.CurrentTrack.Duration.TotalSeconds > 0)
                        {
                            // The position is a percentage of the duration; for example 30 s into
                            // a 120 s track sets the bar to 25.
                            prgPosition.Value = (zune.CurrentTrack.Position.TotalSeconds / zune.CurrentTrack.Duration.TotalSeconds) * 100;
                        }
                        else
                        {
                            prgPosition.Value = 0;
                        }

                        // Logging position ticks is optional because they come often; here
                        // AddEvent already runs on the UI thread, so its Invoke executes at once.
                        if (chkTrackPositionChanged.IsChecked.GetValueOrDefault())
                            AddEvent("TrackPositionChanged => " + zune.CurrentTrack.Position.ToString());
                    }
                );
            }
        }

        private void zune_TrackListChanged(object sender, EventArgs e)
        {
            AddEvent("TrackListChanged: Count = " + zune.TrackCount);
        }

        /// <summary>
        /// Mirrors the api's fast-forward flag back into the checkbox, which the click handler only
        /// toggles.
        /// </summary>
        private void zune_FastForwardChanged(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    chkFastForward.IsChecked = zune.FastForwarding;
                }
            );

            AddEvent("FastForwardChanged => " + zune.FastForwarding);
        }

        private void zune_VolumeChanged(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    // The progress bar and its tooltip always show the api's volume, including
                    // changes made outside this window.
                    prgVolume.Value = zune.Volume;
                    prgVolume.ToolTip = "Volume: " + zune.Volume.ToString();
                }
            );

            AddEvent("VolumeChanged => " + zune.Volume);
        }

        private void zune_MuteChanged(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    chkMute.IsChecked = zune.Muted;
                }
            );

            AddEvent("MuteChanged => " + zune.Muted);
        }

        private void zune_RepeatChanged(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    chkRepeat.IsChecked = zune.Repeating;
                }
            );

            AddEvent("RepeatChanged => " + zune.Repeating);
        }

        private void zune_ShuffleChanged(object sender, EventArgs e)
        {
            Invoke(
                delegate()
                {
                    chkShuffle.IsChecked = zune.Shuffling;
                }
            );

            AddEvent("ShuffleChanged => " + zune.Shuffling);
        }
    }
}
