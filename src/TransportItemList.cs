using UnityEngine;

/// <summary>
/// Builds one row per entry of StaticGameData.TransportInfoList, in list order.
/// </summary>
public class TransportItemList : MonoBehaviour
{
    public TransportItem TransportItemPrefab;

    private void Start()
    {
        foreach (var transportInfo in StaticGameData.TransportInfoList)
        {
            var transportItem = Instantiate(TransportItemPrefab);
            transportItem.transform.SetParent(transform, false);
            transportItem.SetData(transportInfo);
        }
    }
}
