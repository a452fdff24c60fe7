using System;

namespace ZentaBex.ZuneLcd.Api {

    /// <summary>
    /// The player's current track, with the position and rating it last reported.
    /// </summary>
    public class Track {

        private readonly Zune.Track track;

        internal Track(Zune.Track track) {
            this.track = track;
            Rating = ZuneLcdApi.Convert<TrackRating>(track.Rating);
        }

        public string Artist => track.Artist;
        public string Album => track.Album;
        public string Title => track.Title;
        public int ReleaseYear => track.Year;
        public int Index => track.Index;
        public string Uri => track.Uri;
        public string CoverUrl => track.CoverPath;
        public TimeSpan Duration => track.Duration;
        public TimeSpan Position { get; internal set; }
        public TrackRating Rating { get; internal set; }

        public string DurationFormat => Format(Duration);
        public string PositionFormat => Format(Position);

        /// <summary>
        /// Sets the next rating of the cycle Unrated, Like, DontLike on the player's track; a track
        /// that can't be rated keeps its rating. The player's report then updates Rating.
        /// </summary>
        public void ToggleRating() {
            switch (Rating) {
                case TrackRating.Unrated: track.Rating = Zune.TrackRating.Like; break;
                case TrackRating.Like: track.Rating = Zune.TrackRating.DontLike; break;
                case TrackRating.DontLike: track.Rating = Zune.TrackRating.Unrated; break;
            }
        }

        public override string ToString() => Artist + " - " + Title + " (" + DurationFormat + ")";

        /// <summary>
        /// "m:ss", or "h:mm:ss" from an hour on.
        /// </summary>
        private static string Format(TimeSpan time) => time.ToString(time.TotalHours >= 1 ? @"h\:mm\:ss" : @"m\:ss");

    }

}
