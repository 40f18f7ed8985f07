/*
 * Shows a block id with + and - buttons that keep it between 1 and 256, and points the cube's
 * texture at that id's tile in a 16 by 16 atlas.
 */
using UnityEngine;

public class blockdisplay : MonoBehaviour {
	public GameObject cube;
	public int blockid=1;
	void OnGUI()
	{
		GUI.Label(new Rect(Screen.height/20,Screen.height/20,Screen.height/10,Screen.height/10),blockid+"");
		if (GUI.Button (new Rect (Screen.height/10,0,Screen.height/10,Screen.height/10), "+"))
		{
			blockid ++;
			if (blockid>256)
			{
				blockid = 256;
			}
			RecalculateMaterial();
		}
		if (GUI.Button (new Rect (Screen.height/10*2,0,Screen.height/10,Screen.height/10), "-"))
		{
			blockid --;
			if (blockid<1)
			{ 
				blockid = 1;
			}
			RecalculateMaterial();
		}
	}
	void RecalculateMaterial()
	{
		Vector2 tiling = new Vector2 (0.0625f, 0.0625f); 
		Vector2 offset = new Vector2 (0.0f, 0.9375f); 
		// Each further row of 16 ids moves one tile down from the top row; e.g. id 20 ends at x
		// 3/16, y 0.875, and id 33 at x 0, y 0.8125.
		if (blockid >= 17) 
		{
			for (int i = 17; i <= blockid; i+=16)
			{
				offset.y-= 0.0625f;
				offset.x=((blockid-i)/16.0f);
			}
		} 
		else 
		{
			offset.x=((blockid-1)/16.0f);
		}
		cube.GetComponent<MeshRenderer>().material.SetTextureOffset("_MainTex", offset);
		cube.GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", tiling);
	}
}
