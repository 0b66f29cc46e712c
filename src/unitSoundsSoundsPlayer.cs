/*
 * Parameterless methods that play fixed sound names through bgMusic.inst. One method instead
 * starts the ParticleSystem on the child named music_notes_particles.
 */
using System;
using UnityEngine;

[Serializable]
public class unitSoundsSoundsPlayer : MonoBehaviour
{
	public virtual void WorkSpade()
	{
		// Calls playforce, whereas the other sound methods call play.
		bgMusic.inst.playforce("workShovel");
	}

	public virtual void RabitSound()
	{
		bgMusic.inst.play("el5_rabbit");
	}

	public virtual void DuckSound()
	{
		bgMusic.inst.play("el5_duck_quack");
	}

	public virtual void FrogSound()
	{
		bgMusic.inst.play("el5_frog");
	}

	public virtual void windowsWinnerStar()
	{
		bgMusic.inst.play(string.Empty);
	}

	public virtual void tawernParticles()
	{
		((ParticleSystem)this.transform.FindChild("music_notes_particles").GetComponent(typeof(ParticleSystem))).Play();
	}
}
