/*
 * Tests for the runtime pieces: an asset catalogue written to disk and read back whole or filtered
 * by sheet, LocalData values that come back from the file once the in-memory cache is dropped, and
 * tweens, groups, struct tweens, path interpolation and shakes. Tweens are driven only through
 * TweenManager.Tick with absolute seconds. Each tween test ticks the manager once before Play and
 * then steps the clock in fixed increments.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using pure.assetdb;
using pure.database;
using pure.utils.fileTools;
using pure.utils.task;
using pure.utils.tween;
using pure.utils.tween.calc;
using pure.utils.tween.extension;
using UnityEngine;
using Xunit;
using HashCode = pure.utils.mathTools.HashCode;

namespace tests.pure
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel, which matters because these share
    /// static state such as LocalData's cache and files under the persistent cache path.
    /// </summary>
    [Collection("pure")]
    public class PureRuntimeTests
    {
        /// <summary>
        /// Entries differ only in file name and the first hash component, so a read-back entry can
        /// be matched to the one written; the other fields are fixed values the assertions check.
        /// </summary>
        static Asset_Buffer Buffer(string file, uint h)
        {
            return new Asset_Buffer
            {
                file = file, version = 3, fileSize = 120, storge = AssetStorge.Persist, hashCode = new HashCode(h, 2, 3, 4),
                bufferType = Asset_Buffer.BufferType.ProtoVer,
            };
        }

        // The catalogue is written as bundle.ver and read back (zipped, through the native reader)
        [Fact]
        public void AssetDB_WritesBundleVerAndReadsItBack()
        {
            var db = new AssetDB { versionCode = 77 };
            db.Add(AssetType.Buffer, Buffer("config/a.bytes", 1));
            db.Add(AssetType.Buffer, Buffer("config/b.bytes", 9));
            // ReadCurrent is given no path, so the test expects it to find the catalogue at
            // exactly this name.
            var file = FileTools.persistentCachePath + "/bundle.ver";
            db.Write(file);

            Assert.True(AssetDBReader.ReadCurrent(out var back));
            Assert.Equal(77, back.versionCode);
            // Hash first component 9 proves the lookup found b and not a.
            var a = back.SelectOne<Asset_Buffer>(AssetType.Buffer, "config/b.bytes");
            Assert.NotNull(a);
            Assert.Equal(new HashCode(9, 2, 3, 4), a.hashCode);
            Assert.Equal(AssetStorge.Persist, a.storge);
            Assert.Equal(120, a.fileSize);

            // the decoder reads the same bytes; a filtered read takes only the sheets asked for
            var part = new AssetDB();
            // Only the Lua sheet is requested, so the fresh db is marked partRead, its Buffer
            // sheet stays empty, and writing a partial catalogue is expected to throw.
            new AssetDBDecoder(part, new[] { AssetType.Lua }).Decode(File.ReadAllBytes(file));
            Assert.True(part.partRead);
            Assert.Null(part.SelectOne<Asset_Buffer>(AssetType.Buffer, "config/a.bytes"));
            Assert.ThrowsAny<System.Exception>(() => part.Write(file + ".part"));
        }

        // LocalData reads back what it wrote, after the file is written and read again
        [Fact]
        public void LocalData_ReadsBackWhatItWrote()
        {
            LocalData.WriteString("pure.s", "text");
            LocalData.WriteInt("pure.i", 42);
            LocalData.WriteBool("pure.b", true);
            LocalData.WriteDouble("pure.d", 0.125);
            LocalData.WriteBuffer("pure.buf", new byte[] { 1, 2, 3 });
            // Three updates let the queued write run; clearing s_cache by reflection then forces
            // the reads below to load from the written file.
            for (var i = 0; i < 3; i++) CoroutineTask.Update();
            typeof(LocalData).GetField("s_cache", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            Assert.Equal("text", LocalData.ReadString("pure.s"));
            Assert.Equal(42, LocalData.ReadInt("pure.i"));
            Assert.True(LocalData.ReadBool("pure.b", false));
            Assert.Equal(0.125, LocalData.ReadDouble("pure.d"));
            Assert.Equal(new byte[] { 1, 2, 3 }, LocalData.ReadBuffer("pure.buf"));
            // A key never written falls back to the given default.
            Assert.Equal(5, LocalData.ReadInt("pure.missing", 5));
        }

        // A tween runs from start to end over its duration on the manager's clock
        [Fact]
        public void Tween_RunsToItsEndAndCompletes()
        {
            var manager = new TweenManager();
            manager.Tick(100);
            var values = new List<float>();
            var done = false;
            var tween = TweenLite<float>.Obtain().SetStartValue(0).SetEndValue(10).SetDuration(1).OnExecute(values.Add);
            tween.OnComplete(_ => done = true);
            tween.Play();
            // t takes 100.5, 101, 101.5 and 102; halves are exact in binary, so the last tick
            // passes the bound and the 1 s tween reaches its end at 101.
            for (var t = 100.5; t <= 102; t += 0.5)
                manager.Tick(t);
            Assert.True(done);
            Assert.Equal(0f, values[0]);
            Assert.Contains(5f, values);
            Assert.Equal(10f, values[^1]);
        }

        [Fact]
        public void TweenGroup_SequentialRunsOneAfterAnother()
        {
            var manager = new TweenManager();
            manager.Tick(200);
            var order = new List<string>();
            var group = new TweenGroup().SetMode(TweenGroupMode.Sequential);
            // Each callback records only its tween's end value, so the order list shows b
            // finishing after a.
            group.ApendTween(TweenLite<float>.Obtain().SetStartValue(0).SetEndValue(1).SetDuration(0.5f).OnExecute(v => { if (v == 1) order.Add("a"); }));
            group.ApendTween(TweenLite<float>.Obtain().SetStartValue(0).SetEndValue(1).SetDuration(0.5f).OnExecute(v => { if (v == 1) order.Add("b"); }));
            var done = false;
            group.OnComplete(_ => done = true);
            group.Play();
            // Twelve quarter-second ticks cover 3 s, well past the two 0.5 s tweens.
            for (var t = 200.25; t <= 203; t += 0.25)
                manager.Tick(t);
            Assert.Equal(new[] { "a", "b" }, order);
            Assert.True(done);
        }

        // A struct tween of zero duration ends on its end value; one driven by Forward waits out its delay and starts
        [Fact]
        public void TweenStruct_ZeroDurationEndsAndForwardPassesTheDelay()
        {
            // With zero duration an Update at the play time itself already returns the end value
            // and stops.
            var instant = new TweenStruct<float>().SetStartValue(0).SetEndValue(10).SetDuration(0).Play(5);
            Assert.Equal(10f, instant.Update(5));
            Assert.Equal(TweenState.STOPPED, instant.state);

            var delayed = new TweenStruct<float>().SetStartValue(0).SetEndValue(10).SetDuration(1).SetDelay(0.5f).Play(0);
            // Twenty steps of 0.1 add up to about 2 s, past the 0.5 s delay plus 1 s duration, so
            // the next Forward returns the end value.
            for (var i = 0; i < 20; i++) delayed.Forward(0.1f);
            Assert.Equal(10f, delayed.Forward(0.1f));
            Assert.Equal(TweenState.STOPPED, delayed.state);
        }

        // A path interpolator given a shorter path than before ends on the new path's last point
        [Fact]
        public void PathInterpolator_ShorterPathEndsOnItsLastPoint()
        {
            var path = new PathInterpolator { pathType = EasePathType.LINE };
            path.waypoints = new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0) };
            // Replacing four waypoints with three checks that the shorter path is used; at 1 it
            // ends on (2,0,0) in the second of its two segments, index 1.
            path.waypoints = new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(2, 0, 0) };
            Assert.Equal(new Vector3(2, 0, 0), path.Interpolate(1f));
            Assert.Equal(1, path.pathIndex);
        }

        // A tween paused during its delay waits out the rest of the delay once resumed
        [Fact]
        public void Tween_PausedDuringDelayWaitsOutTheRestOfIt()
        {
            var manager = new TweenManager();
            manager.Tick(300);
            var values = new List<float>();
            var done = false;
            var tween = TweenLite<float>.Obtain().SetStartValue(0).SetEndValue(10).SetDuration(1).SetDelay(1).OnExecute(values.Add);
            tween.OnComplete(_ => done = true);
            tween.Play();
            manager.Tick(300.5);
            // Paused 0.5 s into a 1 s delay; the ticks up to 305 run while paused.
            tween.Pause();
            for (var t = 301.0; t <= 305; t += 0.5)
                manager.Tick(t);
            tween.Resume();
            manager.Tick(305.25);
            // Only the start value has been executed, so the paused time did not count toward the
            // delay.
            Assert.Equal(new[] { 0f }, values);
            // After the resume at clock 305 the remaining 0.5 s of delay ends near 305.5 and the 1
            // s run near 306.5, inside this loop.
            for (var t = 305.5; t <= 307; t += 0.25)
                manager.Tick(t);
            Assert.True(done);
            Assert.Equal(10f, values[^1]);
        }

        // On the game ticker's clock (seconds since 1970) a ShakePosition starts after its delay and changes direction
        [Fact]
        public void TweenShake_StartsAfterDelayAndChangesDirection()
        {
            var manager = new TweenManager();
            // An epoch-sized clock is held in double so 0.1 s steps stay distinct.
            const double t0 = 1_700_000_000;
            manager.Tick(t0);
            var rect = new GameObject("shake", typeof(RectTransform)).GetComponent<RectTransform>();
            rect.ShakePosition().SetDelay(0.5f).Play();
            var xs = new List<float>();
            for (var i = 1; i <= 15; i++)
            {
                manager.Tick(t0 + i * 0.1);
                xs.Add(rect.anchoredPosition.x);
            }
            // Ticks at 0.1 to 0.4 s fall inside the 0.5 s delay, so x stays 0.
            Assert.All(xs.Take(4), x => Assert.Equal(0f, x));
            // A negative product of consecutive x differences means the motion reversed between
            // samples 6 and 14.
            Assert.Contains(Enumerable.Range(6, 9), i => (xs[i] - xs[i - 1]) * (xs[i - 1] - xs[i - 2]) < 0);
        }
    }
}
