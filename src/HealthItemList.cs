/*
 * Creates one HealthItem row per entry of StaticGameData.HealthInfoList under this object, and
 * passes each its data before its Start runs.
 */
using UnityEngine;

public class HealthItemList : MonoBehaviour
{
    public HealthItem HealthItemPrefab;

    private void Start()
    {
        foreach (var healthInfo in StaticGameData.HealthInfoList)
        {
            var healthItem = Instantiate(HealthItemPrefab);
            healthItem.transform.SetParent(transform, false);
            healthItem.SetData(healthInfo);
        }
    }
}
