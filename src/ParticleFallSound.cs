/*
 * Plays a coin-fall sound whenever the attached particle system has fewer live particles than it
 * had on the previous frame.
 */
using UnityEngine;

public class ParticleFallSound : MonoBehaviour
{
    private ParticleSystem _particleSystem;
    private int _particleCount;

    private void Start()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        _particleCount = _particleSystem.particleCount;
    }

    private void Update()
    {
        var newParticleCount = _particleSystem.particleCount;
        // It plays once per frame however many particles vanish: a drop from 10 to 7 plays it
        // once, and a rising count plays nothing.
        if(newParticleCount < _particleCount)
        {
            SoundManager.Play("coin_fall");
        }
        _particleCount = newParticleCount;
    }
}
