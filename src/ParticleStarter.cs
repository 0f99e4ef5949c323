/*
 * Plays this object's particle system and its child systems once on Start.
 */
using UnityEngine;

public class ParticleStarter : MonoBehaviour
{
	private void Start()
	{
		GetComponent<ParticleSystem>().Play(true);
	}
}
