/*
 * Builds the education list on start: one EducationItem for each EducationInfoList entry, parented
 * here in list order and given its data.
 */
using UnityEngine;

public class EducationItemList : MonoBehaviour
{
	public EducationItem EducationItemPrefab;

	void Start () {
		foreach (StaticGameData.EducationInfo educationInfo in StaticGameData.EducationInfoList)
		{
			var educationItem = Instantiate(EducationItemPrefab);
			educationItem.transform.SetParent(transform, false);
			educationItem.SetData(educationInfo);
		}
	}
}
