/*
 * Decides whether the UI runs in desktop or mobile form and answers the feature questions that
 * follow from that choice. The kind is detected from Application.platform when the class loads,
 * and Initialize recomputes it during startup, forcing Desktop in the editor when desktopPreview
 * is set. Most flags are plain functions of IsDesktop. The panel and main icon checks also consult
 * two ordinal string sets, and skill slots map to key labels. The class is marked for XLua access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace main
{
    [LuaCallCSharp]
    public static class UiPlatformProfile
    {
        private const string JoystickPanel = "JoystickPanel_Scene";

        /// <summary>
        /// Lookups are ordinal, so they are case-sensitive, unlike the joystick check in
        /// IsPanelEnabled.
        /// </summary>
        private static readonly HashSet<string> s_desktopBlockedPanels = new HashSet<string>(StringComparer.Ordinal);
        private static readonly HashSet<string> s_desktopHiddenMainIcons = new HashSet<string>(StringComparer.Ordinal);
        /// <summary>
        /// The static initialiser runs detection before Initialize is called, so Current has a
        /// value even if Initialize never runs.
        /// </summary>
        private static UiPlatformKind s_current = DetectRuntimeProfile();

        public static UiPlatformKind Current
        {
            get { return s_current; }
        }

        public static bool IsDesktop
        {
            get { return Current == UiPlatformKind.Desktop; }
        }

        public static bool ShowJoystick
        {
            get { return !IsDesktop; }
        }

        public static bool UsePcHotbar
        {
            get { return IsDesktop; }
        }

        /// <summary>
        /// True on desktop and also whenever a mouse is present, so a mobile profile with a mouse
        /// still uses pointer pick-and-move.
        /// </summary>
        public static bool UsePointerInventoryPickMove
        {
            get { return IsDesktop || Input.mousePresent; }
        }

        public static bool RestorePointerInventoryFollower()
        {
            return mono.ui.elements.Draggable.RestoreActivePersistentFollow();
        }

        public static bool UsePcSkillLoadout
        {
            get { return IsDesktop; }
        }

        public static bool ShowMobileActionControls
        {
            get { return !IsDesktop; }
        }

        public static bool ShowMobileConsumableTray
        {
            get { return !IsDesktop; }
        }

        public static bool ShowMobileDeviceStatus
        {
            get { return !IsDesktop; }
        }

        public static bool UseVirtualKeyboard
        {
            get { return !IsDesktop; }
        }

        public static void Initialize(bool desktopPreview)
        {
            // The editor counts as desktop only with desktopPreview; otherwise the editor falls
            // through to detection, which returns Mobile because editor platforms are not in its
            // list.
            s_current = Application.isEditor && desktopPreview ? UiPlatformKind.Desktop : DetectRuntimeProfile();
            Debug.Log(string.Format("UI platform profile: {0}", s_current));
        }

        /// <summary>
        /// Null or empty ids are allowed. The joystick panel is matched case-insensitively and
        /// follows ShowJoystick. Any other id is refused only on desktop, and only when it is in
        /// the blocked set.
        /// </summary>
        public static bool IsPanelEnabled(string panelId)
        {
            if (string.IsNullOrEmpty(panelId))
                return true;
            if (string.Equals(panelId, JoystickPanel, StringComparison.OrdinalIgnoreCase))
                return ShowJoystick;
            return !IsDesktop || !s_desktopBlockedPanels.Contains(panelId);
        }

        public static bool IsMainIconEnabled(string iconKey)
        {
            return !IsDesktop || string.IsNullOrEmpty(iconKey) || !s_desktopHiddenMainIcons.Contains(iconKey);
        }

        /// <summary>
        /// Labels exist only on desktop. Slot set 5 maps slots 9–11 to F1–F3 (e.g. slot 10 gives
        /// "F2"). Any other set maps slot 0 to "RMB / 0" and slots 1–9 to their digit. Every other
        /// case returns an empty string.
        /// </summary>
        public static string GetSkillBindingLabel(int slotSet, int slot)
        {
            if (!IsDesktop)
                return string.Empty;
            if (slotSet == 5)
            {
                if (slot >= 9 && slot <= 11)
                    return "F" + (slot - 8).ToString();
                return string.Empty;
            }
            if (slot == 0)
                return "RMB / 0";
            if (slot < 1 || slot > 9)
                return string.Empty;
            return slot.ToString();
        }

        private static UiPlatformKind DetectRuntimeProfile()
        {
            RuntimePlatform platform = Application.platform;
            // WebGL counts as desktop; any platform not listed, editors included, is treated as
            // mobile.
            if (platform == RuntimePlatform.OSXPlayer
                || platform == RuntimePlatform.WindowsPlayer
                || platform == RuntimePlatform.LinuxPlayer
                || platform == RuntimePlatform.WebGLPlayer)
                return UiPlatformKind.Desktop;
            return UiPlatformKind.Mobile;
        }
    }
}
