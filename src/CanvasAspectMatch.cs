/*
 * Keeps the root Canvas scaler's match value in step with the screen aspect ratio. It recomputes
 * at start and again whenever Update sees the screen size change.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAspectMatch : MonoBehaviour {
	void Start()
    {
        FixAspectRatio();
    }

	/// <summary>
	/// Starting at -1 guarantees the first Update differs from any real size and recomputes.
	/// </summary>
	int _screenWidth = -1;
	int _screenHeight = -1;

	void Update()
	{
		if (_screenWidth != Screen.width || _screenHeight != Screen.height)
		{
			_screenWidth = Screen.width;
		 	_screenHeight = Screen.height;

			FixAspectRatio ();
		}
	}

    public void FixAspectRatio()
    {
        var minAspect = 1.0f / 2.0f;
        var maxAspect = 4.0f / 5.0f;

        var canvasGO = GameObject.Find("/Canvas");

        if (canvasGO != null)
        {
            float aspect = (float)Screen.width / Screen.height;

            float match;

            // An aspect of 1/2 or less matches width (0), and 4/5 or more matches height (1).
            // Between them the value ramps up to 0.9, so an aspect of 0.65 gives 0.45.
            if (aspect <= minAspect) match = 0;
            else if (aspect >= maxAspect) match = 1;
            else match = Mathf.Lerp(0, 0.9f, (aspect - minAspect) / (maxAspect - minAspect));
            
            canvasGO.GetComponent<CanvasScaler>().matchWidthOrHeight = match;
        }
    }
}
