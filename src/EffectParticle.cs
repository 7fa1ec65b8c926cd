using UnityEngine;

/// <summary>
/// On the powerup effect prefabs. enable(true) shows and plays the effect; enable(false) stops it
/// and removes it.
/// </summary>
public class EffectParticle : MonoBehaviour
{
	public void enable(bool b)
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		if (b)
		{
			gameObject.SetActiveRecursively(true);
			if (ps)
			{
				ps.Play();
			}
		}
		else
		{
			if (ps)
			{
				ps.Stop();
			}
			Destroy(gameObject);
		}
	}
}
