/*
 * Two transition modes: Safe (value 0) and Overwrite (value 1).
 */
namespace MonsterLove.StateMachine
{
	public enum StateTransition
	{
		Safe,
		Overwrite
	}
}
