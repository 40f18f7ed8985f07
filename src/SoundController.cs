/*
 * Sets its AudioSource volume from the saved sound option as a percent, 50 giving 0.5; with no
 * saved option the volume is unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
	private void Start()
	{
		if (FM.GetOption("sound") != string.Empty)
		{
			UpdateSound(float.Parse(FM.GetOption("sound")));
		}
	}

	public void UpdateSound(float percent)
	{
		GetComponent<AudioSource>().volume = percent / 100f;
	}
}
