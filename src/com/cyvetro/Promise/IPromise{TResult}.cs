/*
 * Adds a TResult result: Done receives it, and these overloads return the typed promise.
 */
using System;

namespace com.cyvetro.Promise {
	public interface IPromise<TResult> : IPromise {
		IPromise<TResult> Done(Action<TResult> callback);
		IPromise<TResult> Fail(Action<Exception> callback);
		IPromise<TResult> Always(Action callback);
		TResult Result { get; }
	}
}
