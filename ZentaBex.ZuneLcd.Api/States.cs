namespace ZentaBex.ZuneLcd.Api {

    public enum PlayerState { Closed, Starting, Ready }

    public enum TrackState { Stopped, Playing, Paused }

    public enum TrackType { None, Music, Video }

    /// <summary>
    /// Invalid is the rating of a track that can't be rated.
    /// </summary>
    public enum TrackRating { Unrated, Like, DontLike, Invalid }

    public enum WindowState { Normal, Minimized, Maximized }

}
