/*
 * Generic state machine keyed by values of T. Each state is registered once with optional enter,
 * exit and update callbacks. changeState runs the old state's exit and then the new state's enter.
 * update forwards each tick to the current state's update callback.
 */
using System;
using System.Collections.Generic;

namespace AssemblyCSharp {
	
	public class StateMachine <T> {

		private Dictionary<T, State> states;

		private State current;

		public StateMachine () {
			states = new Dictionary<T, StateMachine<T>.State>();
		}

		public T currentState {
			get {

				if (current == null) {

					throw new Exception( "No current state specified" );
				}

				return current.name;
			}
		}

		public void addState( T state, onEnter enter, onExit exit, onUpdate update ) {

			if (states.ContainsKey( state )) {

				throw new ArgumentException( "Already contains state '" + state + "'" );
			}

			State newState = new State();
			newState.name = state;
			newState.enter = enter;
			newState.exit = exit;
			newState.update = update;

			states.Add( state, newState );

		}

		public void changeState( T toState ) {

			// Asking for the state that is already current does nothing, so its exit and enter
			// callbacks do not fire again.
			if (current != null && toState.Equals( current.name )) {

				return;
			}

			if (!states.ContainsKey( toState )) {

				throw new ArgumentException( "Invalid state '" + toState + "'" );
			}

			if (current != null && current.exit != null) {

				current.exit();
			}

			// The old state's exit has already run by this point. An unknown target throws before
			// any callback runs, so the old state stays active.
			current = states[toState];

			if (current.enter != null) {

				current.enter();
			}
		}

		public void update () {

			if (current != null && current.update != null) {

				current.update();
			}
		}

		public delegate void onEnter();

		public delegate void onExit();

		public delegate void onUpdate();

		private class State {
			public T name;
			public onEnter enter;
			public onExit exit;
			public onUpdate update;
		}
	}

}
