/*
 * Displays the save's star total every frame and owns a shared star particle, found by name in
 * Awake. ShowParticle activates it and emits one particle, and Update deactivates it once the
 * particle system is no longer alive.
 */
using UnityEngine;

public class Stars : MonoBehaviour 
{
	public static ParticleSystem particle;
	
	public UITextField starsText;
	
	public void Awake()
	{
		GameObject go = GameObject.Find("particle_star_xpGain");
		if(go != null)
		{
			particle = go.GetComponent<ParticleSystem>();
			// The particle stays inactive until ShowParticle is called.
			particle.gameObject.SetActive(false);
		}
	}
	
	public void OnDisable()
	{
		if(particle != null)
		{
			particle.gameObject.SetActive(false);
		}
	}
	
	public void Update()
	{
		if(particle != null && !particle.IsAlive())
		{
			particle.gameObject.SetActive(false);
		}

		if(Game.GetSaveData() != null)
		{
			int stars = Game.GetSaveData().stars;
			starsText.SetText(stars.ToString());
		}
	}
	
	public static void ShowParticle()
	{
		if(particle == null)
		{
			Debug.LogError("no stars particle");
			return;
		}
		particle.gameObject.SetActive(true);
		particle.Emit(1);
	}
}
