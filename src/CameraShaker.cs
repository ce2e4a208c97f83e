/*
 * Shakes this object's position through iTween with one of several preset shakes, picked by TYPE.
 * Awake fills in soft and hard defaults when no presets were assigned, then builds each preset's
 * iTween hashtable once. Shake then only looks up the cached table.
 */
using System.Collections;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    public enum TYPE
    {
        SOFT,
        HARD,

        MAX_TYPE,
    }

    private Hashtable[] hashs;

    public Shaker.Data[] shakes;

    private void Awake()
    {
        if (shakes == null)
        {
            SetDefaultValue();
        }

        // hashs lines up index for index with shakes, so Shake(type) needs shakes to have a slot
        // for that TYPE value.
        hashs = new Hashtable[shakes.Length];

        for (int i = 0; i < shakes.Length; i++)
        {
            hashs[i] = Shaker.GetHash(shakes[i]);
        }
    }

    private void SetDefaultValue()
    {
        // The array is sized by MAX_TYPE so each TYPE value has its own slot. HARD uses twice
        // SOFT's y and z amount.
        shakes = new Shaker.Data[(int)TYPE.MAX_TYPE];

        shakes[(int)TYPE.SOFT] = new Shaker.Data();
        shakes[(int)TYPE.HARD] = new Shaker.Data();

        shakes[(int)TYPE.SOFT].amount = new Vector3(0.0f, 0.1f, 0.1f);
        shakes[(int)TYPE.SOFT].time = 0.5f;
        shakes[(int)TYPE.SOFT].delay = 0.0f;
        shakes[(int)TYPE.SOFT].loopType = iTween.LoopType.none;

        shakes[(int)TYPE.HARD].amount = new Vector3(0.0f, 0.2f, 0.2f);
        shakes[(int)TYPE.HARD].time = 0.5f;
        shakes[(int)TYPE.HARD].delay = 0.0f;
        shakes[(int)TYPE.HARD].loopType = iTween.LoopType.none;
    }

    public void Shake(TYPE type)
    {
        Shaker.ShakePosition(gameObject, hashs[(int)type]);
    }
}
