using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// Each test drives the one player stand-in through standard input, which is the process's own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZentaBex.ZuneLcd.Tests {

    /// <summary>
    /// The user's side of the player stand-in: its playlist, and the commands of its window, which
    /// it reads from standard input.
    /// </summary>
    internal class Player : TextReader {

        internal const string Robots = "Kraftwerk\tThe Man-Machine\tThe Robots\t1978\t371\tfile:///robots.mp3\t/covers/robots.jpg\tMusic";
        internal const string Video = "Someone\tClips\tA Video\t2010\t3725\tfile:///clip.wmv\t\tVideo";
        internal const string Wide = "The Unusually Long-Named Orchestra of Sideways Scrolling\tWide\tA Title Much Wider Than The Display\t2011\t95\tfile:///wide.mp3\t\tMusic";
        internal const string Blip = "Nobody\tShorts\tBlip\t2009\t0.5\tfile:///blip.mp3\t\tMusic";

        private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        /// <summary>
        /// Writes the playlist and becomes standard input of the next player launched.
        /// </summary>
        internal Player(params string[] playlist) {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, playlist);
            Environment.SetEnvironmentVariable("ZUNE_PLAYLIST", path);
            Console.SetIn(this);
        }

        internal void Type(string line) => lines.Add(line);

        public override string ReadLine() => lines.Take();

        /// <summary>
        /// Polls until the condition holds, and fails after five seconds.
        /// </summary>
        internal static void WaitFor(Func<bool> condition) {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition()) {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5), "timed out");
                Thread.Sleep(20);
            }
        }

    }

}
