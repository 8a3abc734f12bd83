using System;
using UnityEngine.Rendering;

/// <summary>
/// Settings of the radial blur post effect, read from the volume stack by CameraMgr, which sets
/// them while a blur plays. The render pass that draws the blur reads the same values.
/// </summary>
[Serializable]
public class CustomBlurProcess : VolumeComponent
{
    /// <summary>
    /// 是否开启模糊
    /// </summary>
    public BoolParameter isOpen = new BoolParameter(false);

    /// <summary>
    /// 模糊范围（外圈大小），0为不模糊
    /// </summary>
    public FloatParameter blurRange = new FloatParameter(0f);

    /// <summary>
    /// 模糊强度（左右模糊次数）
    /// </summary>
    public IntParameter blurTimes = new IntParameter(1);

    /// <summary>
    /// 模糊中心，屏幕坐标0到1
    /// </summary>
    public FloatParameter centerX = new FloatParameter(0.5f);

    public FloatParameter centerY = new FloatParameter(0.5f);
}
