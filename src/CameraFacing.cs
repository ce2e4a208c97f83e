/*
 * Turns the object each frame to face the main camera like a billboard, with its up hint taken
 * from the camera axis chosen in axis.
 */
using UnityEngine;

/*
    HOW TO USE THIS SCRIPT
    Attach this script to any object to make it a camera facing 2d billboard
*/
public class CameraFacing : MonoBehaviour {

    public enum Axis{up,down,left,right,forward,back};
    private Camera referenceCamera;
    public bool reverseFace = false;
    public Axis axis = Axis.up;

    public Vector3 GetAxis(Axis refAxis){
        switch(refAxis){
            case Axis.down:
                return Vector3.down;
            case Axis.forward:
                return Vector3.forward;
            case Axis.back:
                return Vector3.back;
            case Axis.left:
                return Vector3.left;
            case Axis.right:
                return Vector3.right;
        }

        //default is Vector3.up
        return Vector3.up;
    }
    void Awake () {
        // The field is private and unserialized, so Awake fills it from Camera.main.
        if (!referenceCamera){
            referenceCamera = Camera.main;
        }
    }

    void Update () {
        // The target lies one unit from the object along the camera's backward direction, so
        // LookAt turns the object's forward toward the camera; reverseFace aims it along the
        // camera's view instead.
        Vector3 targetPos = transform.position + referenceCamera.transform.rotation *
                        (reverseFace ? Vector3.forward : Vector3.back);
        Vector3 targetOrientation = referenceCamera.transform.rotation * GetAxis(axis);

        transform.LookAt(targetPos, targetOrientation);
    }
}
