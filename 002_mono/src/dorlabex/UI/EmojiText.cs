/*
 * Declares an EmojiText class with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using pure.utils;

namespace dorlabex.UI
{
    public class EmojiText
    {
    }
}
