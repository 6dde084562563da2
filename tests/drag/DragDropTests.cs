using System.Collections.Generic;
using mono.ui.elements;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace tests.drag
{
    public class DragDropTests
    {
        /// <summary>
        /// Passing false to SetParent keeps local values, so the anchoredPosition given is measured
        /// from the parent.
        /// </summary>
        static RectTransform Child(Transform parent, string name, Vector2 at)
        {
            var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rt.SetParent(parent, false);
            rt.anchoredPosition = at;
            return rt;
        }

        // A drag carries the element onto the system's layer; dropped on an accepting target it
        // goes home, the target hears Dropped and the element's listeners hear Start then Success.
        [Fact]
        public void DragOntoAcceptingDropableSucceeds()
        {
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas), typeof(EventSystem));
            var system = canvas.AddComponent<DragSystem>();
            var layer = Child(canvas.transform, "layer", Vector2.zero);
            // The drag layer is set by reflection on the non-public _layer field, so the test
            // knows which RectTransform the item should move under.
            typeof(DragSystem_Dll).GetField("_layer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(system, layer);
            var home = Child(canvas.transform, "home", Vector2.zero);
            var item = Child(home, "item", Vector2.zero).gameObject.AddComponent<Draggable>();
            item.dragable = true;
            var target = Child(canvas.transform, "target", new Vector2(300, 300)).gameObject;
            target.AddComponent<Image>();
            var drop = target.AddComponent<Dropable>();
            ((IUIDropable)drop).SetWorker(DragSystem_Dll.instacne, d => true);
            var heard = new List<DragStatus>();
            var dropped = new List<DropStatus>();
            item.AddListener((n, d) => heard.Add(d.status));
            drop.AddListener((n, d, s) => dropped.Add(s));
            Player.RunFrame(0.1f);

            var es = canvas.GetComponent<EventSystem>();
            ((IBeginDragHandler)item).OnBeginDrag(new PointerEventData(es) { position = Vector2.zero });
            ((IDragHandler)item).OnDrag(new PointerEventData(es) { position = new Vector2(300, 300) });
            // Mid-drag the item is reparented onto the layer.
            Assert.Same(layer, item.transform.parent);
            ((IEndDragHandler)item).OnEndDrag(new PointerEventData(es) { position = new Vector2(300, 300) });

            // After a successful drop the item returns to home, not to the target.
            Assert.Same(home, item.transform.parent);
            Assert.Equal(new[] { DragStatus.Start, DragStatus.Success }, heard);
            Assert.Equal(new[] { DropStatus.DropEnter, DropStatus.Dropped }, dropped);
            Object.Destroy(canvas);
        }

        // A destroyed drop target leaves its system's drop set, so the system holds no dead target.
        [Fact]
        public void DestroyedDropableLeavesTheSystem()
        {
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas), typeof(EventSystem));
            var system = canvas.AddComponent<DragSystem>();
            var target = Child(canvas.transform, "target", Vector2.zero).gameObject;
            var drop = target.AddComponent<Dropable>();
            ((IUIDropable)drop).SetWorker(system, d => true);
            // The set is read once; as a reference it reflects later removals.
            var drops = (HashSet<IUIDropable>)typeof(DragSystem_Dll).GetField("_droplist", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(system);
            // SetWorker registered the dropable, so the set holds exactly one entry.
            Assert.Single(drops);

            // Object.Destroy is deferred, so the set is checked only after a frame runs.
            Object.Destroy(target);
            Player.RunFrame(0.1f);
            Assert.Empty(drops);
            Object.Destroy(canvas);
        }
    }
}
