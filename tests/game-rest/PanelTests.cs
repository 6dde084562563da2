using System;
using game.mediator;
using game.mediator.enums;
using game.mediator.setting;
using pure.assetdb;
using game.ui;
using pure.ui;
using pure.utils.fileTools;
using pure.utils.task;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using tests.pure;

namespace tests.game_rest
{
    [Collection("pure")]
    public class PanelTests
    {
        class Setting : LayerSetting_Dll { }

        /// The UI canvas with its Top layer, as the start lays it out, and the base mediator type
        /// the generated registry registers.
        internal static void Lay()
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

        internal static PanelSetting_Root Root(string panel, string prefab, MediatorType type)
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

        /// Runs n player frames of 0.1 s, each with its coroutine tasks.
        static void Play(int n)
        {
            for (var i = 0; i < n; i++)
            {
                Player.RunFrame(0.1f);
                CoroutineTask.Update();
            }
        }

        /// A Base panel whose prefab (with a panel root) is in a bundle of the catalogue.
        static void WithPanel(string name, GameObject prefab, Action<GameMediator> body)
        {
            Lay();
            prefab.AddComponent<global::mono.ui.elements.Panel>();
            var db = new AssetDB();
            PureAssetTests.AddBundle(db, name + ".ab", prefab);
            db.Add(AssetType.Prefab, new Asset_Prefab { file = $"ui/{name}.prefab", bundleName = name + ".ab" });
            PureAssetTests.WithCatalogue(db, () =>
            {
                PanelManager.ParseRoot(Root(name, $"ui/{name}.prefab", MediatorType.Base));
                body(PanelManager.Open(name));
            });
        }

        // The panel tree registers a panel; Open loads its prefab into its layer and Close
        // hides it again
        [Fact]
        public void OpenAndClose_ShowsAndHidesThePanelView()
        {
            WithPanel("bag", new GameObject("bag", typeof(RectTransform)), med =>
            {
                Frames(10);
                Assert.True(PanelManager.IsPanelOpen("bag"));
                Assert.Same(CanvasManager.uiGroup.GetLayerByName("Top").transform, med.transform.parent);
                Assert.True(med.view.activeSelf);

                PanelManager.Close("bag");
                Frames(10);
                Assert.False(PanelManager.IsPanelOpen("bag"));
                Assert.NotSame(CanvasManager.uiGroup.GetLayerByName("Top").transform, med.transform.parent);
                Assert.False(med.view.activeSelf);
            });
        }

        // a panel whose prefab was missing at its first open opens when asked again once the
        // prefab is there (the failed load was kept and every later open stopped)
        [Fact]
        public void Open_AfterAFailedLoad_ShowsThePanelOnceItsPrefabIsThere()
        {
            Lay();
            var old = AssetDB.instance;
            AssetDB.SetInstance(new AssetDB());
            try
            {
                PanelManager.ParseRoot(Root("mail", "ui/mail.prefab", MediatorType.Base));
                PanelManager.Open("mail");
                Frames(10);
                Assert.False(PanelManager.IsPanelOpen("mail"));
            }
            finally
            {
                AssetDB.SetInstance(old);
            }
            WithPanel("mail", new GameObject("mail", typeof(RectTransform)), med =>
            {
                Frames(10);
                Assert.True(PanelManager.IsPanelOpen("mail"));
                Assert.True(med.view.activeSelf);
            });
        }

        // A script listens through its panel to a change of a widget in the view; choosing
        // another page shows that page alone and the script hears the widget's name
        [Fact]
        public void LuaListener_HearsWidgetChange()
        {
            var prefab = new GameObject("shop", typeof(RectTransform));
            var tabs = new GameObject("tabs", typeof(RectTransform));
            tabs.transform.SetParent(prefab.transform, false);
            var group = tabs.AddComponent<global::mono.ui.elements.GroupIndexVisible>();
            group.elements = new[] { new GameObject("weapons"), new GameObject("armour") };
            WithPanel("shop", prefab, med =>
            {
                Frames(10);
                var env = tests.game_ai.GameAiWorld.Lua();
                env.DoString("function on_tabs(name) heard_tabs = name end");
                var view = med.FindChild("tabs").GetComponent<GroupIndexVisible_Dll>();
                Assert.Same(view, med.AddListener("tabs", 1, env.Global.Get<XLua.LuaFunction>("on_tabs")));
                view.selectedIndex = 1;
                Assert.Equal("tabs", env.Global.Get<string>("heard_tabs"));
                Assert.False(view.elements[0].activeSelf);
                Assert.True(view.elements[1].activeSelf);
            });
        }

        // A bar stretched over a 100 wide container at 0.3 covers the container's first 30%
        [Fact]
        public void Bar_AtRatio_CoversThatShareOfTheContainer()
        {
            var go = new GameObject("hp", typeof(RectTransform));
            go.SetActive(false);
            var container = new GameObject("bg", typeof(RectTransform)).GetComponent<RectTransform>();
            container.SetParent(go.transform, false);
            container.sizeDelta = new Vector2(100, 20);
            var over = new GameObject("over", typeof(RectTransform)).GetComponent<RectTransform>();
            over.SetParent(container, false);
            over.sizeDelta = Vector2.zero;
            var bar = go.AddComponent<global::mono.ui.elements.Bar>();
            bar.overRect = over;
            go.SetActive(true);
            bar.SetValue(0.3f);
            var corners = new Vector3[4];
            over.GetWorldCorners(corners);
            Assert.Equal(-50, corners[0].x, 3);
            Assert.Equal(-20, corners[2].x, 3);
        }

        // A bar set at once while a tween from an earlier rise still runs stays where it was set
        [Fact]
        public void Bar_SetDuringTween_StaysAtTheSetValue()
        {
            var go = new GameObject("mp", typeof(RectTransform));
            go.SetActive(false);
            var container = new GameObject("bg", typeof(RectTransform)).GetComponent<RectTransform>();
            container.SetParent(go.transform, false);
            var over = new GameObject("over", typeof(RectTransform)).GetComponent<RectTransform>();
            over.SetParent(container, false);
            var bar = go.AddComponent<global::mono.ui.elements.Bar>();
            bar.overRect = over;
            bar.tweenMode = PBar_Dll.TweenMode.Increase;
            go.SetActive(true);
            bar.value = 0.8f;
            bar.SetValue(0.2f);
            for (var i = 0; i < 10; i++) Player.RunFrame(0.1f);
            Assert.Equal(0.2f, over.anchorMax.x, 3);
            UnityEngine.Object.Destroy(go);
        }

        // A log setting switched off and on again, as UI toggling does, keeps its pool
        // without an error
        [Fact]
        public void LogSetting_OffAndOnAgain_RegistersWithoutError()
        {
            var canvas = new GameObject("logs", typeof(RectTransform), typeof(Canvas));
            var go = new GameObject("log", typeof(RectTransform));
            go.transform.SetParent(canvas.transform, false);
            var errors = new System.Collections.Generic.List<string>();
            Application.LogCallback seen = (m, st, t) => { if (m.Contains("pool 7701")) errors.Add(m); };
            Application.logMessageReceived += seen;
            try
            {
                go.SetActive(false);
                go.AddComponent<global::mono.log.LogSetting>().id = 7701;
                go.SetActive(true);
                go.SetActive(false);
                go.SetActive(true);
                Assert.Empty(errors);
            }
            finally
            {
                Application.logMessageReceived -= seen;
                UnityEngine.Object.DestroyImmediate(canvas);
            }
        }

        // The offsets of a rich text's image tag read alike on a device whose locale writes a
        // decimal comma
        [Fact]
        public void HtmlPosition_ReadsFractionsUnderADecimalCommaLocale()
        {
            Locale.WithDecimalComma(() =>
            {
                var hp = HtmlPosition.Read("x=0.5 y=-1.25");
                Assert.Equal(0.5f, hp.x);
                Assert.Equal(-1.25f, hp.y);
            });
        }

        // A stick lifted and pressed again before the next tick stays on the followed
        // entity's input, so the drag that follows still steers it
        [Fact]
        public void Joystick_PressedAgainBeforeTheTick_StaysOnTheEntity()
        {
            var host = tests.game_ai.GameAiWorld.Create(0x7601);
            game.ai.entity.SceneIO.Init(host, game.ai.entity.SceneIOType.Default);
            var follow = game.manager.SceneCenter.followTarget;
            game.manager.SceneCenter.followTarget = host;
            var canvas = new GameObject("hud", typeof(RectTransform), typeof(Canvas));
            var go = new GameObject("stick", typeof(RectTransform));
            go.SetActive(false);
            go.transform.SetParent(canvas.transform, false);
            var stick = go.AddComponent<global::mono.ui.joystick.FlexJoystick>();
            typeof(FlexJoystick_Dll).GetField("_controller", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(stick, new GameObject("ctrl", typeof(RectTransform)));
            go.SetActive(true);
            try
            {
                var press = new PointerEventData(null) { position = Vector2.zero };
                ((IPointerDownHandler)stick).OnPointerDown(press);
                ((IPointerUpHandler)stick).OnPointerUp(press);
                ((IPointerDownHandler)stick).OnPointerDown(press);
                tests.game_ai.GameAiWorld.Frame(1);
                Assert.True(host.io.heap.Contains(stick));
            }
            finally
            {
                game.manager.SceneCenter.followTarget = follow;
                UnityEngine.Object.DestroyImmediate(canvas);
                game.lua.BridgeCallEntity.Dispose(0x7601);
            }
        }

        // A list pane without a scroll rect lays its first cell at the pane's top-left corner
        [Fact]
        public void DataPane_FirstCellAtTopLeft()
        {
            var go = new GameObject("list", typeof(RectTransform));
            go.SetActive(false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(200, 100);
            var pane = go.AddComponent<global::mono.ui.controls.UIDataPane>();
            pane.prefab = new GameObject("look", typeof(RectTransform));
            var layout = go.AddComponent<global::mono.ui.grid.GridLayout_Align>();
            layout.columnWidth = 50;
            layout.rowHeight = 20;
            var cell = new GameObject("cell", typeof(RectTransform)).GetComponent<RectTransform>();
            cell.anchorMin = cell.anchorMax = cell.pivot = Vector2.up;
            cell.sizeDelta = new Vector2(50, 20);
            typeof(UIDataPane_Dll).GetField("_skinList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(pane, new[] { cell.gameObject });
            go.SetActive(true);
            pane.SetList(new object[] { "a", "b" });
            pane.DrawNow();
            var corners = new Vector3[4];
            ((RectTransform)go.transform.Find("Content").GetChild(0)).GetWorldCorners(corners);
            Assert.Equal(-100, corners[1].x, 3);
            Assert.Equal(50, corners[1].y, 3);
        }

        // A click on a link of a rich text, found by the event system's raycast, hands the
        // text's name and the link's href to its listener
        [Fact]
        public void RichTextLink_ClickRaisesNameAndHref()
        {
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas), typeof(EventSystem));
            var rich = new GameObject("chat", typeof(RectTransform)).AddComponent<global::mono.ui.elements.RichText>();
            rich.transform.SetParent(canvas.transform, false);
            rich.rectTransform.sizeDelta = new Vector2(200, 40);
            rich.text = "go <a href=shop>here</a>";
            (string, string) heard = default;
            rich.AddListener((n, href) => heard = (n, href));
            Player.RunFrame(0.1f);

            // the text's rect is (-100, -20)-(100, 20); "here" is its 4th to 7th characters, 7 wide each
            var es = canvas.GetComponent<EventSystem>();
            var click = new PointerEventData(es) { position = new Vector2(-70, 10) };
            var hits = new System.Collections.Generic.List<RaycastResult>();
            es.RaycastAll(click, hits);
            hits[0].gameObject.GetComponent<IPointerClickHandler>().OnPointerClick(click);
            Assert.Equal(("chat", "shop"), heard);
            UnityEngine.Object.Destroy(canvas);
        }

        // A skill button whose locate mode is set while it is hidden shows its trigger again
        // when it is shown
        [Fact]
        public void SkillControl_ModeSetWhileHidden_ShowsTriggerOnEnable()
        {
            var go = new GameObject("skill", typeof(RectTransform));
            go.SetActive(false);
            var presser = new GameObject("presser", typeof(RectTransform)).AddComponent<global::mono.ui.joystick.SkillTrigger_Normal>();
            presser.transform.SetParent(go.transform, false);
            var control = go.AddComponent<global::mono.ui.joystick.SkillControl>();
            control.presser = presser;
            go.SetActive(true);
            go.SetActive(false);
            ((IValueField<int>)control).SetValue((int)game.ai.machine.vo.SkillLocateMode.AutoLock);
            go.SetActive(true);
            Assert.True(presser.gameObject.activeSelf);
        }

        // A typing text given a shorter text while it still types types the new text and
        // tells its end once
        [Fact]
        public void TextPrint_ShorterTextWhilePrinting_EndsOnce()
        {
            var go = new GameObject("say", typeof(RectTransform));
            var label = new GameObject("label", typeof(RectTransform)).AddComponent<global::mono.ui.elements.PText>();
            label.transform.SetParent(go.transform, false);
            var print = go.AddComponent<global::mono.ui.elements.TextPrint>();
            var ends = 0;
            print.AddListener(_ => ends++);
            print.text = "hello";
            Player.RunFrame(0.2f);
            print.text = "ok";
            for (var i = 0; i < 10; i++) Player.RunFrame(0.2f);
            Assert.Equal("ok", label.text);
            Assert.Equal(1, ends);
        }

        // In a toggle group, switching on a toggle before the one that is on tells the
        // group's listeners
        [Fact]
        public void ToggleGroup_EarlierToggleOn_RaisesChange()
        {
            var go = new GameObject("tabs", typeof(RectTransform));
            var group = go.AddComponent<global::mono.ui.elements.ToggleGroup>();
            var toggles = new PToggle_Dll[3];
            for (var i = 0; i < toggles.Length; i++)
            {
                toggles[i] = new GameObject("tab" + i, typeof(RectTransform)).AddComponent<global::mono.ui.elements.PToggle>();
                toggles[i].transform.SetParent(go.transform, false);
                toggles[i].group = group;
            }
            toggles[2].isOn = true;
            string heard = null;
            group.AddListener(n => heard = n);
            toggles[0].isOn = true;
            Assert.Equal("tabs", heard);
            Assert.False(toggles[2].isOn);
        }

        // A password input that showed its placeholder keeps a value set from code masked
        [Fact]
        public void TextInput_PasswordSetFromCode_StaysMasked()
        {
            var look = new GameObject("look", typeof(RectTransform));
            look.SetActive(false);
            look.AddComponent<UnityEngine.UI.InputField>();
            new GameObject("label", typeof(RectTransform)).AddComponent<global::mono.ui.elements.PText>().transform.SetParent(look.transform, false);
            var go = new GameObject("password", typeof(RectTransform));
            go.SetActive(false);
            var input = go.AddComponent<global::mono.ui.controls.UITextInput>();
            input.prefab = look;
            input.contentType = UnityEngine.UI.InputField.ContentType.Password;
            go.SetActive(true);
            input.DrawNow();
            input.text = "secret";
            input.DrawNow();
            Assert.Equal(UnityEngine.UI.InputField.ContentType.Password, go.GetComponentInChildren<UnityEngine.UI.InputField>().contentType);
        }

        // A bar given a new range after it was drawn shows the value within that range
        [Fact]
        public void UIBar_RangeSetAfterDraw_ReachesTheBar()
        {
            var look = new GameObject("look", typeof(RectTransform));
            look.SetActive(false);
            look.AddComponent<global::mono.ui.elements.Bar>();
            var go = new GameObject("exp", typeof(RectTransform));
            go.SetActive(false);
            var bar = go.AddComponent<global::mono.ui.controls.UIBar>();
            bar.prefab = look;
            go.SetActive(true);
            bar.DrawNow();
            ((IRangeField<float>)bar).SetRange(0, 10);
            bar.value = 5;
            bar.DrawNow();
            Assert.Equal(0.5f, bar.normalizedValue, 3);
        }

        class Look : UICore { protected override void Draw() { } }

        /// Opens a local bundle three frames later, as a disk read may on a device.
        class SlowBundle : global::pure.net.ILoadRunner
        {
            public global::pure.net.Req_AssetBundle req;
            public bool error => false;
            public bool fatal => true;
            public long byteLoaded => 0;
            public long byteTotal => 0;
            public void Dispose() { }

            public System.Collections.IEnumerator Start()
            {
                for (var i = 0; i < 3; i++) yield return null;
                req.OnComplete(AssetBundle.LoadFromFile(req.url));
            }
        }

        /// A nearby button over a look, whose styles are prefabs each in its own bundle that opens
        /// three frames late.
        static void WithNearByButton(Action<GameObject, IValueField<string>, Look> body, params GameObject[] styles)
        {
            var db = new AssetDB();
            foreach (var style in styles)
            {
                PureAssetTests.AddBundle(db, style.name + ".ab", style);
                db.Add(AssetType.Prefab, new Asset_Prefab { file = $"Assets/ui/{style.name}.prefab", bundleName = style.name + ".ab" });
            }
            var runners = global::pure.net.Req_AssetBundle.runnerFactory;
            global::pure.net.Req_AssetBundle.runnerFactory = r => new SlowBundle { req = r };
            var go = new GameObject("button", typeof(RectTransform));
            var look = go.AddComponent<Look>();
            var button = go.AddComponent<global::mono.ui.elements.EntityNeayByRetriever>();
            try
            {
                PureAssetTests.WithCatalogue(db, () => body(go, button, look));
            }
            finally
            {
                global::pure.net.Req_AssetBundle.runnerFactory = runners;
                UnityEngine.Object.DestroyImmediate(go);
            }
        }

        // A nearby button hidden while its style still loads takes the style when shown again
        [Fact]
        public void NearByButton_HiddenWhileItsStyleLoads_TakesItWhenShown()
        {
            WithNearByButton((go, button, look) =>
            {
                button.SetValue("Assets/ui/talk.prefab");
                go.SetActive(false);
                go.SetActive(true);
                Play(10);
                Assert.Equal("talk", look.prefab ? look.prefab.name : null);
            }, new GameObject("talk"));
        }

        // A nearby button given a style whose bundle is open, while an earlier style still loads,
        // keeps the later style
        [Fact]
        public void NearByButton_StyleChangedWhileTheOldOneLoads_KeepsTheNewOne()
        {
            WithNearByButton((go, button, look) =>
            {
                button.SetValue("Assets/ui/trade.prefab");
                Play(10);
                button.SetValue("Assets/ui/quest.prefab");
                button.SetValue("Assets/ui/trade.prefab");
                Play(10);
                Assert.Equal("trade", look.prefab ? look.prefab.name : null);
            }, new GameObject("trade"), new GameObject("quest"));
        }

        /// A figure with one Complex part on a 3D canvas, whose looks are prefabs of a bundle that
        /// opens three frames late, each under the guid of its slot.
        static void WithFigure(string bundle, Action<global::mono.ui.AvatarImage3D> body,
            params (game.ai.entity.RenderSlot slot, GameObject prefab)[] looks)
        {
            var db = new AssetDB();
            var assets = new UnityEngine.Object[looks.Length];
            for (var i = 0; i < looks.Length; i++)
            {
                assets[i] = looks[i].prefab;
                db.Add(AssetType.Prefab, new Asset_Prefab { file = $"Assets/role/{looks[i].prefab.name}.prefab", bundleName = bundle, guid = looks[i].slot.prefab });
            }
            PureAssetTests.AddBundle(db, bundle, assets);
            var runners = global::pure.net.Req_AssetBundle.runnerFactory;
            global::pure.net.Req_AssetBundle.runnerFactory = r => new SlowBundle { req = r };
            var space = new GameObject("space");
            space.AddComponent<Camera>();
            var ui = new GameObject("ui", typeof(RectTransform));
            ui.SetActive(false);
            var canvas = ui.AddComponent<global::mono.ui.Canvas3D>();
            canvas.image = ui.AddComponent<UnityEngine.UI.Image>();
            canvas.material = new Material((Shader)null);
            canvas.enviorment = space;
            var figure = new GameObject("figure", typeof(RectTransform)).AddComponent<global::mono.ui.AvatarImage3D>();
            figure.transform.SetParent(ui.transform, false);
            figure.parts = new[] { new AvatarImage3D_Dll.AvatarPart { name = "body", type = game.ai.entity.RendererType.Complex } };
            ui.SetActive(true);
            try
            {
                PureAssetTests.WithCatalogue(db, () => body(figure));
            }
            finally
            {
                global::pure.net.Req_AssetBundle.runnerFactory = runners;
                UnityEngine.Object.DestroyImmediate(ui);
            }
        }

        static game.ai.entity.RenderSlot Slot(game.ai.entity.RenderDisplay display, uint prefab, int bone = 0) =>
            new game.ai.entity.RenderSlot { display = (int)display, prefab = new global::pure.utils.mathTools.HashCode(prefab, 0, 0, 0), bone = bone };

        // A figure whose body still loads when a part is put on still shows the body
        [Fact]
        public void AvatarImage_PartPutOnWhileTheBodyLoads_ShowsTheBody()
        {
            var hat = new GameObject("hat");
            hat.AddComponent<global::mono.fbx.AvatarInfo>();
            var main = Slot(game.ai.entity.RenderDisplay.DisplayMain, 1);
            var aux = Slot(game.ai.entity.RenderDisplay.DisplayAux, 2, 3);
            WithFigure("hero.ab", figure =>
            {
                figure.ChangeRenderer(new[] { main });
                Play(2);
                figure.ChangeRenderer(new[] { main, aux });
                Play(20);
                Assert.Equal(1, figure.rootTransform.childCount);
            }, (main, new GameObject("hero")), (aux, hat));
        }

        // A figure whose body is changed in the frame the old body's load ends shows the new body
        [Fact]
        public void AvatarImage_BodyChangedAsTheOldOneLoads_ShowsTheNewBody()
        {
            var hero = Slot(game.ai.entity.RenderDisplay.DisplayMain, 1);
            var knight = Slot(game.ai.entity.RenderDisplay.DisplayMain, 2);
            WithFigure("knight.ab", figure =>
            {
                figure.ChangeRenderer(new[] { hero });
                Play(4);
                figure.ChangeRenderer(new[] { knight });
                Play(20);
                Assert.Equal("knight(Clone)", figure.rootTransform.GetChild(0).name);
            }, (hero, new GameObject("hero")), (knight, new GameObject("knight")));
        }
    }
}
