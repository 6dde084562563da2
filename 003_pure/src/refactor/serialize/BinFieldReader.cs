using System.Collections.Generic;

#if UNITY_EDITOR
using System.Reflection;
#endif
namespace pure.refactor.serialize
{
    /// <summary>
    /// 字段读取器
    /// </summary>
    public class BinFieldReader<T>:IBinFieldReader
    {
        public BinFieldReader(ReadCallBack call)
        {
            _call   = call;
        }

        public T Read(IByteReader ba, IList<string> stringPool) { return _call.Invoke(ba, stringPool); }

        public object ReadObject(IByteReader ba, IList<string> stringPool) {
            return _call.Invoke(ba, stringPool);
        }

        private readonly ReadCallBack _call;

        public delegate T ReadCallBack(IByteReader ba, IList<string> stringPool);

#if UNITY_EDITOR
        public FieldInfo info { get; set; }
#endif
    }
}
