/*
 * While a round runs, highlights the lane the car moves into. It resets all three lane sprites to
 * the default color, then fades the chosen one to the special color.
 */
using UnityEngine;

public class LaneColorChanger : MonoBehaviour
{

    public SpriteRenderer[] points;
	public Color defaultColor;
    public Color splecialColor;

    bool takeInput;

    public void StartCar()
    {
        takeInput = true;
    }

	public void setColor(int lane)
    {
        // Does nothing on WebGL builds, before StartCar, or after StopCar.
        if (!takeInput ||Application.platform == RuntimePlatform.WebGLPlayer)
            return;

        points[0].color = defaultColor;
        points[1].color = defaultColor;
        points[2].color = defaultColor;

        // The lane index must be 0 to 2 to fit the three-entry points array.
        TransformAnimations.ins.changeColor(points[lane],splecialColor,.15f);
    }

    public void StopCar()
    {
        takeInput = false;
    }
}
