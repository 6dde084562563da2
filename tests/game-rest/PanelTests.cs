using System;
using game.mediator;
using game.mediator.enums;
using game.mediator.setting;
using pure.assetdb;
using pure.ui;
using pure.utils.fileTools;
using pure.utils.task;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace tests.game_rest
{
    [Collection("pure")]
    public class PanelTests
    {
        class Setting : LayerSetting_Dll { }

        /// The UI canvas with its Top layer, as the start lays it out, and the base mediator type
        /// the generated registry registers.
        static void Lay()
        {
            if (!CanvasManager.inited)
            {
                var c = new GameObject("Group_UI", typeof(RectTransform)).AddComponent<Canvas>();
                new GameObject("Top", typeof(RectTransform)).transform.SetParent(c.transform, false);
                var go = new GameObject("LayerSetting");
                go.AddComponent<AudioSource>();
                var s = go.AddComponent<Setting>();
                s.canvas = new[] { c };
                CanvasManager.Init(s);
            }
            try { MediatorFactory.Add<BaseMediator>(MediatorType.Base); }
            catch (ArgumentException) { }
        }

        static PanelSetting_Root Root(string panel, string prefab, MediatorType type)
        {
            var root = new PanelSetting_Root();
            var module = root.AddChild(new PanelSetting_Module());
            module.AddChild(new PanelSetting_Panel { mediatorName = panel, mediatorType = type, layer = "Top", prefab = prefab, lifeMode = AssetLife.Application });
            return root;
        }

        static void Frames(int n)
        {
            for (var i = 0; i < n; i++) CoroutineTask.Update();
        }

        // job 41: the panel tree registers a panel; Open loads its prefab into its layer and Close
        // hides it again
        [Fact]
        public void OpenAndClose_ShowsAndHidesThePanelView()
        {
            Lay();
            var prefab = new GameObject("bag", typeof(RectTransform), typeof(global::mono.ui.elements.Panel));
            Player.AddAssetBundle(FileTools.streamAssetAssetsPath + "/ui_rest.ab", prefab);
            var db = new AssetDB();
            db.Add(AssetType.Bundle, new Asset_Bundle { file = "ui_rest.ab", storge = AssetStorge.Local });
            db.Add(AssetType.Prefab, new Asset_Prefab { file = "ui/bag.prefab", bundleName = "ui_rest.ab" });
            var old = AssetDB.instance;
            AssetDB.SetInstance(db);
            try
            {
                PanelManager.ParseRoot(Root("bag", "ui/bag.prefab", MediatorType.Base));
                var med = PanelManager.Open("bag");
                Frames(10);
                Assert.True(PanelManager.IsPanelOpen("bag"));
                Assert.Same(CanvasManager.uiGroup.GetLayerByName("Top").transform, med.transform.parent);
                Assert.True(med.view.activeSelf);

                PanelManager.Close("bag");
                Frames(10);
                Assert.False(PanelManager.IsPanelOpen("bag"));
                Assert.NotSame(CanvasManager.uiGroup.GetLayerByName("Top").transform, med.transform.parent);
                Assert.False(med.view.activeSelf);
            }
            finally
            {
                AssetDB.SetInstance(old);
            }
        }
    }
}
