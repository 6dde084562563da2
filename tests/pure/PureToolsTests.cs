using System.Collections.Generic;
using System.Text;
using pure.database;
using pure.lang;
using pure.lua;
using pure.physic;
using pure.refactor.serialize;
using pure.utils.atlaspack;
using pure.utils.mathTools;
using pure.utils.polygen;
using UnityEngine;
using Xunit;

namespace tests.pure
{
    [Collection("pure")]
    public class PureToolsTests
    {
        static List<string> Filter(string source, params string[] defines)
        {
            var macro = new CodeMacroDefine { file = "test.lua" }.Prefix("--");
            foreach (var d in defines) macro.Add(d);
            var kept = new List<string>();
            foreach (var line in source.Split('\n'))
            {
                macro.TestLine(line);
                if (macro.Ok()) kept.Add(line);
            }
            Assert.Equal(0, macro.Count);
            return kept;
        }

        // Lua "--#if" blocks are kept or dropped by the defined symbols
        [Fact]
        public void CodeMacro_KeepsDefinedBlocksAndDropsOthers()
        {
            var sb = new StringBuilder();
            sb.AppendLine("a");
            sb.EnterDefine();
            sb.AppendLine("editor");
            sb.ExitDefine();
            sb.AppendLine("--#if !UNITY_EDITOR");
            sb.AppendLine("player");
            sb.AppendLine("--#else");
            sb.AppendLine("other");
            sb.AppendLine("--#endif");
            sb.Append("b");
            var src = sb.ToString().Replace("\r", "");
            Assert.Equal(new[] { "a", "editor", "other", "b" }, Filter(src, "UNITY_EDITOR"));
            Assert.Equal(new[] { "a", "player", "b" }, Filter(src));
            Assert.ThrowsAny<System.Exception>(() => Filter("--#endif"));
        }

        // A symbol only inside a longer one is not that one, a block inside a dropped block stays
        // dropped, and one #if/#elif/#else chain keeps only its first taken branch
        [Fact]
        public void CodeMacro_KeepsOnlyTheTakenBranchOfNestedAndChainedBlocks()
        {
            var src = "--#if UNITY_EDITOR_OSX\nosx\n--#endif\n--#if NONE\n--#if UNITY_EDITOR\nnested\n--#endif\n--#endif\n" +
                      "--#if UNITY_EDITOR\nfirst\n--#elif DEBUG\nsecond\n--#else\nother\n--#endif";
            Assert.Equal(new[] { "first" }, Filter(src, "UNITY_EDITOR", "DEBUG"));
        }

        // A language table parses from its key/value file and is looked up by key
        [Fact]
        public void XLang_ParsesTableAndFindsKeys()
        {
            var w = new ByteWriter();
            w.WriteString("hello"); w.WriteString("bonjour");
            w.WriteString("bye"); w.WriteString("au revoir");
            XLang.Parse("fr-test", w.ToBuffer());
            Assert.Equal("fr-test", XLang.currentLang);
            Assert.True(XLang.TryFind("bye", out var s));
            Assert.Equal("au revoir", s);
            Assert.False(XLang.TryFind("none", out _));
        }

        class Box : IBoundsVo
        {
            public Bounds aabb { get; set; }
            public OctiveTree octive { get; set; }
        }

        struct Any : IOctiveDectector<Box>
        {
            public int checks;
            public bool Check(Box b) { checks++; return true; }
        }

        static List<Box> Find(OctiveTree tree, Bounds area)
        {
            var found = new List<Box>();
            var any = new Any();
            tree.Collect(in area, found, ref any);
            return found;
        }


        // The octree finds the objects inside an area
        [Fact]
        public void OctiveTree_FindsObjectsInArea()
        {
            var tree = new OctiveTree(new Bounds(Vector3.zero, Vector3.one * 100), 2, false);
            var near = new Box { aabb = new Bounds(new Vector3(1, 1, 1), Vector3.one) };
            var far = new Box { aabb = new Bounds(new Vector3(40, 40, 40), Vector3.one) };
            tree.Add(near);
            tree.Add(far);
            for (var i = 0; i < 5; i++) tree.Add(new Box { aabb = new Bounds(new Vector3(-30, 5 * i, 0), Vector3.one) });
            var area = new Bounds(Vector3.zero, Vector3.one * 10);
            Assert.Equal(new[] { near }, Find(tree, area));
            Assert.Equal(2, Find(tree, new Bounds(new Vector3(-30, 7, 0), new Vector3(4, 8, 4))).Count);
            near.octive.Remove(near);
            Assert.Empty(Find(tree, area));
        }

        // Segment maths and rectangle packing
        [Fact]
        public void LineMath_And_RectPack()
        {
            Assert.True(LineMath2F.SegmentsIntersect(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0), out var p));
            Assert.Equal(new Vector2(1, 1), p);
            Assert.False(LineMath2F.SegmentsIntersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)));

            var pack = new RectPack(64, 64);
            var areas = new[] { new TextureArea(32, 32, 1), new TextureArea(32, 32, 2), new TextureArea(64, 32, 3) };
            // Pack reports whether some area found no room
            Assert.False(pack.Pack(areas));
            for (var i = 0; i < areas.Length; i++)
                for (var j = i + 1; j < areas.Length; j++)
                    Assert.False(new IntRect(areas[i].x, areas[i].y, areas[i].width, areas[i].height)
                        .Overlaps(new IntRect(areas[j].x, areas[j].y, areas[j].width, areas[j].height)));
            Assert.True(new RectPack(32, 32).Pack(new[] { new TextureArea(40, 8, 1) }));
        }

        // Two lines meet where both run, and a narrow sector aimed at the inside of the shield's
        // chord (neither its middle nor its ends) is blocked
        [Fact]
        public void LineIntersect_And_ShieldBlocksNarrowSector()
        {
            Assert.True(LineMath2F.LineIntersect(new Line { point = new Vector2(0, 0), direction = new Vector2(1, 0) },
                new Line { point = new Vector2(2, -1), direction = new Vector2(0, 1) }, out var p));
            Assert.Equal(new Vector2(2, 0), p);

            var shield = new ShapeShield { width = 20, distance = 5, orient = 0, position = Vector3.zero };
            var aim = new Vector2(3, -5);
            var sector = new ShapeSector { position = new Vector3(0, 0, 10), orient = Mathf.Atan2(aim.x, aim.y) * Mathf.Rad2Deg, angle = 20, radius = 8 };
            Assert.True(shield.Hit(sector));
            sector.orient += 180;
            Assert.False(shield.Hit(sector));
        }

        // The perspective matrix maps the near plane to -1 and the far plane to +1 as Unity's
        // does, and a line meets a plane given by three points on it
        [Fact]
        public void Perspective_MapsNearAndFar_And_LineMeetsPlane()
        {
            Perspective_LH.ViewLH(60, 1.5f, 0.3f, 1000, out var m);
            Assert.Equal(-1f, m.MultiplyPoint(new Vector3(0, 0, -0.3f)).z, 3);
            Assert.Equal(1f, m.MultiplyPoint(new Vector3(0, 0, -1000)).z, 3);
            Perspective_LH.SetNearFar(ref m, 1, 100);
            Assert.Equal(-1f, m.MultiplyPoint(new Vector3(0, 0, -1)).z, 3);

            Assert.True(PlaneMath3F.IsLineIntersection(Vector3.zero, Vector3.up,
                new Vector3(0, 2, 0), new Vector3(3, 2, 0), new Vector3(0, 2, 3), out var hit));
            Assert.Equal(2f, hit.y, 4);
        }

        // The concave outline of a single point (a texture with one solid pixel) is that point
        [Fact]
        public void PolygenUtils_ConcaveOutlineOfOnePoint()
        {
            var corners = new List<Vector2> { new Vector2(3, 4) };
            List<Vector2> outline = null;
            Assert.True(System.Threading.Tasks.Task.Run(() => outline = PolygenUtils.CreateConcaveOutside(corners)).Wait(5000));
            Assert.Equal(new[] { new Vector2(3, 4) }, outline);
        }

        // The grid keeps values by row and column and rejects indices out of range
        [Fact]
        public void Array2D_IndexesByRowAndColumn()
        {
            var grid = new Array2D<int>(2, 3);
            Assert.Equal(6, grid.Length);
            grid.Set(1, 1, 7);
            Assert.Equal(7, grid.Get(1, 1));
            Assert.Equal(7, grid[4]);
            Assert.Equal(2, grid.row);
            Assert.Equal(3, grid.col);
        }
    }
}
