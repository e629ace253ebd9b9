using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// What the handlers share during a turn, by key (an unset key reads as null), and whether a
	/// handler has paused the turn while its effect plays out.
	/// </summary>
	public class TurnSessionContext
	{
		private readonly SafeDictionary<TurnSessionContextKeys, object> _values = new SafeDictionary<TurnSessionContextKeys, object>();
		private int _pauses;

		public object this[TurnSessionContextKeys key]
		{
			get { return _values[key]; }
			set { _values[key] = value; }
		}

		public bool IsBlocked
		{
			get { return _pauses > 0; }
		}

		public float FeedbackWaitDuration { get; set; }

		/// <summary>
		/// How much the turn deserves praise; a toy touching the ground adds 5.
		/// </summary>
		public int FeedbackCount { get; set; }

		/// <summary>
		/// The cells whose blocks were removed in this turn, kept under EffectedBlockspaces.
		/// </summary>
		public HashSet<BlockSpace> EffectedBlockSpaces
		{
			get
			{
				var set = this[TurnSessionContextKeys.EffectedBlockspaces] as HashSet<BlockSpace>;
				if (set == null)
				{
					set = new HashSet<BlockSpace>();
					this[TurnSessionContextKeys.EffectedBlockspaces] = set;
				}
				return set;
			}
		}

		public void PauseBlock()
		{
			_pauses++;
		}

		public void ResumeBlock()
		{
			if (_pauses > 0)
			{
				_pauses--;
			}
		}

		public void IncreaseFeedbackCount(int count)
		{
			FeedbackCount += count;
		}
	}
}
