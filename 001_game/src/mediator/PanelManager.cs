/*
 * Holds every panel mediator in a static map keyed by mediator id, filled by walking the settings
 * tree from root to modules to panels with ParseRoot. Each panel is filtered by its enabled flags,
 * the debug flag and an optional predicate, may get a desktop prefab swapped in, is built by
 * MediatorFactory and initialised, then registered unless its id is taken. Lua and game code then
 * open, close, query and scene-switch panels by name through this map, with the same predicate
 * gating most lookups. Temporary panels are stored once as a template, and TryGet builds a fresh
 * instance on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using game.mediator.enums;
using game.mediator.setting;
using JetBrains.Annotations;
using pure.assetdb;
using pure.lua;
using pure.utils;
using pure.utils.debug;
using UnityEngine;
using XLua;

namespace game.mediator
{
    [LuaNameSpace]
    [LuaCallCSharp]
    public static class PanelManager
    {
        /// <summary>
        /// Keyed by mediator id; the first registration of an id wins, and Clear finalises and
        /// empties all entries.
        /// </summary>
        static readonly Dictionary<string, GameMediator> s_map = new Dictionary<string, GameMediator>();
        /// <summary>
        /// Used only when SetDesktopProfile(true) was called before parsing; keys are matched
        /// against mediatorName exactly, case included.
        /// </summary>
        private static readonly Dictionary<string, string> s_desktopPrefabOverrides =
            new Dictionary<string, string>(StringComparer.Ordinal)
            {
                { "BottomRightlPanel_Scene", "Assets/Res/UI/Panel/Scene/main_sp/bottom_right/BottomRightPanel_PC.prefab" },
            };
        /// <summary>
        /// Optional filter by panel name; null means every panel is enabled.
        /// </summary>
        private static Func<string, bool> s_panelEnabledPredicate;
        private static bool s_desktopProfile;

        /// <summary>
        /// Calls Fin on each mediator before dropping the map, so ParseRoot must run again before
        /// any lookup succeeds.
        /// </summary>
        public static void Clear()
        {
            foreach(var panel in s_map.Values)
            {
                panel.Fin();
            }

            s_map.Clear();
        }

        public static void SetPanelEnabledPredicate(Func<string, bool> predicate)
        {
            s_panelEnabledPredicate = predicate;
        }

        public static void SetDesktopProfile(bool desktop)
        {
            s_desktopProfile = desktop;
        }

        /// <summary>
        /// A predicate that throws is logged and the panel counts as enabled, so a throwing filter
        /// does not hide a panel.
        /// </summary>
        [LuaNameSpace]
        public static bool IsPanelEnabled(string panelName)
        {
            if(s_panelEnabledPredicate == null)
            {
                return true;
            }

            try
            {
                return s_panelEnabledPredicate(panelName);
            }
            catch(Exception ex)
            {
                GlobalLogger.Error(ex);
                return true;
            }
        }

        /// <summary>
        /// Only direct children that are enabled modules are parsed; any other child is logged and
        /// skipped, and the walk goes on.
        /// </summary>
        public static void ParseRoot(PanelSetting_Root root)
        {
            var n = root.numChildren;

            for(var i = 0; i < n; i++)
            {
                var child = root.GetChildAt(i);
                var module = child as PanelSetting_Module;
                if(module == null)
                {
                    GlobalLogger.Error("Init Mediator : first level of root children must be module");
                    continue;
                }

                if(!module.enabled)
                {
                    continue;
                }

                parse_module(module);
            }
        }

        private static void parse_module(PanelSetting_Module module)
        {
            var n = module.numChildren;
            for(var i = 0; i < n; i++)
            {
                var panel = module.GetChildAt(i) as PanelSetting_Panel;
                if(panel == null)
                {
                    GlobalLogger.Error("Init Mediator : first level of module children must be panel");
                    continue;
                }

                // Panels flagged disableOnDebuging are dropped while AssetUtils.isPcDebuging is
                // set, before the enabled check.
                if(AssetUtils.isPcDebuging && panel.disableOnDebuging)
                {
                    continue;
                }

                if(!panel.enabled)
                {
                    continue;
                }

                parse_panel(panel);
            }
        }

        /// <summary>
        /// Disabled, unknown or failing panels never reach register: a factory result that isn't a
        /// GameMediator is logged as undefined, and an exception from Initialize is logged with the
        /// mediator's name and the panel is dropped.
        /// </summary>
        private static void parse_panel(PanelSetting_Panel setting)
        {
            if(!IsPanelEnabled(setting.mediatorName))
            {
                return;
            }

            // Runs before the factory call because it rewrites setting.prefab in place, so the
            // factory and Initialize see the replaced prefab.
            resolve_platform_prefab(setting);
            GameMediator mediator = MediatorFactory.CreateInstance(setting) as GameMediator;
            if(mediator == null)
            {
                GlobalLogger.Error(setting.mediatorName + " is undefine");
                return;
            }

            try
            {
                mediator.Initialize(setting);
            }
            catch(Exception ex)
            {
                GlobalLogger.Error(mediator.name + " init fail");
                GlobalLogger.Error(ex);
                return;
            }

            register(mediator);
        }

        private static void resolve_platform_prefab(PanelSetting_Panel setting)
        {
            if(!s_desktopProfile)
            {
                return;
            }

            if(s_desktopPrefabOverrides.TryGetValue(setting.mediatorName, out var prefab))
            {
                setting.prefab = prefab;
            }
        }

        /// <summary>
        /// A duplicate id keeps the earlier mediator and logs the files of both.
        /// </summary>
        private static void register(GameMediator mediator)
        {
            if(!s_map.TryGetValue(mediator.id, out var source))
            {
                s_map.Add(mediator.id, mediator);
            }
            else
            {
                GlobalLogger.Error("Panel conflict at ID:" + mediator.id + ", " + source.file + ", " + mediator.file);
            }
        }

        /// <summary>
        /// Returns null for a disabled or unregistered name; for a temporary panel the returned
        /// mediator is the new instance built by TryGet, not the stored one.
        /// </summary>
        [LuaNameSpace]
        public static GameMediator Open(string panelName, object obj = null, object position = null)
        {
            if(!IsPanelEnabled(panelName))
            {
                return null;
            }

            if(TryGet(panelName, out var mediator))
            {
                mediator.Show(obj, position);
            }

            return mediator;
        }

        /// <summary>
        /// Unlike GetMediator, a missing name is logged. When the stored mediator is Temporary, med
        /// is replaced by a newly built and initialised copy that is not added to the map, so each
        /// call yields a different instance.
        /// </summary>
        [BlackList]
        [PublicAPI]
        public static bool TryGet(string name, out GameMediator med)
        {
            if(!IsPanelEnabled(name))
            {
                med = null;
                return false;
            }

            if(!s_map.TryGetValue(name, out med))
            {
                GlobalLogger.Error("PanelManager.Open() " + name + " not found");
                return false;
            }

            if(med.setting.mediatorType == MediatorType.Temporary)
            {
                med = create_temporary(med);
            }

            return true;
        }

        /// <summary>
        /// Throws when the factory result isn't a GameMediator; exceptions from Initialize reach
        /// the caller, unlike in parse_panel.
        /// </summary>
        private static GameMediator create_temporary(MediatorCore source)
        {
            if(!(MediatorFactory.CreateInstance(source.setting) is GameMediator mediator))
            {
                throw new Exception(source.name + " is not a temperary panel");
            }

            mediator.Initialize(source.setting);
            return mediator;
        }

        /// <summary>
        /// Looks up the map directly without the enabled predicate, so for a temporary panel it
        /// hides the stored template, not copies returned by Open. A Lua function passed as obj
        /// becomes the hide callback, called with the panel name, and Hide then receives null
        /// instead of the function.
        /// </summary>
        [LuaNameSpace]
        public static MediatorCore Close(string panelName, object obj = null)
        {
            if(!s_map.TryGetValue(panelName, out GameMediator mediator))
            {
                return null;
            }

            if(obj is LuaFunction luaFunc)
            {
                obj = null;
                mediator.hideCallback = () => { luaFunc.Action(panelName); };
            }

            mediator.Hide(obj);
            return mediator;
        }

        /// <summary>
        /// Returns null for disabled or missing names without logging.
        /// </summary>
        [LuaNameSpace]
        public static MediatorCore GetMediator(string name)
        {
            if(!IsPanelEnabled(name))
            {
                return null;
            }

            if(s_map.TryGetValue(name, out var med))
            {
                return med;
            }

            return null;
        }

        /// <summary>
        /// Hides each active mediator whose automatic flags include Close and disposes those whose
        /// lifeMode is at or below AssetLife.SceneLife; disposed entries stay in the map.
        /// </summary>
        [BlackList]
        public static void CloseBySceneType(int sceneType)
        {
            foreach(var mediator in s_map)
            {
                var med = mediator.Value;
                if((med.setting.automatic & PanelAutomatic.Close) != 0)
                {
                    if(med.active)
                    {
                        med.Hide(null);
                    }

                    if(med.setting.lifeMode <= AssetLife.SceneLife)
                    {
                        med.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Shows every enabled mediator tied to the scene type in one call; each is wrapped on its
        /// own, so one failing Show is logged without stopping the rest.
        /// </summary>
        [BlackList]
        public static void OpenBySceneType(int sceneType)
        {
            foreach(var mediator in s_map.Values)
            {
                try
                {
                    if(!IsPanelEnabled(mediator.id))
                    {
                        continue;
                    }

                    if(mediator.IsRelativeToScene(sceneType))
                    {
                        mediator.visible = true;
                        mediator.Show(null, null);
                    }
                }
                catch(Exception ex)
                {
                    GlobalLogger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Coroutine that opens scene panels one at a time: it waits a frame before each Show, then
        /// yields each frame until the mediator reports available or 100 seconds of unscaled time
        /// pass, in which case it logs a failure and moves on. Opening at unscaled time 12.0 gives
        /// a deadline of 112.0. A Show that throws is logged and skips the wait.
        /// </summary>
        public static IEnumerator AsyncOpenScenePanel(int sceneType)
        {
            foreach(var mediator in s_map.Values)
            {
                if(!IsPanelEnabled(mediator.id))
                {
                    continue;
                }

                if(!mediator.IsRelativeToScene(sceneType))
                {
                    continue;
                }

                Debug.Log(string.Format("begin open {0}", mediator));
                yield return null;
                try
                {
                    mediator.visible = true;
                    mediator.Show(null, null);
                }
                catch(Exception ex)
                {
                    GlobalLogger.Error(ex);
                    continue;
                }

                var dueTime = Time.unscaledTime + 100;
                while(!mediator.available)
                {
                    if(Time.unscaledTime > dueTime)
                    {
                        GlobalLogger.Error(string.Format("{0} open fail", mediator));
                        break;
                    }

                    yield return null;
                }

                Debug.Log(string.Format("{0} opened", mediator));
            }
        }

        /// <summary>
        /// Runs the string as a chunk in LuaManager's shared Lua state.
        /// </summary>
        [BlackList]
        public static void DoLuaScript(string script)
        {
            LuaManager.luaState.DoString(script);
        }

        /// <summary>
        /// Resolves a colon-separated path: "Bag:Items" finds the top panel Bag through
        /// GetMediator, then its child Items via GetChildByName. It returns false as soon as a step
        /// is missing or inactive, and true only when every step is found and active.
        /// </summary>
        [LuaNameSpace]
        public static bool IsPanelOpen(string name)
        {
            var names = name.Split(':', StringSplitOptions.None);
            MediatorCore curr = null;
            for(var i = 0; i < names.Length; i++)
            {
                if(i == 0)
                {
                    curr = GetMediator(names[i]);
                }
                else
                {
                    if(curr == null)
                    {
                        throw new Exception(name + " retriever error");
                    }

                    curr = curr.GetChildByName(names[i]);
                }

                if(curr == null)
                {
                    return false;
                }

                if(!curr.active)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Null or empty URLs are ignored; any other string goes to Application.OpenURL.
        /// </summary>
        [LuaNameSpace]
        public static void OpenURL(string url)
        {
            if(string.IsNullOrEmpty(url))
            {
                return;
            }

            Application.OpenURL(url);
        }
    }
}
