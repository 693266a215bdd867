/*
 * Builds the accommodation list on start: one AccomodationItem for each AccomodationInfoList
 * entry, parented here in list order and given its data.
 */
using UnityEngine;

public class AccomodationItemList : MonoBehaviour
{
	public AccomodationItem AccomodationItemPrefab;

	void Start () {
		foreach (StaticGameData.AccomodationInfo accomodationInfo in StaticGameData.AccomodationInfoList)
		{
			var accomodationItem = Instantiate(AccomodationItemPrefab);
			accomodationItem.transform.SetParent(transform, false);
			accomodationItem.SetData(accomodationInfo);
		}
	}
}
