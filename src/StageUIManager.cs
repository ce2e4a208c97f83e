/*
 * A MonoBehaviour with empty Start and Update hooks and no state of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageUIManager : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }
}
