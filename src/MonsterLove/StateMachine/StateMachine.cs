using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
	/// <summary>
	/// Finite state machine over the members of enum T. For each state it binds the component's own
	/// methods named State_Enter, State_Exit and State_Update; other names are ignored.
	/// ChangeState runs the old state's Exit, then the new state's Enter; the runner calls the current state's Update each frame.
	/// </summary>
	public class StateMachine<T> : IStateMachine where T : struct, IConvertible, IComparable
	{
		private readonly MonoBehaviour _component;
		private readonly Dictionary<object, StateMapping> _stateLookup = new Dictionary<object, StateMapping>();
		private StateMapping _currentState;
		private StateMapping _destination;

		public StateMachine(MonoBehaviour component)
		{
			_component = component;

			foreach (T value in Enum.GetValues(typeof(T)))
			{
				_stateLookup.Add(value, new StateMapping(value));
			}

			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(flags | BindingFlags.DeclaredOnly))
				{
					int separator = method.Name.IndexOf('_');
					T state;
					if (separator < 0 || method.GetParameters().Length != 0 ||
						!Enum.TryParse(method.Name.Substring(0, separator), out state) ||
						!Enum.IsDefined(typeof(T), state))
					{
						continue;
					}

					StateMapping mapping = _stateLookup[state];
					Action call = (Action)Delegate.CreateDelegate(typeof(Action), component, method);
					switch (method.Name.Substring(separator + 1))
					{
						case "Enter": mapping.EnterCall = call; break;
						case "Exit": mapping.ExitCall = call; break;
						case "Update": mapping.UpdateCall = call; break;
					}
				}
			}
		}

		public MonoBehaviour Component
		{
			get { return _component; }
		}

		public StateMapping CurrentStateMap
		{
			get { return _currentState; }
		}

		/// <summary>
		/// Enter and Exit run at once, so a change is never in progress between frames.
		/// </summary>
		public bool IsInTransition
		{
			get { return false; }
		}

		public T State
		{
			get { return _currentState != null ? (T)_currentState.state : default(T); }
		}

		public void ChangeState(T newState)
		{
			StateMapping nextState = _stateLookup[newState];
			// A change asked for while the old state exits retargets that change, as in MonsterLove,
			// so an Exit that leads to the same change again does not recurse.
			if (_destination != null)
			{
				_destination = nextState;
				return;
			}
			if (_currentState != null)
			{
				_destination = nextState;
				_currentState.ExitCall();
				nextState = _destination;
				_destination = null;
			}
			_currentState = nextState;
			_currentState.EnterCall();
		}

		/// <summary>
		/// Adds the runner to the component's object, if it has none yet, and binds a machine to it.
		/// </summary>
		public static StateMachine<T> Initialize(MonoBehaviour component)
		{
			StateMachineRunner engine = component.GetComponent<StateMachineRunner>();
			if (engine == null)
			{
				engine = component.gameObject.AddComponent<StateMachineRunner>();
			}
			return engine.Initialize<T>(component);
		}
	}
}
