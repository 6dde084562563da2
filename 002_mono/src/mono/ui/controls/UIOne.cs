/*
 * Scene-side UI component types. CanvasSyncToMain copies the render mode and world camera from the
 * main UI group's canvas each time it is enabled. Every other class here subclasses a UI type from
 * the game.ui or pure.ui namespaces and adds no members. The attributes are the only difference
 * between them. AddComponentMenu with an empty path hides the type from Unity's Add Component
 * menu. ExecuteInEditMode makes its lifecycle callbacks run in the editor. XLua.LuaCallCSharp
 * marks the type for access from Lua.
 */
using XLua;
using game.manager;
using game.ui;
using pure.utils.task;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using pure.utils.json;

namespace mono.ui.controls
{
    /// <summary>
    /// RequireComponent makes sure a Canvas exists, so the GetComponent lookup in OnEnable finds
    /// one.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasSyncToMain :  UIBehaviour
    {
        private Canvas _canvas;

        protected override void OnEnable()
        {
            // The Canvas is looked up on the first enable only and reused on later enables.
            if (!_canvas)
            {
                _canvas = this.GetComponent<Canvas>();
            }
            
            var parent = game.mediator.CanvasManager.uiGroup;
            // If uiGroup is null or has no canvas, this canvas keeps its current settings. Nothing
            // is copied when the main canvas changes later unless this component is disabled and
            // enabled again.
            if (null != parent && parent.canvas)
            {
                _canvas.renderMode = parent.canvas.renderMode;
                _canvas.worldCamera = parent.canvas.worldCamera;
            }
        }
    }

    /// <summary>
    /// The type name is used as it stands, and the class adds nothing to its base.
    /// </summary>
    public class ComoboList : game.ui.ComboList_Dll
    {
        
    }

    public sealed class ScrollIndexer : game.ui.ScrollIndexer_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class UIBackground : game.ui.UIBackground_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UIBar : game.ui.UIBar_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UIButton : game.ui.UIButton_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UICheckBox : game.ui.UICheckBox_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UICombobox : game.ui.UICombobox_Dll
    {
    }

    /// <summary>
    /// The GenFlag.No argument is the flag value handed to xLua's attribute, and it is the same on
    /// every Lua-visible type here.
    /// </summary>
    [XLua.LuaCallCSharp(GenFlag.No)]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UIDataPane : game.ui.UIDataPane_Dll
    {
    }

    [XLua.LuaCallCSharp(GenFlag.No)]
    public sealed class UIEffect : game.ui.UIEffect_Dll
    {
    }

    [XLua.LuaCallCSharp(GenFlag.No)]
    [ExecuteInEditMode]
    public sealed class UIItemPane : game.ui.ItemPane_Dll
    {

    }

    /// <summary>
    /// UILabel, UIBackground, UITextArea and UITextInput are left unsealed, unlike most of the
    /// others, so they can still be subclassed.
    /// </summary>
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class UILabel : game.ui.UILabel_Dll
    {
    }

    /// <summary>
    /// Derives from the pure.ui namespace rather than game.ui, as UIPrefabReplace, UIPrefabRoot,
    /// UISlider and UIStar also do.
    /// </summary>
    public sealed class UIParticleSystem : pure.ui.UIParticleSystem_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UIPortrait : game.ui.UIPortrait_Dll
    {
    }

    public class UIPrefabReplace : pure.ui.UIPrefabReplace_Dll
    {
    }

    public sealed class UIPrefabRoot : pure.ui.UIPrefabRoot_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UIRadioButton : game.ui.UIRadioButton_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UIResourceField : game.ui.UIResourceField_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UIRichText : game.ui.UIRichText_Dll
    {
    }

    public sealed class UISceneSpace : game.ui.UISceneSpace_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UISlider : pure.ui.UISlider_Dll
    {
    }

    /// <summary>
    /// Runs in edit mode but, with no empty AddComponentMenu, stays visible in the Add Component
    /// menu.
    /// </summary>
    [ExecuteInEditMode]
    public sealed class UISpaceManager : game.ui.UISpaceManager_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UIStar : pure.ui.UIStar_Dll
    {
    }

    /// <summary>
    /// The base type name is used exactly as it is declared.
    /// </summary>
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public sealed class UITabNavigator : game.ui.UITabNavigagor_Dll
    {
    }

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class UITextArea : game.ui.UITextArea_Dll
    {
    }

    [XLua.LuaCallCSharp(GenFlag.No)]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class UITextInput : game.ui.UITextInput_Dll
    {
    }

}
