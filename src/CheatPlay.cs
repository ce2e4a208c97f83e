/*
 * Holds two inspector values: a switch to fix the ball speed (on by default) and a ball speed of
 * 10.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class CheatPlay : MonoBehaviour
{
    public bool fixBallSpeed = true;
    public float ballSpeed = 10.0f;
}
