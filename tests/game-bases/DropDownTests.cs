using System.Collections.Generic;
using game.ui;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace tests.game_bases
{
    public class DropDownTests
    {
        sealed class Drop : PDropDown_Dll
        {
        }

        sealed class Label : TextBase
        {
        }

        static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// A dropdown with a caption and a hidden template of one row.
        static Drop Built()
        {
            var drop = new GameObject("drop", typeof(RectTransform)).AddComponent<Drop>();
            var template = Child<RectTransform>(drop.transform, "template");
            var item = Child<RectTransform>(Child<RectTransform>(template, "content"), "item");
            drop.template = template;
            drop.itemText = Child<Label>(item, "label");
            drop.captionText = Child<Label>(drop.transform, "caption");
            template.gameObject.SetActive(false);
            return drop;
        }

        sealed class Weapon : ILabelData, IImageData
        {
            public string GetLabel() => "sword";
            public string GetImage() => "icon_sword";
        }

        // Show lists a row per option from the template; a click on a row closes the list, shows
        // the option and tells its index.
        [Fact]
        public void ClickOnARowChoosesItsOption()
        {
            var drop = Built();
            drop.options = new List<ProvideData> { new ProvideData("a"), new ProvideData("b") };
            var told = new List<int>();
            drop.onValueChanged.AddListener(told.Add);

            drop.OnPointerClick(new PointerEventData(null));
            var list = drop.transform.Find("Dropdown List");
            var rows = list.Find("content");
            Assert.Equal(3, rows.childCount); // the template's row, hidden, and one per option
            Assert.Equal("b", rows.Find("Item 1").GetComponentInChildren<Label>().text);

            rows.Find("Item 1").GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData(null));
            Assert.False(drop.isShown);
            Assert.Equal(new[] { 1 }, told);
            Assert.Equal("b", drop.captionText.text);
        }

        // A combobox item with both a label and an image shows its label, not its image key
        [Fact]
        public void ComboboxItemWithAnImageShowsItsLabel()
        {
            var go = new GameObject("box", typeof(RectTransform));
            go.SetActive(false);
            var box = go.AddComponent<global::mono.ui.controls.UICombobox>();
            box.prefab = Built().gameObject;
            go.SetActive(true);
            box.datas = new object[] { new Weapon() };
            box.DrawNow();
            Assert.Equal("sword", box.GetComponentInChildren<Drop>().options[0].text);
        }
    }
}
