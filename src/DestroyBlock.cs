/*
 * Shows breaking progress with one of the Stages textures: 3 of 4 with ten stages gives
 * floor(7.5), stage 7, and a total of 0 gives the last stage.
 */
using UnityEngine;

public class DestroyBlock : MonoBehaviour
{
	public Texture[] Stages;

	public void TextureToPercent(float current, float total)
	{
		float done = total <= 0 ? 1f : current / total;
		int stage = Mathf.Min(Mathf.FloorToInt(done * Stages.Length), Stages.Length - 1);
		GetComponent<Renderer>().material.mainTexture = Stages[stage];
	}

	public void ResetTexture()
	{
		GetComponent<Renderer>().material.mainTexture = Stages[0];
	}
}
