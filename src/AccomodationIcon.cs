/*
 * Shows the sprite of the highest-level accommodation that is unlocked or rented. When an
 * accommodation unlocks or its rent changes, the image flips to the new sprite. Awake sets the
 * sprite at once and subscribes to both events, and OnDestroy unsubscribes them.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;
using UnityEngine.UI;

public class AccomodationIcon : MonoBehaviour
{
	private Sequence _sequence;
	
	// Use this for initialization
	void Awake()
	{
		UpdateValue();

		GameData.Accomodation.AccomodationUnlocked += Accomodation_Changed;
		GameData.Accomodation.RentChanged += Accomodation_Changed;
	}

	void OnDestroy()
	{
		GameData.Accomodation.AccomodationUnlocked -= Accomodation_Changed;
		GameData.Accomodation.RentChanged -= Accomodation_Changed;
	}

	void Accomodation_Changed(object sender, System.EventArgs e)
	{
		AnimatedValue();
	}
	
	void AnimatedValue()
	{
		var image = GetComponent<Image>();

		// Comparing sprite names skips the flip when an event leaves the chosen icon unchanged,
		// such as a change on a lower level.
		if (image.sprite.name != Resources.Load<Sprite>(GetIconSource()).name)
		{
			// Killing the running sequence keeps two flips from fighting over the same transform.
			if (_sequence != null) _sequence.Kill();

			_sequence = DOTween.Sequence();
			_sequence.Append(transform.DOLocalRotate(new Vector3(-90, 0, 0), 0.5f)
				.SetEase(Ease.InCubic));
			
			// The sprite is swapped at -90 degrees, when the image is edge-on, so the swap is not
			// seen.
			_sequence.AppendCallback(() =>
			{
				UpdateValue();
			});

			_sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f)
				.SetEase(Ease.OutCubic));
		}
	}
	
	void UpdateValue()
	{
		Image image = GetComponent<Image>();

		image.sprite = Resources.Load<Sprite>(GetIconSource());
	}

	string GetIconSource()
	{
		// With levels in descending order, the first match is the highest level that is unlocked
		// or rented.
		var accomodationInfos = StaticGameData.AccomodationInfoList.OrderBy(accomodationInfo => accomodationInfo.Level).Reverse();

		foreach (var value in accomodationInfos)
		{
            if (GameData.Accomodation.IsUnlocked(value.Id)) return value.IconSource;
            if (GameData.Accomodation.IsRenting(value.Id)) return value.IconSource;
		}

		return null;
	}
}
