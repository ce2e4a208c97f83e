using UnityEngine;
using System.Collections;

/// <summary>
/// Static helpers that turn a serializable shake description into an iTween argument hashtable and
/// start position or rotation shakes on a GameObject. The Data overloads build a new hashtable on
/// each call. The Hashtable overloads let callers such as CameraShaker reuse a table built in
/// advance.
/// </summary>
public class Shaker
{
    [System.Serializable]
    public class Data
    {
        public Vector3 amount = Vector3.zero;
        public float time;
        public float delay;
        public iTween.LoopType loopType;
    }

    public static Hashtable GetHash(Data data)
    {
        // Keys use iTween's lowercase parameter names, so loopType is stored under "looptype".
        return iTween.Hash
        (
            "amount", data.amount,
            "time", data.time,
            "delay", data.delay,
            "looptype", data.loopType
        );
    }

    public static void ShakePosition(GameObject go, Hashtable hash)
    {
        iTween.ShakePosition(go, hash);
    }

    public static void ShakePosition(GameObject go, Data data)
    {
        Hashtable hashtable = GetHash(data);
        ShakePosition(go, hashtable);
    }

    public static void ShakeRotation(GameObject go, Hashtable hash)
    {
        iTween.ShakeRotation(go, hash);
    }

    public static void ShakeRotation(GameObject go, Data data)
    {
        Hashtable hashtable = GetHash(data);
        ShakeRotation(go, hashtable);
    }
}
