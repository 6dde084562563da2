/*
 * Reads one field value from a byte reader, using the string pool list that is passed in.
 */
using System.Collections.Generic;

namespace pure.refactor.serialize {
    public interface IBinFieldReader {
        object ReadObject(IByteReader ba, IList<string> strigPool);
    }
}
