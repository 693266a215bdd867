/*
 * Reports a scene change to Analytics when the scene starts, and reports quitting when the
 * application closes.
 */
using UnityEngine;
using SmartLocalization;

public class SceneLoad : MonoBehaviour 
{
    private void Start()
    {
        Analytics.TrackSceneChange();
    }

    private void OnApplicationQuit()
    {
        Analytics.TrackQuit();
    }
}
