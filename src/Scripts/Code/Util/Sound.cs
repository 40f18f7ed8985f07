/*
 * Pairs a name with an AudioClip; Serializable lets Unity store it inside fields.
 */
using UnityEngine;

[System.Serializable]
public class Sounds
{
	public string SoundName;
	public AudioClip File;
}
