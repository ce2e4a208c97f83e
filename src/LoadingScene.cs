/*
 * Declares an empty component that adds no behavior of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    
}
