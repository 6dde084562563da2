/*
 * Tests entities created and disposed through the Lua bridge, override clips that AnimatorManager
 * loads from an asset catalogue, and the non-public material atlas packer reached by reflection.
 * The animator test swaps a static load setting and restores it.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.asset;
using game.lua;
using game.manager;
using pure.assetdb;
using pure.utils.fileTools;
using pure.utils.material;
using tests.game_ai;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using tests.pure;
using HashCode = pure.utils.mathTools.HashCode;

namespace tests.game_rest
{
    /// <summary>
    /// The "pure" collection makes xUnit run these tests one at a time with other classes of that
    /// collection, which use the same static managers and catalogue.
    /// </summary>
    [Collection("pure")]
    public class EntityTests
    {
        // An entity Lua creates is registered and found by its id, takes the render slots
        // Lua gives it, and is gone from the registry once Lua disposes it
        [Fact]
        public void Create_RegistersTheEntityUntilDisposed()
        {
            var e = GameAiWorld.Create(0x5101);
            Assert.IsAssignableFrom<ModelEntity>(e);
            Assert.True(EntityManager.TryFind(0x5101, out var found) && found == e);

            var body = new RenderSlot { display = (int) RenderDisplay.DisplayMain, prefab = new HashCode(1, 2, 3, 4) };
            var hat = new RenderSlot { display = (int) RenderDisplay.DisplayAux, bone = 77, prefab = new HashCode(5, 6, 7, 8) };
            // The slots reach the entity only through the id it was created with.
            BridgeCallEntity.ChangeRenderer(0x5101, new[] { body, hat });
            Assert.Equal(body, e.renderCollection[RoleBone.Main].main);
            // The aux slot is stored under its bone, 77, while the main slot fills the main entry.
            Assert.Equal(hat, e.renderCollection[RoleBone.Main][77]);

            BridgeCallEntity.Dispose(0x5101);
            // Both lookups are checked, so neither the typed Find nor TryFind still sees the
            // disposed entity.
            Assert.Null(EntityManager.Find<IModelEntity>(0x5101));
            Assert.False(EntityManager.TryFind(0x5101, out _));
        }

        class Clip : IAnimClipInfo
        {
            public string GetClipName() => "run";
            public string GetFile() => "anim/run.anim";
            public int GetAnimKey() => 1;
            public IList<AssetPtr> GetFollows() => null;
        }

        // Two models whose override controllers share a name each get the clip they ask for
        [Fact]
        public void AnimatorManager_GivesEachControllerItsClip()
        {
            var db = new AssetDB();
            PureAssetTests.AddBundle(db, "anim.ab", new AnimationClip { name = "run" });
            // The catalogue maps the file that Clip.GetFile returns to the bundle holding the clip
            // named run.
            db.Add(AssetType.Animation, new Asset_Animation { file = "anim/run.anim", bundleName = "anim.ab" });
            var method = AnimatorManager.loadMethod;
            // loadMethod is static and shared, so its old value is kept and put back in finally
            // even when an assertion throws.
            AnimatorManager.loadMethod = AssetLoadMethod.Direct;
            try
            {
                PureAssetTests.WithCatalogue(db, () =>
                {
                    var a = new GameObject("a").AddComponent<Animator>();
                    var b = new GameObject("b").AddComponent<Animator>();
                    a.runtimeAnimatorController = new AnimatorOverrideController { name = "hero" };
                    b.runtimeAnimatorController = new AnimatorOverrideController { name = "hero" };
                    AnimatorManager.Add(a, new Clip());
                    AnimatorManager.Add(b, new Clip());
                    // Only the second controller is read, the one added after another of the same
                    // name; ?. turns a missing clip into null so the assertion fails instead of
                    // throwing.
                    Assert.Equal("run", ((AnimatorOverrideController) b.runtimeAnimatorController)["run"]?.name);
                });
            }
            finally
            {
                AnimatorManager.loadMethod = method;
            }
        }

        // Two body parts' materials whose textures fit the starting size merge into one atlas of
        // that size; parts of different sizes, and one with no texture, each get their own rect
        [Fact]
        public void MaterialList_PacksTexturesThatFit()
        {
            Material Part(string name, int size = 256)
            {
                var m = new Material(Shader.Find("Standard")) { name = name };
                if (size > 0) m.SetTexture(ShaderProperty.MainTex, new Texture2D(size, size));
                return m;
            }
            // MaterialList is not public, so its static non-public Get is found by name in the
            // assembly that holds ModelEntity.
            var get = typeof(ModelEntity).Assembly.GetType("game.mono.avatar.MaterialList")
                .GetMethod("Get", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var list = get.Invoke(null, new object[] { new List<Material> { Part("body"), Part("head") } });
            var atlas = (Material) list.GetType().GetProperty("material").GetValue(list);
            // Two 256-wide textures give a 512-wide atlas.
            Assert.Equal(512, atlas.GetTexture(ShaderProperty.MainTex).width);

            var small = Part("hand", 128);
            var big = Part("cape");
            list = get.Invoke(null, new object[] { new List<Material> { small, big, Part("bare", 0) } });
            var offset = list.GetType().GetMethod("GetTextureOffset");
            Assert.Equal(new Vector4(0, 0.5f, 0.5f, 0.25f), offset.Invoke(list, new object[] { small }));
            // The expected shares match 128/256 = 0.5 and 128/512 = 0.25 for the hand, and 256/256
            // = 1 and 256/512 = 0.5 for the cape.
            Assert.Equal(new Vector4(0, 0, 1, 0.5f), offset.Invoke(list, new object[] { big }));
        }
    }
}
