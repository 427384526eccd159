using GALMEZA.Portable.Singletons;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Renders at a share of the native screen resolution. The admin slider sets the share; while
/// auto is on, the share steps down when the frame rate drops and back up when it recovers.
/// </summary>
public class ResolutionManager : SingletonMonoBehaviour<ResolutionManager>
{
    private const float SCALE_STEP = 0.1f;
    private const float LOW_FRAME_RATE = 25f;
    private const float HIGH_FRAME_RATE = 50f;
    private const float CHECK_PERIOD = 5f;

    public static bool IsAutoEnabled { get; set; } = true;

    public float Scale = 1f;
    public float MinScale = 0.5f;

    private int _nativeWidth;
    private int _nativeHeight;
    private float _time;
    private int _frames;

    protected override void OnAwake()
    {
        _nativeWidth = Screen.width;
        _nativeHeight = Screen.height;
    }

    public void UpdateResolution(Slider slider)
    {
        slider.minValue = MinScale;
        slider.maxValue = 1f;

        SetScale(slider.value);
    }

    private void Update()
    {
        if (!IsAutoEnabled)
        {
            return;
        }

        _time += Time.deltaTime;
        _frames++;
        if (_time < CHECK_PERIOD)
        {
            return;
        }

        var frameRate = _frames / _time;
        _time = 0f;
        _frames = 0;

        if (frameRate < LOW_FRAME_RATE && Scale > MinScale)
        {
            SetScale(Scale - SCALE_STEP);
        }
        else if (frameRate > HIGH_FRAME_RATE && Scale < 1f)
        {
            SetScale(Scale + SCALE_STEP);
        }
    }

    private void SetScale(float scale)
    {
        Scale = Mathf.Clamp(scale, MinScale, 1f);
        Screen.SetResolution((int)(_nativeWidth * Scale), (int)(_nativeHeight * Scale), true);
        Debug.Log("[ResolutionManager] Scale " + Scale);
    }
}
