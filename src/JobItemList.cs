/*
 * Creates one JobItem row per entry of StaticGameData.JobInfoList, in list order, and calls
 * SetData on each before its Start reads the data.
 */
using UnityEngine;

public class JobItemList : MonoBehaviour
{
    public JobItem JobItemPrefab;

    private void Start()
    {
        foreach (var jobInfo in StaticGameData.JobInfoList)
        {
            var jobItem = Instantiate(JobItemPrefab);
            jobItem.transform.SetParent(transform, false);
            jobItem.SetData(jobInfo);
        }
    }
}
