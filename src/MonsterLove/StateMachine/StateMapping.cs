using System;

namespace MonsterLove.StateMachine
{
	/// <summary>
	/// The methods bound to one state; a state without one of them gets a call that does nothing.
	/// </summary>
	public class StateMapping
	{
		public object state;

		public Action EnterCall = DoNothing;
		public Action ExitCall = DoNothing;
		public Action UpdateCall = DoNothing;

		public StateMapping(object state)
		{
			this.state = state;
		}

		private static void DoNothing()
		{
		}
	}
}
