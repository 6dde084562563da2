/*
 * Log unit that opens a panel through PanelManager and keeps running until the panel closes.
 * MoveNext returns false when opening fails, when the mediator reports an error before becoming
 * active, or once the panel stops being active. Stop hides the panel. Two units match when the
 * panel names are equal and the argument is the same object.
 */
using System.Collections;
using game.mediator;

namespace game.ui
{
	public class Log_Panel : LogUnit
	{
		public bool Equals(string p, object o)
		{
			return _panel == p && o == _arg;
		}

		private          IEnumerator   _process;
		private          MediatorCore _med;
		private readonly string       _panel;
		private readonly object       _arg;

		public Log_Panel(string panel, object arg)
		{
			_panel = panel;
			_arg   = arg;
		}

		internal override void Start()
		{
			_process = show_panel();
		}

		internal override void Stop()
		{
			if (_med != null)
			{
				_med.Hide(null);
				_med = null;
			}
		}

		internal override bool SameTo(LogUnit rhs)
		{
			var o = rhs as Log_Panel;
			if (o == null)
			{
				return false;
			}

			return o._panel == _panel && o._arg == _arg;
		}

		internal override bool MoveNext()
		{
			return _process != null && _process.MoveNext();
		}

		private IEnumerator show_panel()
		{
			_med = PanelManager.Open(_panel, _arg, null);
			if (_med == null || _med.error)
			{
				yield break;
			}

			while (!_med.active)
			{
				if (_med.error)
				{
					yield break;
				}

				yield return null;
			}

			while (_med.active)
			{
				yield return null;
			}

			_process = null;
		}
	}
}
