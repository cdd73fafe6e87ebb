using System;

namespace com.cyvetro.Promise {
	/// <summary>
	/// A Deferred that resolves with a value, read from Result.
	/// </summary>
	public class Deferred<TResult> : Deferred, IPromise<TResult> {
		public TResult Result { get; private set; }

		public IPromise<TResult> Resolve(TResult result) {
			if (IsPending()) {
				Result = result;
				Resolve();
			}
			return this;
		}

		/// <summary>
		/// Settles as the given promise settles.
		/// </summary>
		public void ResolveOrRejectWith(IPromise<TResult> promise) {
			promise.Done(result => Resolve(result)).Fail(e => Reject(e));
		}

		public IPromise<TResult> Done(Action<TResult> callback) {
			Done(() => callback(Result));
			return this;
		}

		public new IPromise<TResult> Fail(Action<Exception> callback) {
			base.Fail(callback);
			return this;
		}

		public new IPromise<TResult> Always(Action callback) {
			base.Always(callback);
			return this;
		}
	}
}
