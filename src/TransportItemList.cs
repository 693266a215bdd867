using UnityEngine;

/// <summary>
/// Builds one row per entry of StaticGameData.TransportInfoList. The loop variable name does not
/// affect behaviour.
/// </summary>
public class TransportItemList : MonoBehaviour
{
    public TransportItem TransportItemPrefab;

    private void Start()
    {
        foreach (var jobInfo in StaticGameData.TransportInfoList)
        {
            var transportItem = Instantiate(TransportItemPrefab);
            transportItem.transform.SetParent(transform, false);
            transportItem.SetData(jobInfo);
        }
    }
}
