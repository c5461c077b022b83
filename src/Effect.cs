using UnityEngine;
using FairyGUI;

public class Effect : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// A looping emitter makes the length -1: such an effect plays on and is not destroyed here.
		float length = ParticleSystemLength(transform);
		if (length >= 0)
		{
			Timers.inst.Add(length,1,disposeSelf);
		}
	}

	void disposeSelf(object param){			
		GameObject.Destroy (this.gameObject);
	}



	/// <summary>
	/// Returns the longest start delay plus lifetime or duration among enabled emitters, or -1 as
	/// soon as one loops. Example: delay 0.5, duration 2, lifetime 1 gives 2.5.
	/// </summary>
	float ParticleSystemLength(Transform transform)
	{
		float result = 0;
		var particleSystems = transform.GetComponentsInChildren<ParticleSystem>();
		foreach(var particleSystem in particleSystems)
		{
			if (particleSystem.enableEmission)
			{
				if (particleSystem.loop)
				{
					return -1;
				}
				else
				{
					float length = 0;
					if (particleSystem.emissionRate <= 0)
					{
						length = particleSystem.startDelay + particleSystem.startLifetime;
					}
					else
					{
						length = particleSystem.startDelay + Mathf.Max(particleSystem.duration, particleSystem.startLifetime);
					}

					if (length > result)
					{
						result = length;
					}
				}
			}
		}

		return result;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
