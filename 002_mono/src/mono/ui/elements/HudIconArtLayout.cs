/*
 * HUD icon art settings, marked Serializable so Unity can save them and show them for editing in
 * the inspector.
 */
using System;
using UnityEngine;

namespace mono.ui.elements
{
    [Serializable]
    public struct HudIconArtLayout
    {
        public string icon;
        public string sprite;
        public Sprite spriteAsset;
        public Vector2 size;
        public Vector2 position;
        public float scale;
    }
}
