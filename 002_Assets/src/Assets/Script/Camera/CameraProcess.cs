/*
 * Each frame, moves FadeLevel toward FadeTarget at FadeSpeed per second and, while the level is
 * above zero, draws a full-screen box that shows it. FadeIn and FadeOut only set the target and
 * the speed.
 */
using UnityEngine;

// 摄像机: 淡入淡出 (0 清楚 .. 1 全黑)
public class CameraProcess : MonoBehaviour
{
    enumCameraStep CameraStep = enumCameraStep.None;
    float FadeLevel = 0f;
    float FadeTarget = 0f;
    float FadeSpeed = 0f;

    public void FadeIn(float t)
    {
        SetFade(0f, t);
    }

    public void FadeOut(float t)
    {
        SetFade(1f, t);
    }

    /// <summary>
    /// With t &gt; 0 the speed is 1/t per second, so t = 2 takes 2 s to go from 0 to 1. With t
    /// &lt;= 0 the level jumps to the target and FadeSpeed keeps its old value.
    /// </summary>
    void SetFade(float target, float t)
    {
        FadeTarget = target;
        if (t <= 0f)
            FadeLevel = target;
        else
            FadeSpeed = 1f / t;
    }

    public void SetCameraStep(enumCameraStep step)
    {
        CameraStep = step;
    }

    void Update()
    {
        // Each step is clamped at the target so the level never overshoots; once they are equal
        // nothing changes.
        float step = FadeSpeed * Time.deltaTime;
        if (FadeLevel < FadeTarget)
            FadeLevel = FadeLevel + step < FadeTarget ? FadeLevel + step : FadeTarget;
        else if (FadeLevel > FadeTarget)
            FadeLevel = FadeLevel - step > FadeTarget ? FadeLevel - step : FadeTarget;
    }

    void OnGUI()
    {
        if (FadeLevel > 0f)
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "fade " + FadeLevel.ToString("f2"));
    }
}
