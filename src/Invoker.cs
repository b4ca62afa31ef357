using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls actions once after a delay in unscaled time, so they also run while the game is paused.
/// A hidden object made on first use carries the countdown across scene loads.
/// </summary>
public class Invoker : MonoBehaviour
{
    private static Invoker instance;

    private List<DelayedAction> delayedActions = new List<DelayedAction>();

    private class DelayedAction
    {
        public Action action;
        public float timeLeft;
    }

    public static void InvokeDelayed(Action action, float delay)
    {
        if (action == null)
        {
            return;
        }

        if (!instance)
        {
            GameObject invokerObject = new GameObject("Invoker");
            DontDestroyOnLoad(invokerObject);
            instance = invokerObject.AddComponent<Invoker>();
        }

        instance.delayedActions.Add(new DelayedAction { action = action, timeLeft = delay });
    }

    private void Update()
    {
        // Works on a copy: an action may queue new ones or load a scene. Actions queued during
        // this frame start counting next frame.
        DelayedAction[] current = delayedActions.ToArray();
        float deltaTime = Time.unscaledDeltaTime;

        foreach (DelayedAction delayedAction in current)
        {
            delayedAction.timeLeft -= deltaTime;

            if (delayedAction.timeLeft <= 0)
            {
                delayedActions.Remove(delayedAction);

                // Like Invoke, an action whose component has been destroyed is dropped.
                UnityEngine.Object target = delayedAction.action.Target as UnityEngine.Object;
                if (delayedAction.action.Target is UnityEngine.Object && !target)
                {
                    continue;
                }

                delayedAction.action();
            }
        }
    }
}
