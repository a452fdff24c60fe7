/*
 * Builds a fixed LCD screen layout once, in the constructor. At the top are two text lines that
 * scroll sideways. At the bottom are the playback times over a thin progress bar, a row of five
 * status icons, and a one-unit-wide volume bar down the right edge. After construction nothing is
 * added or removed. The page changes only when callers assign text or bar values through the
 * exposed properties, or swap icon images through the Set methods. Every icon comes from the Icons
 * resource class, so each image shown is looked up through its ResourceManager.
 */
using GammaJul.LgLcd;
using System.Drawing;
using ZentaBex.ZuneLcd.Api;

namespace ZentaBex.ZuneLcd.Monochrome {

    /// <summary>
    /// Every element is placed by its alignment plus its margin within the page, not by absolute
    /// coordinates.
    /// </summary>
    internal class MainPage : LcdGdiPage {

        /// <summary>
        /// Callers overwrite the text of these two lines, which sit inside the two scroll viewers
        /// below.
        /// </summary>
        internal LcdGdiText Line1 { get; private set; }
        internal LcdGdiText Line2 { get; private set; }
        internal LcdGdiText Position { get; private set; }
        internal LcdGdiText Duration { get; private set; }
        internal LcdGdiProgressBar Progress { get; private set; }
        internal LcdGdiProgressBar Volume { get; private set; }

        private LcdGdiScrollViewer scrollViewer1;
        private LcdGdiScrollViewer scrollViewer2;
        private LcdGdiIcon trackStateIcon;
        private LcdGdiIcon trackRatingIcon;
        private LcdGdiIcon repeatIcon;
        private LcdGdiIcon shuffleIcon;
        private LcdGdiIcon muteIcon;

        internal MainPage(LcdDevice device) : base(device) {

            // -- Header --

            Line1 = new LcdGdiText("Zune LCD v0.3 beta") {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Center,
                VerticalAlignment = LcdGdiVerticalAlignment.Top,
            };
            scrollViewer1 = new LcdGdiScrollViewer(Line1) {
                Margin = new MarginF(2, 0, 3, 0),
                HorizontalAlignment = LcdGdiHorizontalAlignment.Stretch,
                VerticalAlignment = LcdGdiVerticalAlignment.Stretch,
                AutoScrollX = true,
            };
            Children.Add(scrollViewer1);

            Line2 = new LcdGdiText("Copyright © ZentaBex 2010, 2011") {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Center,
                VerticalAlignment = LcdGdiVerticalAlignment.Top,
            };
            // This margin differs from the first viewer's only in its 12, which drops the second
            // line below the first.
            scrollViewer2 = new LcdGdiScrollViewer(Line2) {
                Margin = new MarginF(2, 12, 3, 0),
                HorizontalAlignment = LcdGdiHorizontalAlignment.Stretch,
                VerticalAlignment = LcdGdiVerticalAlignment.Stretch,
                AutoScrollX = true,
            };
            Children.Add(scrollViewer2);

            // -- Times --

            Position = new LcdGdiText("0:00") {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Left,
                VerticalAlignment = LcdGdiVerticalAlignment.Bottom,
                Margin = new MarginF(10, 0, 0, 5),
            };
            Children.Add(Position);
            // The right margin of 12 matches the progress bar's, so the duration ends where the
            // bar ends.
            Duration = new LcdGdiText("0:00") {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Right,
                VerticalAlignment = LcdGdiVerticalAlignment.Bottom,
                Margin = new MarginF(12, 0, 12, 5),
            };
            Children.Add(Duration);

            // The width of 0 is replaced by stretching between the 12-unit side margins, while the
            // height stays fixed at 5. The 0 to 100 range means callers must write a percentage,
            // not seconds.
            Progress = new LcdGdiProgressBar {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Stretch,
                VerticalAlignment = LcdGdiVerticalAlignment.Bottom,
                Margin = new MarginF(12, 0, 12, 0),
                Size = new SizeF(0, 5),
                Minimum = 0,
                Maximum = 100,
                Value = 0,
            };
            Children.Add(Progress);

            // -- Icons --

            trackStateIcon = new LcdGdiIcon(Icons.Stop) {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Left,
                VerticalAlignment = LcdGdiVerticalAlignment.Bottom,
                Margin = new MarginF(2, 0, 0, 7),
            };
            Children.Add(trackStateIcon);

            // All four centred icons share Center alignment and differ only in their left margins:
            // -30, -10, 10 and 30. This spaces them 20 units apart around the middle. The starting
            // images stay until the matching Set method is called.
            trackRatingIcon = new LcdGdiIcon(Icons.RatingInvalid) {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Center,
                VerticalAlignment = LcdGdiVerticalAlignment.Bottom,
                Margin = new MarginF(-30, 0, 0, 6),
            };
            Children.Add(trackRatingIcon);

            repeatIcon = new LcdGdiIcon(Icons.RepeatOff) {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Center,
                VerticalAlignment = LcdGdiVerticalAlignment.Bottom,
                Margin = new MarginF(-10, 0, 0, 6),
            };
            Children.Add(repeatIcon);

            shuffleIcon = new LcdGdiIcon(Icons.ShuffleOff) {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Center,
                VerticalAlignment = LcdGdiVerticalAlignment.Bottom,
                Margin = new MarginF(10, 0, 0, 6),
            };
            Children.Add(shuffleIcon);

            muteIcon = new LcdGdiIcon(Icons.MuteOff) {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Center,
                VerticalAlignment = LcdGdiVerticalAlignment.Bottom,
                Margin = new MarginF(30, 0, 0, 6),
            };
            Children.Add(muteIcon);

            // -- Volume --

            Volume = new LcdGdiProgressBar {
                HorizontalAlignment = LcdGdiHorizontalAlignment.Right,
                VerticalAlignment = LcdGdiVerticalAlignment.Stretch,
                Margin = new MarginF(0),
                Size = new SizeF(1, 0),
                Minimum = 0,
                Maximum = 100,
                Value = 0,
                IsVertical = true,
                Pen = new Pen(Color.Black, 0),
            };
            Children.Add(Volume);

        }

        /// <summary>
        /// Unlike the toggles below, this takes any image, so the caller decides which play-state
        /// icon to show.
        /// </summary>
        internal void SetTrackStateIcon(Icon icon) => trackStateIcon.Icon = icon;
        internal void SetMute(bool value) => muteIcon.Icon = value ? Icons.MuteOn : Icons.MuteOff;
        internal void SetRepeat(bool value) => repeatIcon.Icon = value ? Icons.RepeatOn : Icons.RepeatOff;
        internal void SetShuffle(bool value) => shuffleIcon.Icon = value ? Icons.ShuffleOn : Icons.ShuffleOff;

        /// <summary>
        /// Any value other than the three named ratings, including an undefined enum value, falls
        /// to the default case and shows the same invalid icon the page starts with.
        /// </summary>
        internal void SetTrackRating(TrackRating rating) {
            switch (rating) {
                case TrackRating.Unrated:
                    trackRatingIcon.Icon = Icons.RatingUnrated;
                    return;
                case TrackRating.Like:
                    trackRatingIcon.Icon = Icons.RatingLike;
                    return;
                case TrackRating.DontLike:
                    trackRatingIcon.Icon = Icons.RatingDontLike;
                    return;
                default:
                    trackRatingIcon.Icon = Icons.RatingInvalid;
                    return;
            }
        }

    }

}
