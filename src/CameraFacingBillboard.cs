/*
 * Aligns the object with the main camera's rotation each frame while amActive is set, so it stays
 * parallel to the view plane.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    private Transform _transform;
    private Transform _trCamara;
    public bool amActive = false;
    public bool autoInit = false;

    void Awake()
    {
        _transform = transform;
        
        // Without autoInit, the camera transform is taken on the first active Update.
        if (autoInit)
        {
            _trCamara = Camera.main.transform;
            amActive = true;
        }
    }
    void Update()
    {
        if (amActive)
        {
            if (_trCamara == null)
                _trCamara = Camera.main.transform;
            // Looking along the camera's forward with the camera's up copies the camera rotation
            // onto the object.
            _transform.LookAt(_transform.position + _trCamara.rotation * Vector3.forward, _trCamara.rotation * Vector3.up);
        }
    }
}
