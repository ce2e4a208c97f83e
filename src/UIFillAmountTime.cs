/*
 * Fills imgTime from 0 to 1 over the time given to SetLimitTime, advancing each frame by the
 * elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFillAmountTime : MonoBehaviour
{
    public Image imgTime;

    private float _limitTime;
    private float _updateTime;

    private Transform _transform;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    public Transform GetTransform()
    {
        return _transform;
    }

    private void Update()
    {
        // This is also the idle state: before SetLimitTime both values are 0, so nothing updates.
        if (_updateTime >= _limitTime)
        {
            return;
        }

        _updateTime += Time.deltaTime;
        imgTime.fillAmount = _updateTime / _limitTime;
    }

    public void SetLimitTime(float time)
    {
        _limitTime = time;
        _updateTime = 0f;
    }
}
