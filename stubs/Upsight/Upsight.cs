// Stand-in of the Upsight Unity SDK: no network. It keeps the calls made to it and answers on the next
// frame, through UpsightManager's events, as a server would that has no content for any placement.
// The Deliver... methods are the stand-in's test hooks: a test's own call gives a placement content,
// dismisses shown content or unlocks a reward.
using System.Collections.Generic;
using System.Linq;

public static class Upsight
{
    /// <summary>The calls made to the SDK since the engine last reset, such as "init(token,secret,number)".</summary>
    public static IList<string> Calls { get { return UpsightManager.Current.Calls.AsReadOnly(); } }

    public static void init(string appToken, string appSecret, string gcmProjectNumber)
    {
        UpsightManager.Current.Record("init(" + appToken + "," + appSecret + "," + gcmProjectNumber + ")");
    }

    public static void requestAppOpen()
    {
        UpsightManager.Current.Record("requestAppOpen");
    }

    public static void registerForPushNotifications()
    {
        UpsightManager.Current.Record("registerForPushNotifications");
    }

    public static void preloadContentRequest(string placement, Dictionary<string, object> dimensions)
    {
        UpsightManager.Current.Record("preloadContentRequest(" + placement + "," + string.Join(",", dimensions.Select(d => d.Key + "=" + d.Value)) + ")");
        UpsightManager.Current.AnswerPreload(placement);
    }

    public static void sendContentRequest(string placement)
    {
        UpsightManager.Current.Record("sendContentRequest(" + placement + ")");
        UpsightManager.Current.AnswerContentRequest(placement);
    }

    /// <summary>Test hook: from now on the server has content for the placement, so its preloads succeed and its content shows.</summary>
    public static void DeliverContent(string placement)
    {
        UpsightManager.Current.Content.Add(placement);
    }

    /// <summary>Test hook: the user dismisses the placement's content ("Reward", "NoContentTriggeredDismiss" or another type).</summary>
    public static void DeliverDismissal(string placement, string dismissType)
    {
        UpsightManager.RaiseDismissed(placement, dismissType);
    }

    /// <summary>Test hook: the shown content unlocks a reward.</summary>
    public static void DeliverReward(string name, int quantity)
    {
        UpsightManager.RaiseReward(new UpsightReward { name = name, quantity = quantity });
    }
}
