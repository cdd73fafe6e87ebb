// Stand-in of the Upsight Unity SDK: the object that raises the SDK's events. It answers each request
// on the next frame; a placement has content only when a test gave it some (Upsight.DeliverContent).
// Its state lives on a persistent object, so an engine reset starts it afresh.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpsightManager : MonoBehaviour
{
    public static event Action<string> contentRequestLoadedEvent;
    public static event Action<string, string> contentRequestFailedEvent;
    public static event Action<string> contentPreloadSucceededEvent;
    public static event Action<string, string> contentPreloadFailedEvent;
    public static event Action<UpsightReward> unlockedRewardEvent;
    public static event Action<string, string> contentDismissedEvent;

    static UpsightManager current;

    internal readonly List<string> Calls = new List<string>();
    internal readonly HashSet<string> Content = new HashSet<string>();
    List<Action> answers = new List<Action>();

    internal static UpsightManager Current
    {
        get
        {
            if (current == null)
            {
                var go = new GameObject("UpsightManager");
                DontDestroyOnLoad(go);
                current = go.AddComponent<UpsightManager>();
            }
            return current;
        }
    }

    internal void Record(string call)
    {
        Calls.Add(call);
        Debug.Log("Upsight: " + call);
    }

    internal void AnswerPreload(string placement)
    {
        answers.Add(() =>
        {
            if (Content.Contains(placement)) contentPreloadSucceededEvent?.Invoke(placement);
            else contentPreloadFailedEvent?.Invoke(placement, "NoContent");
        });
    }

    internal void AnswerContentRequest(string placement)
    {
        answers.Add(() =>
        {
            if (Content.Contains(placement)) contentRequestLoadedEvent?.Invoke(placement);
            else contentRequestFailedEvent?.Invoke(placement, "NoContent");
        });
    }

    internal static void RaiseDismissed(string placement, string dismissType)
    {
        contentDismissedEvent?.Invoke(placement, dismissType);
    }

    internal static void RaiseReward(UpsightReward reward)
    {
        unlockedRewardEvent?.Invoke(reward);
    }

    void Update()
    {
        var due = answers;
        answers = new List<Action>();
        foreach (var answer in due) answer();
    }
}
