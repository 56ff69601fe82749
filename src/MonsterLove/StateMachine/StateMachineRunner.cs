using System;
using System.Collections.Generic;
using UnityEngine;

namespace MonsterLove.StateMachine
{
	/// <summary>
	/// Drives the machines bound on its object: each frame it calls their current state's Update.
	/// </summary>
	public class StateMachineRunner : MonoBehaviour
	{
		private readonly List<IStateMachine> _stateMachineList = new List<IStateMachine>();

		public StateMachine<T> Initialize<T>(MonoBehaviour component) where T : struct, IConvertible, IComparable
		{
			StateMachine<T> fsm = new StateMachine<T>(component);
			_stateMachineList.Add(fsm);
			return fsm;
		}

		private void Update()
		{
			foreach (IStateMachine fsm in _stateMachineList)
			{
				if (fsm.CurrentStateMap != null && !fsm.IsInTransition && fsm.Component.enabled)
				{
					fsm.CurrentStateMap.UpdateCall();
				}
			}
		}
	}
}
