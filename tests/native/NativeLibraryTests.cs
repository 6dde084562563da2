// Tests of the native files, zip, banned words, rect packing and logger, and of the native tile
// path search: 003_pure's own wrappers over the native libraries gamecppDll and nav (stubs/native).
using System;
using System.IO;
using System.Text;
using pure.cpp;
using pure.physic;
using pure.refactor.serialize;
using pure.utils.atlaspack;
using pure.utils.fileTools;
using UnityEngine;
using Xunit;

namespace tests.native
{
    [Collection("pure")]
    public class NativeLibraryTests
    {
        // A file and a zipped page of a pack in the streaming folder, read by the native reader
        [Fact]
        public void ReadAsset_ReadsAFileAndAPageOfTheStreamingFolder()
        {
            var dir = FileTools.streamAssetAssetsPath;
            Directory.CreateDirectory(dir + "/native");
            var data = Encoding.UTF8.GetBytes("streamed contents");
            File.WriteAllBytes(dir + "/native/plain.bytes", data);
            var head = CppZipper.Zip(Encoding.UTF8.GetBytes("first page"), 6);
            var page = CppZipper.Zip(data, 6);
            var pack = new byte[head.Length + page.Length];
            head.CopyTo(pack, 0);
            page.CopyTo(pack, head.Length);
            File.WriteAllBytes(dir + "/native/pack.bytes", pack);

            Assert.True(CppFileTools.ReadAsset(dir + "/", "native/plain.bytes", out var plain));
            Assert.Equal(data, plain);

            using var guard = new CppBufferGuard();
            var info = new CppFileTools.PageInfo { offset = head.Length, size = page.Length, mode = CppFileReadMode.Decompress };
            CppFileTools.ReadAssetBlock(dir, "native/pack.bytes", info, ref guard.result);
            var bytes = new byte[guard.result.size];
            System.Runtime.InteropServices.Marshal.Copy(guard.result.ptr, bytes, 0, bytes.Length);
            Assert.Equal(data, bytes);
        }

        // a missing file, a page past the end of its file and bytes that are no zip data are refused
        [Fact]
        public void NativeReads_RefuseMissingFilesPagesOutOfRangeAndBadZipData()
        {
            var dir = FileTools.streamAssetAssetsPath;
            Directory.CreateDirectory(dir + "/native");
            File.WriteAllBytes(dir + "/native/short.bytes", new byte[10]);

            Assert.False(CppFileTools.ReadAsset(dir, "native/none.bytes", out var none));
            Assert.Null(none);
            var to = default(CppBuffer);
            var beyond = new CppFileTools.PageInfo { offset = 4, size = 7 };
            Assert.ThrowsAny<Exception>(() => CppFileTools.ReadAssetBlock(dir, "native/short.bytes", beyond, ref to));
            Assert.ThrowsAny<Exception>(() => CppZipper.Unzip(new byte[] { 1, 2, 3, 4 }));
        }

        // Banned words from a zipped pool are found and masked one star a character; clean text stays
        [Fact]
        public void CppSensitive_MasksBannedWordsAndLeavesCleanTextAlone()
        {
            CppSensitive.Load(CppZipper.Zip(Encoding.UTF8.GetBytes("bad\nbadword\n坏词\n"), 6), true);
            try
            {
                Assert.True(CppSensitive.Find("x坏词y"));
                Assert.Equal("x**y *******!", CppSensitive.Censor("x坏词y badword!"));
                Assert.False(CppSensitive.Find("a clean text 好"));
                Assert.Equal("a clean text 好", CppSensitive.Censor("a clean text 好"));

                // MIN takes the shortest word at a place, MAX (the default) the longest
                CppSensitive.SetMode(CppSensitive.MIN);
                Assert.Equal("***word", CppSensitive.Censor("badword"));
            }
            finally
            {
                CppSensitive.Reset();
            }
        }

        // Every area lands inside the canvas, none overlapping another; one too big is refused
        [Fact]
        public void CppRectPack_PlacesAreasInsideWithoutOverlap()
        {
            using var pack = new CppRectPack(64, 64, 1);
            var areas = new TextureArea[10];
            for (var i = 0; i < areas.Length; i++)
                areas[i] = new TextureArea(4 + i * 3 % 17, 5 + i * 7 % 13, i);

            Assert.True(pack.Pack(areas));
            Assert.Equal(areas.Length, pack.count);
            for (var i = 0; i < areas.Length; i++)
            {
                var a = new IntRect(areas[i].x, areas[i].y, areas[i].width, areas[i].height);
                Assert.Equal(TextureArea.Status.Done, areas[i].status);
                Assert.True(new IntRect(0, 0, 64, 64).Contains(a), a.ToString());
                for (var j = i + 1; j < areas.Length; j++)
                    Assert.False(a.Overlaps(new IntRect(areas[j].x, areas[j].y, areas[j].width, areas[j].height)));
            }

            Assert.False(pack.Pack(new[] { new TextureArea(65, 1, 99) }));
        }

        // Lines the native library logs reach GlobalLogger, also after a garbage collection
        [Fact]
        public void GameCppDll_LoggerKeepsReceivingAfterACollection()
        {
            var old = Console.Out;
            var text = new StringWriter();
            GameCppDll.Start();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            try
            {
                Console.SetOut(text);
                GameCppDll.SendMessageToNative("native-logger-test", true);
            }
            finally
            {
                Console.SetOut(old);
            }

            Assert.Contains("native-logger-test", text.ToString());
        }

        // a 5 x 5 grid of 1 m tiles with a wall on column 2 from row 0 to row 3
        internal static byte[] WalledGrid()
        {
            var wr = new ByteWriter();
            wr.WriteUint(0xFABCCBAF);
            wr.WriteInt(1);
            wr.WriteInt(5);
            wr.WriteInt(5);
            wr.WriteFloat(1);
            wr.WriteInt(1);
            wr.WriteFloat(1.414f);
            var tiles = new ByteWriter();
            tiles.WriteInt(25);
            for (var i = 0; i < 25; i++)
            {
                tiles.WriteByte((byte)(i % 5 == 2 && i / 5 < 4 ? 1 : 0));
                tiles.WriteInt(0);
                tiles.WriteInt(0);
                tiles.WriteFloat(1);
            }
            wr.WriteChild(tiles);
            return wr.ToBuffer();
        }

        static unsafe int FindTilePath(IntPtr scene, byte[] buffer, int[] excludes, out int count)
        {
            var ctx = new cpp_pathfind_context { src = new Vector3(0.5f, 0, 0.5f), dst = new Vector3(4.5f, 0, 0.5f), radius = 0.1f };
            count = buffer.Length;
            fixed (byte* buf = buffer)
            fixed (int* ex = excludes)
                return NavDll.tile_find_path_buffer(scene, ctx, buf, ref count, ex, excludes.Length);
        }

        // The tile search goes round the wall through row 4; excluding the gap or a short
        // buffer fails, data without the tile magic loads no scene
        [Fact]
        public unsafe void NavDll_TileSearchFindsAPathAroundAWall()
        {
            var data = WalledGrid();
            var rect = new Rect();
            IntPtr scene;
            fixed (byte* p = data)
                scene = NavDll.tile_init_scene(p, data.Length, ref rect);
            Assert.NotEqual(IntPtr.Zero, scene);
            try
            {
                var buffer = new byte[1024];
                var ret = (PathFoundResult)FindTilePath(scene, buffer, new int[0], out var count);
                Assert.Equal(PathFoundResult.Success, ret & (PathFoundResult.Success | PathFoundResult.Failure));
                var points = new cpp_vector3[count];
                fixed (byte* buf = buffer)
                    for (var i = 0; i < count; i++)
                        points[i] = ((cpp_vector3*)buf)[i];
                Assert.True(count >= 3);
                Assert.Equal(4.5f, points[count - 1].x, 3);
                Assert.Equal(0.5f, points[count - 1].z, 3);
                Assert.Contains(points, v => v.z >= 4);
                for (var i = 1; i < count; i++)
                    for (var k = 0; k <= 20; k++)
                        Assert.Equal(1, NavDll.tile_get_passable(scene, Vector3.Lerp(points[i - 1], points[i], k / 20f)));

                ret = (PathFoundResult)FindTilePath(scene, buffer, new[] { 4 * 5 + 2 }, out _);
                Assert.Equal((PathFoundResult)0, ret & PathFoundResult.Success);
                Assert.Equal((int)NavError.ERR_INSUFFICENT_BUFFER, FindTilePath(scene, new byte[16], new int[0], out _));
            }
            finally
            {
                NavDll.tile_remove_scene(scene);
            }

            data[0] ^= 0xFF;
            fixed (byte* p = data)
                Assert.Equal(IntPtr.Zero, NavDll.tile_init_scene(p, data.Length, ref rect));
        }
    }
}
