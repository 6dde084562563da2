using System.Collections.Generic;

namespace pure.ui
{
    /// <summary>
    /// The data rows a list pane shows; a null list reads as empty.
    /// </summary>
    public class DataProvider
    {
        private IList<object> _datas;

        public DataProvider()
        {
            _datas = System.Array.Empty<object>();
        }

        public DataProvider(IList<object> datas)
        {
            SetData(datas);
        }

        public int Count => _datas.Count;

        public object this[int index] => _datas[index];

        public void SetData(IList<object> datas)
        {
            _datas = datas ?? System.Array.Empty<object>();
        }

        public bool Contains(object data)
        {
            return _datas.Contains(data);
        }

        /// <summary>
        /// The row of the data, or -1.
        /// </summary>
        public int GetDataIndex(object data)
        {
            return _datas.IndexOf(data);
        }
    }
}
