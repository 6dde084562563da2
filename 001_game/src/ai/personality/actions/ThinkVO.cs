/*
 * Packs the input for one think call: the owning entity, the messages to read, the current time
 * and a debug flag.
 */
using System.Collections.Generic;
using game.ai.personality.message;

namespace game.ai.personality.actions
{
    public struct ThinkVO
    {
        public    ai.entity.IModelEntity self;         // 宿主 
        public    IList<MessageEvent>    messages;     // 需解读的消息 
        public    double                 now;          // 当前时间
        public    bool                   debug;
    }
}
