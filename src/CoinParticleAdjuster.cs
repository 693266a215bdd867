/*
 * Places this coin particle system just below the job button and sets particle lifetime from the
 * vertical distance to the character. Both are redone only when either object moves vertically.
 */
using UnityEngine;

public class CoinParticleAdjuster : MonoBehaviour {
	public GameObject JobButton;
	public GameObject Character;

	float _jobButtonPosY;
	float _characterPosY;

	void Update() 
	{
		if (_jobButtonPosY != JobButton.transform.position.y || _characterPosY != Character.transform.position.y)
		{
			_jobButtonPosY = JobButton.transform.position.y;
			_characterPosY = Character.transform.position.y;

			AdjustParticleSystem ();
		}

	}

	void AdjustParticleSystem()
	{
		var finalPos = new Vector3(JobButton.transform.position.x, JobButton.transform.position.y - 1, transform.position.z);
		transform.position = finalPos;

		var diff = Mathf.Abs(Character.transform.position.y - finalPos.y);

        var main = GetComponent<ParticleSystem>().main;
        // Lifetime grows with the gap, so a 10-unit gap gives about 1.12 to 1.16 seconds.
        main.startLifetime = diff * Random.Range(0.112f, 0.116f);        
	}
}
