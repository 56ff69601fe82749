/*
 * Read-only view of a state machine: owning MonoBehaviour, current state mapping, transition flag.
 */
using UnityEngine;

namespace MonsterLove.StateMachine
{
	public interface IStateMachine
	{
		MonoBehaviour Component { get; }

		StateMapping CurrentStateMap { get; }
		bool IsInTransition { get; }
	}
}
