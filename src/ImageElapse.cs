/*
 * Drives a fill image plus an optional trailing elapseImage. Setting fillAmount updates the main
 * image at once. A rise, or the first set after enabling, snaps the trailing image too. A drop
 * leaves the trailing image behind, and Update eases it down after a half-second delay over
 * elapseTime, shaped by curve.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageElapse : MonoBehaviour
{
    public AnimationCurve curve;
    public Image elapseImage;
    public float elapseTime = 1f;

    private Image _image;
    private float _startValue;
    private float _targetValue;
    private float _deltaValue;
    private float _startTime;
    private bool _elapsing = false;
    private bool _inited = false;

    public Image image
    {
        get
        {
            if (null == _image)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
    }

    public float fillAmount
    {
        get { return image.fillAmount; }
        set
        {
            if (value != image.fillAmount)
            {
                if (null != elapseImage)
                {
                    if (!_inited || elapseImage.fillAmount < value)
                    {
                        _inited = true;
                        _elapsing = false;
                        elapseImage.fillAmount = value;
                    }
                    else
                    {
                        _targetValue = value;
                        _startValue = elapseImage.fillAmount;
                        _deltaValue = _targetValue - _startValue;
                        // The 0.5 s offset makes Update return early until the delay passes; a new
                        // drop during an ease restarts from the trail's current fill.
                        _startTime = Time.time + 0.5f;
                        _elapsing = true;
                    }
                }
                image.fillAmount = value;
            }
            else
            {
                _inited = true;
            }
        }
    }

    void Awake()
    {
        if (elapseImage)
        {
            elapseImage.fillAmount = image.fillAmount;
        }
    }

    void OnDisable()
    {
        // Cleared so the next assignment after re-enabling snaps instead of animating.
        _inited = false;
    }

    void Update()
    {
        if (!_elapsing) return;

        float deltaTime = Time.time - _startTime;
        if (deltaTime < 0) return;

        float percent = deltaTime / elapseTime;

        if (percent >= 1)
        {
            elapseImage.fillAmount = _targetValue;
            _elapsing = false;
        }
        else
        {
            // Example: start 1 and target 0.6 give delta -0.4, and a linear curve at percent 0.5
            // gives 0.8.
            elapseImage.fillAmount = _startValue + curve.Evaluate(percent) * _deltaValue;
        }
    }
}
