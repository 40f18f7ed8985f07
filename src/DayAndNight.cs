/*
 * Runs a clock of Stunden and Minuten from the saved time, MinutesPerSecond game minutes per real
 * second, and tilts the Licht light with it, so 12:00 gives 90 degrees.
 */
using UnityEngine;

public class DayAndNight : MonoBehaviour
{
	public float Stunden;
	public float Minuten;
	public float MinutesPerSecond = 1f;

	private Light licht;

	private void Start()
	{
		FM.LoadTime(this, FM.currentworldname);
		licht = GameObject.Find("Licht").GetComponent<Light>();
	}

	private void Update()
	{
		Minuten += Time.deltaTime * MinutesPerSecond;
		while (Minuten >= 60)
		{
			Minuten -= 60;
			Stunden++;
		}
		while (Stunden >= 24)
		{
			Stunden -= 24;
		}
		// sun rises at 6:00
		licht.transform.eulerAngles = new Vector3((Stunden + Minuten / 60f) / 24f * 360f - 90f, 0, 0);
	}
}
