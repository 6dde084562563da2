/*
 * Marker attribute with no data, for fields or properties that hold localized audio.
 */
using System;
using UnityEngine;

/***
 * 多语言音频
 */
namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Property|AttributeTargets.Field)]
    public class LangAudioAttribute : PropertyAttribute
    {
        public LangAudioAttribute() {  }
    }
}
