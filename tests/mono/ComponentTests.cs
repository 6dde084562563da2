using System.Collections.Generic;
using mono.ui.elements;
using pure.ui;
using UnityEngine;
using Xunit;

namespace tests.mono
{
    public class ComponentTests
    {
        static GroupIndexVisible Group(bool maskable, out GameObject[] elements)
        {
            var go = new GameObject("group");
            var group = go.AddComponent<GroupIndexVisible>();
            elements = new GameObject[3];
            for (var i = 0; i < elements.Length; i++)
            {
                elements[i] = new GameObject("e" + i);
                elements[i].transform.SetParent(go.transform);
            }
            group.elements = elements;
            if (maskable)
            {
                typeof(GroupIndexVisible).BaseType.GetField("_maskable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(group, true);
            }
            return group;
        }

        // job 50: a UI component over its _Dll base shows the element chosen by index and tells
        // listeners its name; the same index again tells nobody.
        [Fact]
        public void GroupShowsTheChosenElement()
        {
            var group = Group(false, out var elements);
            var told = new List<string>();
            group.AddListener(told.Add);

            ((IValueField<int>)group).SetValue(2);
            ((IValueField<int>)group).SetValue(2);
            Assert.Equal(new[] { false, false, true }, new[] { elements[0].activeSelf, elements[1].activeSelf, elements[2].activeSelf });
            Assert.Equal(new[] { "group" }, told);
            Assert.Equal("e2", ((IValueField<string>)group).GetValue());

            // An unknown name hides every element.
            ((IValueField<string>)group).SetValue("none");
            Assert.False(elements[2].activeSelf);
            Assert.Equal(string.Empty, ((IValueField<string>)group).GetValue());
        }

        // In mask mode bit i of the index shows element i.
        [Fact]
        public void MaskedGroupShowsEveryElementOfTheMask()
        {
            var group = Group(true, out var elements);
            group.selectedIndex = 5;
            Assert.Equal(new[] { true, false, true }, new[] { elements[0].activeSelf, elements[1].activeSelf, elements[2].activeSelf });
        }
    }
}
