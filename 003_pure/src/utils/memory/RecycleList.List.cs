using System.Collections.Generic;

namespace pure.utils.memory
{
    public partial class RecycleList<T>
    {
        /// <summary>
        /// The pooled list itself, for callers that hand it on as a List.
        /// </summary>
        public List<T> list => this;
    }
}
