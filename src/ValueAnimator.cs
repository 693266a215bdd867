/*
 * Shows a number in the sibling Text with a prefix, group separators and no decimals, and animates
 * changes to it. SetValue records the target and restarts a coroutine that steps currentValue
 * toward it, raising ValueChanged on each change. When the object is inactive, or on disable, the
 * value jumps straight to the target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ValueAnimator : MonoBehaviour {
    
    public delegate void ValueChangedDelegate(float value);
    public event ValueChangedDelegate ValueChanged;

	public string Prefix;

	private float currentValue;
	private float targetValue;
	private Coroutine currentCoroutine;

	private string GetFormattedValue(float value)
	{
		return string.Format("{0}{1:n0}", Prefix, value);
	}

	public void SetValueImmediate(float value)
	{
		if (currentCoroutine != null) 
		{
			StopCoroutine (currentCoroutine);
			currentCoroutine = null;
		}

        targetValue = currentValue = value;

		this.GetComponent<Text> ().text = GetFormattedValue (value);
	}

    public void SetValue(float value)
	{
        targetValue = value;

        if (currentCoroutine != null) 
		{
			StopCoroutine (currentCoroutine);
			currentCoroutine = null;
		}

		if (gameObject.activeInHierarchy) 
		{
			currentCoroutine = StartCoroutine (AnimatedValueCoroutine (value));
		} 
		else 
		{
			SetValueImmediate (value);
		}
	}

	/// <summary>
	/// Returns 2^step / 2^maxSteps, with step 0 mapped to 0. For maxSteps 8, step 4 gives 16/256
	/// and step 8 gives 1.
	/// </summary>
	private float normalizedTime(int step, int maxSteps) {
		int d = (int) Mathf.Pow(2, maxSteps);
		int n = step != 0 ? (int)Mathf.Pow(2, step) : 0;
		return (float) n / d;
	}

	private IEnumerator AnimatedValueCoroutine(float value)
	{
		var prevValue = currentValue;
		var valueDelta = value - prevValue;
		var animationDuration = 1f;
		var stepCount = 8;

		float prevNormalizedTime = 0f;

        for(int i = 0; i < stepCount; ++i)
        {
            var currentNormalizedTime = normalizedTime(i + 1, stepCount);
			// Each wait doubles the one before, so the 1 s animation starts with a 2/256 s wait
			// and spends half its time on the last step.
			yield return new WaitForSeconds((currentNormalizedTime - prevNormalizedTime) * animationDuration);
            var reverseTime = normalizedTime(stepCount - i - 1, stepCount);
			// The remaining gap halves each step, and the int cast truncates it. With a delta of
			// 1000, the first step shows start + 500 and the last step, with reverseTime 0, lands
			// exactly on the target.
			var newValue = prevValue + valueDelta - (int)(valueDelta * reverseTime);
			if (currentValue != newValue)
			{
				currentValue = newValue;

				this.GetComponent<Text> ().text = GetFormattedValue (currentValue);

				if (ValueChanged != null)
				{
					ValueChanged(currentValue);
				}
			}

			prevNormalizedTime = currentNormalizedTime;
		}

		currentCoroutine = null;
	}

	void OnDisable()
	{
		SetValueImmediate (targetValue);
	}
}
