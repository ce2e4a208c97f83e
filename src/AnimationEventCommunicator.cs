/*
 * Relays animation events from this object to the receiver object through Unity SendMessage, so
 * clips can call methods on another GameObject. Each handler logs an error and stops when no
 * receiver is assigned.
 */
using UnityEngine;

public class AnimationEventCommunicator : MonoBehaviour
{
    public GameObject receiver;

    public class EffectInformation
    {
        public Transform transform;
        public string name;
    }

    public void OnAnimationEvent(string callFunctionName)
    {
        if (receiver == null)
        {
            Debug.LogError("Can't find receiver");
            return;
        }

        // DontRequireReceiver lets the event pass silently when no component on the receiver has a
        // method with this name.
        receiver.SendMessage(callFunctionName, SendMessageOptions.DontRequireReceiver);
    }

    public void OnAnimationEvent(string callFunctionName, string param)
    {
        if (receiver == null)
        {
            Debug.LogError("Can't find receiver");
            return;
        }

        receiver.SendMessage(callFunctionName, SendMessageOptions.DontRequireReceiver);
    }

    public void OnAnimationEffectEvent(string effectName)
    {
        if (receiver == null)
        {
            Debug.LogError("Can't find receiver");
            return;
        }

        // Effect and sound events call a fixed method name on the receiver and pass the clip's
        // string as its argument.
        receiver.SendMessage("OnAnimationEffectEvent", effectName, SendMessageOptions.DontRequireReceiver);
    }

    public void OnAnimationSoundEvent(string soundName)
    {
        if (receiver == null)
        {
            Debug.LogError("Can't find receiver");
            return;
        }

        receiver.SendMessage("OnAnimationSoundEvent", soundName, SendMessageOptions.DontRequireReceiver);
    }
}
