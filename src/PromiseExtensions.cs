using System;
using com.cyvetro.Promise;

/// <summary>
/// Chaining for promises: each method returns a new promise that settles after the source.
/// </summary>
public static class PromiseExtensions
{
	/// <summary>
	/// Runs the branch that matches the source's outcome and follows the promise it returns.
	/// </summary>
	public static IPromise Then<T>(this IPromise<T> promise, Func<T, IPromise> onResolved, Func<Exception, IPromise> onRejected)
	{
		var result = new Deferred();
		promise.Done(value => Follow(onResolved(value), result)).Fail(e => Follow(onRejected(e), result));
		return result;
	}

	/// <summary>
	/// When the source resolves, calls next and follows its promise; a rejection passes on.
	/// </summary>
	public static IPromise Then(this IPromise promise, Func<IPromise> next)
	{
		var result = new Deferred();
		promise.Done(() => Follow(next(), result)).Fail(e => result.Reject(e));
		return result;
	}

	/// <summary>
	/// When the source resolves, calls next and follows its promise; a rejection passes on.
	/// </summary>
	public static IPromise<T> Then<T>(this IPromise promise, Func<IPromise<T>> next)
	{
		var result = new Deferred<T>();
		promise.Done(() => result.ResolveOrRejectWith(next())).Fail(e => result.Reject(e));
		return result;
	}

	/// <summary>
	/// Resolves with value's result when the source resolves; a rejection passes on.
	/// </summary>
	public static IPromise<T> ThenResolveWith<T>(this IPromise promise, Func<T> value)
	{
		var result = new Deferred<T>();
		promise.Done(() => result.Resolve(value())).Fail(e => result.Reject(e));
		return result;
	}

	static void Follow(IPromise source, Deferred target)
	{
		source.Done(() => target.Resolve()).Fail(e => target.Reject(e));
	}
}
