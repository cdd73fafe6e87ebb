/*
 * Chainable promise: Done, Fail, Always and Then return a promise, plus state checks and the
 * failure Error.
 */
using System;

namespace com.cyvetro.Promise {
	public interface IPromise {
		IPromise Done(Action callback);
		
		IPromise Fail(Action<Exception> callback);
		
		IPromise Always(Action callback);
		
		IPromise Then(IPromise nextPromise);
		
		bool IsPending();
		bool IsResolved();
		bool IsRejected();
		
		Exception Error { get; }
	}
}
