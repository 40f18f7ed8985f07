/*
 * Cycles through the BirdSounds clips in order, playing one each time about 6.5 seconds of frame
 * time build up while the cursor is locked and the player has loaded.
 */
using UnityEngine;

public class AmbientSound : MonoBehaviour {

    void Update()
    {
        // Time stops building up whenever the cursor is unlocked.
        if (Cursor.lockState == CursorLockMode.Locked)
        {
            if (!PlayerIO.currentPlayerIO.Loaded)
            {
                return;
            }
            if (TimeCounter >= TimeToSound)
            {
                GetComponent<AudioSource>().PlayOneShot(BirdSounds[birdsound]);
                if (birdsound == BirdSounds.Length - 1)
                {
                    birdsound = 0;
                }
                else
                {
                    birdsound++;
                }
                TimeCounter = 0;
            }
            else
            {
                TimeCounter += Time.deltaTime;
            }
        }
    }
    public AudioClip[] BirdSounds;
    float TimeCounter;
    int birdsound;
    float TimeToSound = 6.5f;
}
