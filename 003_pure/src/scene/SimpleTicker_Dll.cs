/*
 * Runs a private ticker heap once per frame in LateUpdate with the current system time; tickers
 * join and leave it through Add and Remove.
 */
using UnityEngine;
using pure.ticker;

namespace pure.scene
{
	public abstract class SimpleTicker_Dll : MonoBehaviour
	{
		private TickerHeap _heap = new TickerHeap();

		public void Add(ITicker tick)
		{
			_heap.Add(tick);
		}

		public void Remove(ITicker tick)
		{
			_heap.Remove(tick);
		}

		protected void LateUpdate()
		{
			_heap.Execute(SystemTime.GetTime());
		}
	}
}
