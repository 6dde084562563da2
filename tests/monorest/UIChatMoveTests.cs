using System.Collections.Generic;
using mono.ui;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace tests.monorest
{
    public class UIChatMoveTests
    {
        // The banner shows queued messages one after another, each for the time its scroll takes
        // (width / speed = 1 s here), and tells its listeners its name once the queue is empty.
        [Fact]
        public void ShowsQueuedMessagesInTurnThenTellsListeners()
        {
            var go = new GameObject("chat", typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = Vector2.zero;
            var chat = go.AddComponent<UIChatMove>();
            chat.startobj = new GameObject("start");
            chat.text = new GameObject("text", typeof(RectTransform)).AddComponent<Text>();
            chat.speed = chat.width;
            var told = new List<string>();
            chat.AddListener(told.Add);

            chat.SetValue("first");
            chat.SetValue("second");
            Assert.Equal("first", chat.text.text);
            for (var i = 0; i < 5; i++) Player.RunFrame(0.25f);
            Assert.Equal("second", chat.text.text);
            Assert.Empty(told);
            for (var i = 0; i < 5; i++) Player.RunFrame(0.25f);
            Assert.Equal(new[] { "chat" }, told);
            Object.DestroyImmediate(chat.startobj);
            Object.DestroyImmediate(chat.text.gameObject);
            Object.DestroyImmediate(go);
        }
    }
}
