using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VelreBex.Hotbar;
using Xunit;

namespace tests.mono
{
    [Collection("game-ai")]
    public class HotbarTests
    {
        static void Set(object o, string field, object value) =>
            o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(o, value);

        /// The hotbar as its prefab lays it out: the current slot and one page of four hotkey slots,
        /// each with its button, icon, shortcut and count labels.
        static MuHotbarSlot[] Hotbar()
        {
            var go = new GameObject("hotbar", typeof(RectTransform));
            go.SetActive(false);
            var view = go.AddComponent<MuHotbarView>();
            var slots = new MuHotbarSlot[MuHotbarView.HotkeySlotsPerPage + 1];
            for (var i = 0; i < slots.Length; i++)
            {
                var s = new GameObject("slot" + i, typeof(RectTransform));
                s.transform.SetParent(go.transform);
                slots[i] = s.AddComponent<MuHotbarSlot>();
                Set(slots[i], "button", s.AddComponent<Button>());
                foreach (var (field, child) in new[] { ("icon", "Icon"), ("shortcutLabel", "Shortcut"), ("quantityLabel", "Count") })
                {
                    var c = new GameObject(child, typeof(RectTransform));
                    c.transform.SetParent(s.transform);
                    Set(slots[i], field, field == "icon" ? c.AddComponent<Image>() : c.AddComponent<Text>());
                }
            }
            Set(view, "slots", slots);
            go.SetActive(true);
            return slots;
        }

        static string Shortcut(MuHotbarSlot s) => s.transform.Find("Shortcut").GetComponent<Text>().text;

        // A skill Lua puts in a hotkey slot shows in that slot, and one set on the second
        // page shows when the page is turned
        [Fact]
        public void SlotShowsWhatLuaSet()
        {
            var slots = Hotbar();
            MonoLua.Lua().DoString(@"local v = CS.VelreBex.Hotbar.MuHotbarView.Active
v:SetSkillSlot(2, 'skill_fire', 'Q', 2, 0, 0, 3.5, true)
v:SetSkillSlot(6, 'skill_ice', 'E', 6, 0, 0, 2, true)", "hotbar", null);
            Assert.Equal("Q", Shortcut(slots[2]));
            Assert.True(slots[2].transform.Find("Icon").gameObject.activeSelf);
            Assert.True(slots[2].GetComponent<Button>().interactable);
            Assert.Equal("3", Shortcut(slots[3]));

            MuHotbarView.Active.NextSlotPage();
            Assert.Equal("E", Shortcut(slots[2]));
            Assert.Equal("5", Shortcut(slots[1]));
        }
    }
}
