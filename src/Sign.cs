/*
 * Names the sign by its rounded position. When FM knows that sign, Start loads its texts and
 * facing from the saved world; otherwise it faces the sign by the player's turn and saves it, then
 * shows both texts. CheckText keeps at most MaxLines lines of MaxLineLength characters.
 */
using UnityEngine;

public class Sign : MonoBehaviour
{
	public string SignName = string.Empty;
	public int MyOrientation;
	public string SignFrontText = string.Empty;
	public string SignBackText = string.Empty;
	public TextMesh SignFrontMesh;
	public TextMesh SignBackMesh;
	public int MaxLines = 4;
	public int MaxLineLength = 15;

	private void Start()
	{
		// Subtracting 0.1 before rounding turns an x of 3.5 into 3 rather than 4.
		SignName = "Sign " + Mathf.RoundToInt(transform.position.x - 0.1f) + " " + Mathf.RoundToInt(transform.position.y - 0.1f) + " " + Mathf.RoundToInt(transform.position.z - 0.1f);
		if (FM.Sign_Exists(this, FM.currentworldname))
		{
			FM.Load_Sign(this, FM.currentworldname);
		}
		else
		{
			// FloatToOrientation gives 1 to 4, so this stores 0 to 3: a player turned 95 degrees
			// gives 2, stored as 1 and shown at 90 degrees.
			MyOrientation = Orientation.FloatToOrientation(PlayerIO.currentPlayerIO.PlayerObject.transform.eulerAngles.y) - 1;
			FM.Save_Sign(this, FM.currentworldname);
		}
		transform.eulerAngles = new Vector3(0, Orientation.OrientationToFloat(MyOrientation), 0);
		UpdateText();
	}

	public void UpdateText()
	{
		SignFrontMesh.text = SignFrontText;
		SignBackMesh.text = SignBackText;
	}

	public string CheckText(string text)
	{
		string[] lines = text.Split('\n');
		int count = Mathf.Min(lines.Length, MaxLines);
		string[] result = new string[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = lines[i].Length > MaxLineLength ? lines[i].Substring(0, MaxLineLength) : lines[i];
		}
		return string.Join("\n", result);
	}
}
