using System;

namespace com.cyvetro.Promise {
	/// <summary>
	/// A promise settled by its owner. It settles once: a later Resolve or Reject is ignored.
	/// Callbacks added after settling run at once.
	/// </summary>
	public class Deferred : IPromise {
		enum State { Pending, Resolved, Rejected }

		State state = State.Pending;
		Action onResolved;
		Action<Exception> onRejected;

		public Exception Error { get; private set; }

		public IPromise Resolve() {
			if (state == State.Pending) {
				state = State.Resolved;
				var callbacks = onResolved;
				onResolved = null;
				onRejected = null;
				if (callbacks != null) {
					callbacks();
				}
			}
			return this;
		}

		public IPromise Reject(Exception error) {
			if (state == State.Pending) {
				state = State.Rejected;
				Error = error;
				var callbacks = onRejected;
				onResolved = null;
				onRejected = null;
				if (callbacks != null) {
					callbacks(error);
				}
			}
			return this;
		}

		public IPromise Done(Action callback) {
			if (state == State.Pending) {
				onResolved += callback;
			} else if (state == State.Resolved) {
				callback();
			}
			return this;
		}

		public IPromise Fail(Action<Exception> callback) {
			if (state == State.Pending) {
				onRejected += callback;
			} else if (state == State.Rejected) {
				callback(Error);
			}
			return this;
		}

		public IPromise Always(Action callback) {
			return Done(callback).Fail(e => callback());
		}

		/// <summary>
		/// Follows nextPromise once this one resolves; a rejection passes on.
		/// </summary>
		public IPromise Then(IPromise nextPromise) {
			return this.Then(() => nextPromise);
		}

		public bool IsPending() { return state == State.Pending; }
		public bool IsResolved() { return state == State.Resolved; }
		public bool IsRejected() { return state == State.Rejected; }
	}
}
