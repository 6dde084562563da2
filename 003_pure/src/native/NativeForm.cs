/*
 * Base for a request sent to native code. Subclasses build and Send it and take replies in
 * OnReply. guid matches each reply to its form, and multi keeps the form registered after its
 * first reply.
 */
using pure.utils.json;

namespace pure.native
{
    public abstract class NativeForm
    {
        public abstract NativeFormType formType { get; }
        
        public abstract string method { get; }
        
        public abstract void Send();

        public abstract void OnReply(JsonNode o);
        
        public virtual bool multi => false;

        public int guid { get; set; }

        public bool isDone { get; protected set; }

        public virtual void Dispose()
        {
        }
    }
}
