/*
 * Plays sounds by clip name, using the AudioSource components on the object named _SoundManager,
 * which is found in Awake.
 */
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static GameObject _soundManager;

    private void Awake()
    {
        _soundManager = GameObject.Find("_SoundManager");
    }

    public static void Play(string clipName)
    {
        // The first source whose clip name matches is played; a name with no match plays nothing.
        var soundObject = _soundManager.GetComponents<AudioSource>().Where(audioSource => audioSource.clip.name == clipName).FirstOrDefault();
        if (soundObject != null)
        {
            soundObject.Play();
        }
    }
}
