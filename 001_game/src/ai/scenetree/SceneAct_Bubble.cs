/*
 * Scene-tree node for a speech bubble: as an action it only marks its context running and reports
 * Success on every update, while GetBubble builds a SpeakBubble from its fields for whoever reads
 * the node.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.lang;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree("scene:actBubble")]
    public sealed class SceneAct_Bubble : SceneActBase
    {
        public int langKey;

        public float duration;

        public float weight;

        public Color color;

        public int size;

        public string prefab;

        public string source;

        public string audio;

        public bool forHost;

        public int heroId;

        private string _content;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            GetContext<DefaultContext>(input).status = (CompStatus.RUNING);
        }
        
        protected override pure.behavior.BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return pure.behavior.BehaviorStatus.Success;
        }

        public SpeakBubble GetBubble()
        {
            // The localized text for langKey is fetched once and cached on the node itself, not in
            // the per-run context, so later calls reuse it.
            if (_content == null)
            {
                _content = XLang.GetWord(langKey);
            }
            return new SpeakBubble()
            {
                color = color,
                duration = duration,
                content = _content,
                fontSize = size,
                prefab = prefab,
                audioSource = source,
                audio = audio
            };
        }
    }
}
