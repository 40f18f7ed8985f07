/*
 * Runs the game's start screen with Unity's immediate-mode GUI: a timed intro overlay that any key
 * skips, then a menu whose visible page is picked by listid on each OnGUI pass. Awake reads stored
 * options through FM.GetOption, writes defaults with FM.SetOption for keys that are missing or
 * unrecognized, and applies the screen resolution. Start then sets the quality level and volume.
 * Update rebuilds the world list whenever LoadedWorlds is false, and the singleplayer button
 * clears that flag before opening world selection. Choosing or creating a world sets
 * FM.currentworldname and switches to page -1, which loads the "game" scene; a network connection
 * reaches the same scene through OnConnectedToServer.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Start and OnGUI fetch an AudioSource from this same object with GetComponent to play the menu
/// music, so the object needs one.
/// </summary>
public class MainMenu : MonoBehaviour {

	/*	listid = 0 : Main menu
     * 	listid = 1 : Settings
     *  listid = 2 : Credits
     *  listid = 3 : Confirmation of deleting a world
     *  listid = 4 : Serverlist
     *  listid = 5 : Favoritenlist
     *  listid = 6 : Connect to direct server
     *  listid = 7 : World selection
     *  listid = 8 : create world
     *  listid = 9 : delete a world
     *  listid = 10 : choose language
 	 *  listid = -1 : Loading..
	 */

    /*	error = 0 : no errror
     * 	error = 1 : no worldname typed
     *  error = 2 : name already chosen
     *  error = 3 : no real seed
     */
	public int drawDepth=-1000;
	/// <summary>
	/// buttonstyle is used for most buttons, boxstyle for captions and text fields, and tabstyle
	/// for the top tab bars and server entries; RedCross draws the quit and close buttons, which
	/// have an empty caption.
	/// </summary>
	public GUIStyle buttonstyle;
	public GUIStyle boxstyle;
	public GUIStyle tabstyle;
    public GUIStyle RedCross;
	public Texture Background;
    /// <summary>
    /// Amount alpha changes per second of intro time; it is doubled once wait reaches 4.5.
    /// </summary>
    public float fadeSpeed=0.1f;
    /// <summary>
    /// Opacity of the intro overlay; every change is followed by Mathf.Clamp01, so it stays in
    /// 0..1, and Start resets it to 0.
    /// </summary>
    private float alpha=1.0f;
    /// <summary>
    /// Sign used by the intro formulas, which subtract it. The -1 set by fadeIn therefore makes the
    /// overlay grow more opaque in the first 4.5 seconds, and the 1 set by fadeOut mirrors every
    /// phase.
    /// </summary>
    private float fadeDir=-1;
	/// <summary>
	/// Selects the page OnGUI draws, as in the table above; the default 0 is the main menu.
	/// </summary>
	private int listid;
	/// <summary>
	/// Scroll offset shared by the settings and credits pages; each page's back button resets it to
	/// zero.
	/// </summary>
	private Vector2 scrollviewpos;
    /// <summary>
    /// Index in Screen.resolutions matching the current screen size, set in Awake; it falls back to
    /// 0 when no entry matches.
    /// </summary>
    private int CurrentResolutionIndex;
    /// <summary>
    /// Its text fills the credits page as a single box.
    /// </summary>
    public TextAsset Credits;
    /// <summary>
    /// Toggled by the resolution button on the settings page to show or hide one button per
    /// supported resolution; Back clears it.
    /// </summary>
    private bool showRes=false;
    /// <summary>
    /// Static, so another script can set it before this component starts. Start then skips the
    /// intro, starts the music at once and clears the flag, so it affects one start only.
    /// </summary>
    public static bool skipIntro = false;
    /// <summary>
    /// Seconds of intro time summed from Time.deltaTime; the intro ends when it reaches 10.
    /// </summary>
    private float wait = 0;
    public AudioClip menumusic;
    public Texture LoadingScreen;
    /// <summary>
    /// View range in chunks. Awake reads it from the "sight" option or defaults to 5, the settings
    /// slider limits it to 3..20 in whole steps, and it is written back only by the settings Back
    /// button.
    /// </summary>
    private float sliderValue;
    /// <summary>
    /// Quality level index: it is cycled through QualitySettings.names on the settings page and
    /// stored under "LOD".
    /// </summary>
    private int currentLOD;
    /// <summary>
    /// Display names indexed by quality level, taken from the current language; they are reloaded
    /// after a language change so the label follows it.
    /// </summary>
    private string[] Lods;
    /// <summary>
    /// Last volume sent to the SoundController objects; the settings page compares it with
    /// soundValue to detect slider movement.
    /// </summary>
    private float oldValue;
    /// <summary>
    /// Volume in percent, 0..100, read from the "sound" option with a default of 100.
    /// </summary>
    private float soundValue;
    /// <summary>
    /// Raw slider value in 1..6 with a default of 3; the settings page shows it as a percentage of
    /// 6.
    /// </summary>
    private float mouseSensitivity;
    /// <summary>
    /// Taken from the "V-Sync" option in Awake; a missing or unrecognized value becomes true and is
    /// written back.
    /// </summary>
    public bool vSync;
    /// <summary>
    /// While false, the next Update rescans the Worlds folder; page 7 hides the world list until
    /// the scan has run.
    /// </summary>
    private bool LoadedWorlds = false;

    /// <summary>
    /// Drawn full screen during the intro at opacity alpha.
    /// </summary>
    public Texture2D fadeOutTexture;

    public bool Show3DItems;
    /// <summary>
    /// Grass mode as labelled on the settings page: 0 disabled, 1 "2D", 2 "3D".
    /// </summary>
    public int ShowGras;

    /// <summary>
    /// Static flag that is false while the intro plays and true once the menu shows, so later
    /// instances of this component in the same process start straight at the menu.
    /// </summary>
    private static bool Loaded = false;

    /* World-Creation */
    private string newworldseed = String.Empty;
    /// <summary>
    /// Text fields of the create-world page; they keep their content when the page is left and
    /// reopened.
    /// </summary>
    private string newworldname = String.Empty;
    /// <summary>
    /// Scroll offset shared by the world selection, create, delete and language pages; each page
    /// switch between them resets it.
    /// </summary>
    private Vector2 worldscrollview;
    /// <summary>
    /// Names of world folders found by Update, read by the selection and delete pages.
    /// </summary>
    private ArrayList WorldNames = new ArrayList();
    /// <summary>
    /// Error code from the table above; only the create-world confirm button assigns it, and the
    /// message stays until the next press changes it.
    /// </summary>
    private int error;
    /// <summary>
    /// Set by a click on the delete page (9) and read by the confirmation page (3).
    /// </summary>
    private string WorldToRemove = String.Empty;
    /// <summary>
    /// Address typed on the direct-connect page; anything from the first colon on is ignored when
    /// connecting.
    /// </summary>
    private string ServerIP = String.Empty;

    /*	all available languages*/
    private ArrayList AvailableLanguages = new ArrayList();

    /// <summary>
    /// The directory is scanned only while LoadedWorlds is false, not on every frame; setting the
    /// flag to false elsewhere is the way to request a fresh list.
    /// </summary>
    void Update () {

        if(!LoadedWorlds)
        {
            // Cleared first so a rescan does not append names already in the list.
            WorldNames.Clear();
            FM.CreateMapFolder();
            System.IO.DirectoryInfo worldinfo = new System.IO.DirectoryInfo(FM.appdatapath + "/Worlds");
            System.IO.DirectoryInfo[] worldfolders = worldinfo.GetDirectories();
            foreach (System.IO.DirectoryInfo folder in worldfolders)
            {
                // A folder counts as a world only when FM.HasSeedFile accepts its name; other
                // folders are not listed.
                if(FM.HasSeedFile(folder.Name))
                {
                    WorldNames.Add(folder.Name);
                }
            }
            LoadedWorlds = true;
        }


	}

	/// <summary>
	/// Runs before Start. The language is loaded only when Language.isLoaded is false, so a
	/// reloaded menu scene keeps the current language; display and gameplay options follow.
	/// </summary>
	void Awake()
	{
        if (!Language.isLoaded)
        {
            // Both a missing language option and a LoadLanguage call that returns false for the
            // stored name lead to english, and the option is overwritten so the failed name is not
            // used again.
            if (FM.GetOption("language") != String.Empty)
            {
                if (!Language.LoadLanguage(FM.GetOption("language")))
                {
                    FM.SetOption("language", "english");
                    Language.LoadLanguage("english");
                }
            }
            else
            {
                FM.SetOption("language", "english");
                Language.LoadLanguage("english");
            }
        }
        // Must follow the language load, because the quality names come from the loaded language.
        Lods = Language.LoadQualitySettings();

        Application.targetFrameRate = 300;
		// GetResolutionIndex returns -1 when the window size is not in Screen.resolutions, and
		// that case is mapped to 0.
		CurrentResolutionIndex=GetResolutionIndex();
		if (CurrentResolutionIndex == -1) 
			CurrentResolutionIndex = 0;

        if(FM.GetOption("sight")!=String.Empty)
        {
            sliderValue = int.Parse(FM.GetOption("sight"));
        }
        else
        {
            // The default is not written to the options here; it is stored only when Back is
            // pressed on the settings page.
            sliderValue = 5f;
        }

        if(FM.GetOption("mouse_sensitivity") != String.Empty)
        {
            mouseSensitivity = float.Parse(FM.GetOption("mouse_sensitivity"));
        }
        else
        {
            mouseSensitivity = 3f;
            FM.SetOption("mouse_sensitivity", "3");
        }

		// Starting from the current screen values means a missing width, height or Fullscreen
		// option keeps the size and mode the player already has.
		int width =Screen.width;
		int height=Screen.height;
		bool fullscreen=Screen.fullScreen;

		if(FM.GetOption("width")!=String.Empty)
		{
			width=int.Parse(FM.GetOption("width"));
		}

		if(FM.GetOption("height")!=String.Empty)
		{
			height=int.Parse(FM.GetOption("height"));
		}

        // Only the exact strings "true" and "false" change the mode; any other value keeps
        // Screen.fullScreen.
        if(FM.GetOption("Fullscreen")=="true")
        {
            fullscreen = true;
        }
        else if(FM.GetOption("Fullscreen")=="false")
        {
            fullscreen = false;
        }

        // Missing and unrecognized values both end as true and are written back, so after this
        // block the option always holds "true" or "false".
        if(FM.GetOption("V-Sync")==String.Empty)
        {
            vSync = true;
            FM.SetOption("V-Sync", "true");
        }
        else if(FM.GetOption("V-Sync")=="true")
        {
            vSync = true;
        }
        else if (FM.GetOption("V-Sync") == "false")
        {
            vSync = false;
        }
        else
        {
            vSync = true;
            FM.SetOption("V-Sync", "true");
        }

        if(FM.GetOption("show3dItems")=="true")
        {
            Show3DItems = true;
        }
        else if(FM.GetOption("show3dItems")=="false")
        {
            Show3DItems = false;
        }
        else
        {
            Show3DItems = true;
            FM.SetOption("show3dItems", "true");
        }

        // Unlike the other numeric options, this parse is guarded: a value int.Parse rejects is
        // reset to 0 in memory and in the options. A parsed value outside 0..2 is kept here, and
        // the settings page maps it to disabled.
        if(FM.GetOption("Show-Gras-Mode")!=String.Empty)
        {
            try
            {
                ShowGras = int.Parse(FM.GetOption("Show-Gras-Mode"));
            }
            catch
            {
                FM.SetOption("Show-Gras-Mode", "0");
                ShowGras = 0;
            }
        }
        else
        {
            FM.SetOption("Show-Gras-Mode", "0");
            ShowGras = 0;
        }

        // Applies the merged width, height and fullscreen values in one call.
        Screen.SetResolution(width,height,fullscreen);

	}

	void Start()
	{

        // The intro overlay starts fully transparent.
        alpha = 0.0f;

        // With skipIntro set, Loaded becomes true, so the first OnGUI pass already draws the menu
        // and the music starts after a 0.01 second delay.
        if(skipIntro)
        {
            GetComponent<AudioSource>().clip = null;
            Loaded = true;
            skipIntro = false;
            GetComponent<AudioSource>().clip = menumusic;
            GetComponent<AudioSource>().PlayDelayed(0.01f);
        }
        else
        {
            fadeIn();
        }

        // A missing LOD option is stored as "0"; in both cases the quality level is applied right
        // away.
        if(FM.GetOption("LOD")==String.Empty)
        {
            FM.SetOption("LOD", "0");
            currentLOD = 0;
        }
        else
        {
            currentLOD = int.Parse(FM.GetOption("LOD"));
        }
        QualitySettings.SetQualityLevel(currentLOD);

        if(FM.GetOption("sound")==String.Empty)
        {
            FM.SetOption("sound", "100");
            soundValue = 100f;
        }
        else
        {
            soundValue = int.Parse(FM.GetOption("sound"));
        }
        // Matching oldValue to the loaded volume keeps the settings page from pushing a volume
        // update before the slider is moved.
        oldValue = soundValue;
	}

	/// <summary>
	/// Unity may call OnGUI several times per frame, once per GUI event. A click changes listid
	/// during one call, and the new page is drawn on the next call.
	/// </summary>
	void OnGUI()
    {
        if(Loaded)
        {
            // Page -1 draws the loading texture and label and calls Application.LoadLevel("game")
            // on every OnGUI pass while it stays active.
            if (listid == -1)
            {
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), LoadingScreen);
                // The 10000 by 10000 rectangle keeps the label from being clipped; only its
                // top-left corner, just left of centre and height/8 below the middle, places it.
                GUI.Label(new Rect(Screen.width / 2 - Screen.height / 16, Screen.height / 2 + Screen.height / 8, 10000, 10000), "Loading...");
                Application.LoadLevel("game");


            }
            else
            {
                // Checked before the page switch, so Shift+S opens the server list from any page
                // except loading, and holding the keys keeps listid at 4.
                if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.LeftShift))
                {
                    listid = 4;
                }

                // The background is drawn before any page, so each page draws on top of it.
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Background);

                if (listid == 0)
                {
                    // The three main buttons span the middle 4/6 of the width and sit at 3/6, 4/6
                    // and 5/6 of the height, each height/10 tall. With integer division on a
                    // 1920x1080 screen: x=320, width=1280, y=540, 720 and 900, height 108.
                    if (GUI.Button(new Rect(Screen.width / 6, Screen.height / 6 * 3, Screen.width / 6 * 4, Screen.height / 10), Language.GetText("singleplayer_button"), buttonstyle))
                    {
                        // Forces Update to rescan the Worlds folder, so worlds created or deleted
                        // since the last scan appear on page 7.
                        LoadedWorlds = false;
                        listid = 7;
                    }

                    if (GUI.Button(new Rect(Screen.width / 6, Screen.height / 6 * 4, Screen.width / 6 * 4, Screen.height / 10), Language.GetText("settings_button"), buttonstyle))
                    {
                        listid = 1;
                    }

                    if (GUI.Button(new Rect(Screen.width / 6, Screen.height / 6 * 5, Screen.width / 6 * 4, Screen.height / 10), Language.GetText("credits_button"), buttonstyle))
                    {
                        listid = 2;

                    }
                    // A square of width/15 in the top-right corner; at 1920 wide that is 128 px at
                    // x=1792. Application.Quit has no effect inside the editor.
                    if (GUI.Button(new Rect(Screen.width / 15 * 14, 0, Screen.width / 15, Screen.width / 15), string.Empty, RedCross))
                    {
                        Application.Quit();
                    }
                }
                else if (listid == 1)
                {
                    // The settings page is one full-screen layout scroll view; the "\n" labels
                    // between items act as spacers.
                    scrollviewpos = GUILayout.BeginScrollView(scrollviewpos, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));

                    GUILayout.Box(Language.GetText("settings_button"), boxstyle);

                    GUILayout.Label("\n");

                    /* Languages */
                    if (GUILayout.Button(Language.GetText("settings_language_button"), buttonstyle, GUILayout.Height((Screen.height / 10))))
                    {
                        listid = 10;
                    }

                    GUILayout.Label("\n");

                    /* Quality */
                    var names = QualitySettings.names;
                    // The label indexes Lods with the current quality level, so Lods needs an
                    // entry for every level. A click advances currentLOD and wraps to 0 after the
                    // last name; with 6 levels, 5 goes to 0.
                    if (GUILayout.Button(Language.GetText("settings_graphics_quality_button") + ": " + Lods[QualitySettings.GetQualityLevel()], buttonstyle, GUILayout.Height((Screen.height / 10))))
                    {
                        currentLOD++;
                        if (currentLOD == names.Length)
                            currentLOD = 0;
                        QualitySettings.SetQualityLevel(currentLOD);
                    }
                    GUILayout.Label("\n");

                    // The 3D item toggle writes its option at once, unlike the sliders, which are
                    // written on Back.
                    if (Show3DItems)
                    {
                        if (GUILayout.Button(Language.GetText("settings_show_3d_items_button") + ": " + Language.GetText("settings_enabled"), buttonstyle, GUILayout.Height((Screen.height / 10))))
                        {
                            Show3DItems = false;
                            FM.SetOption("show3dItems", "false");
                        }
                    }
                    else
                    {
                        if (GUILayout.Button(Language.GetText("settings_show_3d_items_button") + ": " + Language.GetText("settings_disabled"), buttonstyle, GUILayout.Height((Screen.height / 10))))
                        {
                            Show3DItems = true;
                            FM.SetOption("show3dItems", "true");
                        }
                    }
                    GUILayout.Label("\n");


                    string grassmode = string.Empty;
                    if (ShowGras == 0)
                    {
                        grassmode = Language.GetText("settings_disabled");
                    }
                    else if (ShowGras == 1)
                    {
                        grassmode = "2D";
                    }
                    else if (ShowGras == 2)
                    {
                        grassmode = "3D";
                    }
                    else
                    {
                        ShowGras = 0;
                        grassmode = Language.GetText("settings_disabled");
                    }

                    if (GUILayout.Button(Language.GetText("settings_grass_mode_button") + ": " + grassmode, buttonstyle, GUILayout.Height((Screen.height / 10))))
                    {
                        // Cycles 0, 1, 2, 0; adding String.Empty turns the number into the string
                        // that is stored.
                        ShowGras++;
                        if (ShowGras > 2)
                            ShowGras = 0;
                        FM.SetOption("Show-Gras-Mode", ShowGras + String.Empty);
                    }

                    GUILayout.Label("\n");

                    // The shadow option is reread on every pass. Any value other than "on" or
                    // "off", including a missing one, is written back as "on".
                    string shadow = FM.GetOption("shadow");
                    if (shadow != "on" && shadow != "off")
                    {
                        FM.SetOption("shadow", "on");
                        shadow = "on";
                    }
                    bool shadowOn = shadow == "on";
                    if (shadowOn)
                        shadow = Language.GetText("settings_enabled");
                    else
                        shadow = Language.GetText("settings_disabled");
                    if (GUILayout.Button(Language.GetText("settings_shadow_button") + ": " + shadow, buttonstyle, GUILayout.Height((Screen.height / 10))))
                    {
                        // Only the stored option flips; the label changes on the next pass, when
                        // the option is read again.
                        if (shadowOn)
                            FM.SetOption("shadow", "off");
                        else
                            FM.SetOption("shadow", "on");
                    }

                    GUILayout.Label("\n");

                    /* View-Range Slider*/
                    GUILayout.Box(Language.GetText("settings_view_range")+ ": " + sliderValue + " Chunks", boxstyle, GUILayout.Height((Screen.height / 10)));
                    // Rounding on every pass keeps the value whole, so the box shows values such
                    // as 7 Chunks.
                    sliderValue = GUILayout.HorizontalSlider(sliderValue, 3.0f, 20.0f);
                    sliderValue = Mathf.Round(sliderValue);

                    GUILayout.Label("\n");

                    /* Fullscreen */
                    if (Screen.fullScreen)
                    {
                        if (GUILayout.Button(Language.GetText("settings_window"), buttonstyle, GUILayout.Height((Screen.height / 10))))
                        {
                            Screen.fullScreen = false;
                            FM.SetOption("Fullscreen", "false");
                        }
                    }
                    else
                    {
                        if (GUILayout.Button(Language.GetText("settings_full_screen"), buttonstyle, GUILayout.Height((Screen.height / 10))))
                        {
                            Screen.fullScreen = true;
                            FM.SetOption("Fullscreen", "true");
                        }
                    }

                    GUILayout.Label("\n");

                    /* Resolution */
                    if (GUILayout.Button(Language.GetText("settings_resolution"), buttonstyle, GUILayout.Height((Screen.height / 10))))
                    {
                        if (showRes == true)
                            showRes = false;
                        else
                            showRes = true;
                    }

                    if (showRes)
                    {
                        // One button for each entry Screen.resolutions reports. A click applies
                        // that size with the current fullscreen mode and stores width and height
                        // separately.
                        Resolution[] allResolutions = Screen.resolutions;
                        foreach (Resolution res in allResolutions)
                        {
                            if (GUILayout.Button(res.width + "x" + res.height, buttonstyle))
                            {
                                Screen.SetResolution(res.width, res.height, Screen.fullScreen);
                                FM.SetOption("width", res.width + String.Empty);
                                FM.SetOption("height", res.height + String.Empty);
                            }
                        }
                    }

                    GUILayout.Label("\n");

                    /* Sound Slider*/
                    GUILayout.Box(Language.GetText("settings_sound_volume") + ": " + soundValue + "%", boxstyle, GUILayout.Height((Screen.height / 10)));
                    soundValue = GUILayout.HorizontalSlider(soundValue, 0.0f, 100.0f);
                    soundValue = Mathf.Round(soundValue);
                    // The volume is sent only when the rounded value differs from the last one
                    // sent. Each change searches the scene with FindObjectsOfType and passes the
                    // 0..100 value to every SoundController found.
                    if (oldValue != soundValue)
                    {
                        SoundController[] SoundControllerArray = FindObjectsOfType<SoundController>();
                        foreach (SoundController mus in SoundControllerArray)
                        {
                            mus.UpdateSound(soundValue);
                        }
                        oldValue = soundValue;
                    }
                    GUILayout.Label("\n");

                    /* Mouse Sensitivity Slider*/
                    GUILayout.Box(Language.GetText("settings_mouse_sensivity") + ": " + Mathf.Round((mouseSensitivity / 6f) * 100f) + "%", boxstyle, GUILayout.Height((Screen.height / 10)));
                    // This slider is not rounded, so the raw float is stored on Back.
                    mouseSensitivity = GUILayout.HorizontalSlider(mouseSensitivity, 1f, 6f);
                    GUILayout.Label("\n");

                    /* Back Button */
                    if (GUILayout.Button(Language.GetText("back_button"), buttonstyle, GUILayout.Height((Screen.height / 10))))
                    {
                        listid = 0;
                        showRes = false;

                        FM.SetOption("sight", sliderValue + String.Empty);
                        FM.SetOption("LOD", currentLOD + String.Empty);
                        FM.SetOption("sound", soundValue + String.Empty);
                        FM.SetOption("mouse_sensitivity", mouseSensitivity + String.Empty);

                        scrollviewpos = new Vector2(0, 0);
                    }
                    GUILayout.EndScrollView();
                }
                else if (listid == 2)
                {
                    // The scroll view leaves the bottom tenth of the screen free for the back
                    // button drawn below it.
                    scrollviewpos = GUILayout.BeginScrollView(scrollviewpos, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height - Screen.height / 10));
                    GUILayout.Box(Credits.text, boxstyle);
                    GUILayout.EndScrollView();
                    if (GUI.Button(new Rect(0, Screen.height - Screen.height / 10, Screen.width, Screen.height / 10), Language.GetText("back_button"), buttonstyle))
                    {
                        listid = 0;
                        scrollviewpos = new Vector2(0, 0);
                    }
                }
                else if (listid == 3)
                {
                    // FM.HasSeedFile is checked again on every pass; if WorldToRemove no longer
                    // passes it, the page falls back to world selection.
                    if (FM.HasSeedFile(WorldToRemove))
                    {
                        GUI.Box(new Rect(Screen.width / 8, Screen.height / 5 * 2, Screen.width / 8 * 6, Screen.height / 10), Language.GetText("singleplayer_delete_confirm_message"), boxstyle);
                        if (GUI.Button(new Rect(Screen.width / 8, Screen.height / 5 * 3, Screen.width / 8 * 2, Screen.height / 10), Language.GetText("choice_yes"), buttonstyle))
                        {
                            // After FM.ResetWorld the menu returns to page 0, and the singleplayer
                            // button rescans the list before it is shown again.
                            FM.ResetWorld(WorldToRemove);
                            listid = 0;
                        }
                        if (GUI.Button(new Rect(Screen.width / 8 * 5, Screen.height / 5 * 3, Screen.width / 8 * 2, Screen.height / 10), Language.GetText("choise_no"), buttonstyle))
                        {
                            listid = 0;
                        }
                    }
                    else
                    {
                        listid = 7;
                    }
                }
                else if (listid >= 4 && listid < 7)
                {
                    // Pages 4 to 6 share this tab bar of five slots, each width/5 wide and
                    // height/15 tall: slots 0 to 2 hold the tabs, slot 3 is empty, and slot 4
                    // holds the refresh button on pages 4 and 5.
                    if (GUI.Button(new Rect(0, 0, Screen.width / 5, Screen.height / 15), "Serverliste", tabstyle))
                    {
                        listid = 4;
                    }
                    if (GUI.Button(new Rect(Screen.width / 5, 0, Screen.width / 5, Screen.height / 15), "Favoriten", tabstyle))
                    {
                        listid = 5;
                    }
                    if (GUI.Button(new Rect(Screen.width / 5 * 2, 0, Screen.width / 5, Screen.height / 15), "Direkt verbinden", tabstyle))
                    {
                        listid = 6;
                        // Asks Unity's legacy MasterServer for hosts registered under the game
                        // type "GoB-Server"; the refresh button sends the same request.
                        MasterServer.RequestHostList("GoB-Server");
                    }
                    if (listid == 4 || listid == 5)
                    {
                        if (GUI.Button(new Rect(Screen.width / 5 * 4, 0, Screen.width / 5, Screen.height / 15), "Aktualisieren", tabstyle))
                        {
                            MasterServer.RequestHostList("GoB-Server");
                        }
                    }


                    // A 50 px square in the bottom-right corner that disconnects an active client
                    // connection and returns to the main menu.
                    if (GUI.Button(new Rect(Screen.width - 50, Screen.height - 50, 50, 50), string.Empty, RedCross))
                    {
                        if (Network.isClient)
                        {
                            Network.Disconnect();
                        }
                        listid = 0;
                    }

                    // Page content fills the area below the tab bar.
                    GUILayout.BeginArea(new Rect(0, Screen.height / 15, Screen.width, Screen.height - Screen.height / 15));
                    if (listid == 4)
                    {
                        // PollHostList returns the hosts from the last master server reply, so the
                        // list fills in after a request has been answered.
                        HostData[] data = MasterServer.PollHostList();
                        // Go through all the hosts in the host list
                        foreach (var element in data)
                        {
                            GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
                            // Both player counts are shown minus one: 3 connected with a limit of
                            // 9 appears as [2 / 8], followed by the host's comment on a second
                            // line.
                            var name = element.gameName + " [" + (element.connectedPlayers - 1) + " / " + (element.playerLimit - 1) + "] \n" + element.comment;
                            // A click only starts the connection; OnConnectedToServer switches
                            // scenes once it succeeds.
                            if (GUILayout.Button(name, tabstyle))

                                Network.Connect(element);
                            GUILayout.EndHorizontal();
                        }
                    }
                    else if (listid == 5)
                    {

                    }
                    else if (listid == 6)
                    {

                        GUILayout.BeginVertical(GUILayout.Width(Screen.width));

                        ServerIP = GUILayout.TextField(ServerIP, boxstyle);

                        if (GUILayout.Button("Connect", buttonstyle))
                        {
                            // Only the text before the first colon is compared, so a port typed
                            // after the host is dropped.
                            string IP = ServerIP.Split(':')[0];
                            if (IP == "localhost" || IP == "127.0.0.1")
                            {
                                // Loopback names are replaced with this machine's
                                // Network.player.ipAddress before the comparison with the host
                                // entries.
                                IP = Network.player.ipAddress;
                            }
                            bool Connected = false;
                            // The search polls the host list right after requesting it and
                            // compares every address of every host exactly. Each match calls
                            // Network.Connect; Connected only decides whether the message is
                            // printed.
                            MasterServer.RequestHostList("GoB-Server");
                            HostData[] data = MasterServer.PollHostList();
                            foreach (var element in data)
                            {
                                foreach (string IPBuffer in element.ip)
                                {
                                    if (IPBuffer == IP)
                                    {
                                        Connected = true;
                                        Network.Connect(element);
                                    }
                                }
                            }
                            if (Connected)
                            {
                                print("Founded Server!");
                            }
                        }
                        GUILayout.EndVertical();
                    }
                    GUILayout.EndArea();


                }
                else if (listid == 7)
                {
                    // FM.CreateMapFolder is called on every pass of page 7.
                    FM.CreateMapFolder();

                    // Three tabs of width/3 each: back, create and delete; each one resets the
                    // shared scroll offset.
                    if (GUI.Button(new Rect(0, 0, Screen.width / 3, Screen.height / 15), Language.GetText("back_button"), tabstyle))
                    {
                        worldscrollview = Vector2.zero;
                        listid = 0;
                    }
                    if (GUI.Button(new Rect(Screen.width / 3, 0, Screen.width / 3, Screen.height / 15), Language.GetText("singleplayer_create_world"), tabstyle))
                    {
                        worldscrollview = Vector2.zero;
                        listid = 8;
                    }
                    if (GUI.Button(new Rect(Screen.width / 3 * 2, 0, Screen.width / 3, Screen.height / 15), Language.GetText("singleplayer_delete_world"), tabstyle))
                    {
                        worldscrollview = Vector2.zero;
                        listid = 9;
                    }
                    // The list is drawn only after Update has rescanned and found at least one
                    // world; otherwise the page shows just the tabs.
                    if (LoadedWorlds && WorldNames.Count > 0)
                    {
                        GUILayout.BeginArea(new Rect(0, Screen.height / 15, Screen.width, Screen.height - Screen.height / 15));
                        worldscrollview = GUILayout.BeginScrollView(worldscrollview, false, true, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height - Screen.height / 15));
                        foreach (string world in WorldNames)
                        {

                            // The newlines around the name make each world button three text lines
                            // tall.
                            if (GUILayout.Button("\n" + world + "\n", buttonstyle))
                            {
                                // Picking a world sets the current world name and switches to page
                                // -1, which loads the game scene.
                                FM.currentworldname = world;
                                listid = -1;
                            }

                        }
                        GUILayout.EndScrollView();
                        GUILayout.EndArea();
                    }
                }
                else if (listid == 8)
                {
                    GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                    worldscrollview = GUILayout.BeginScrollView(worldscrollview, false, true, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));
                    if (GUILayout.Button(Language.GetText("back_button"), buttonstyle))
                    {
                        worldscrollview = Vector2.zero;
                        listid = 7;
                    }
                    GUILayout.Space(10);

                    GUILayout.Box(Language.GetText("singleplayer_create_world_name"), boxstyle);
                    newworldname = GUILayout.TextField(newworldname, boxstyle);
                    GUILayout.Space(10);

                    GUILayout.Box(Language.GetText("singleplayer_create_world_seed"), boxstyle);
                    newworldseed = GUILayout.TextField(newworldseed, boxstyle);
                    GUILayout.Space(10);

                    if (GUILayout.Button(Language.GetText("singleplayer_create_world_confirm"), buttonstyle))
                    {
                        // Checks run in order: an empty name sets error 1, a name FM.HasSeedFile
                        // accepts sets error 2, and otherwise FM.CreateMapPath runs before the
                        // seed is parsed. It has therefore already run when a seed is rejected.
                        if (newworldname != String.Empty)
                        {
                            if (FM.HasSeedFile(newworldname))
                            {
                                error = 2;
                            }
                            else
                            {
                                FM.CreateMapPath(newworldname);

                                bool validSeed = true;
                                try
                                {
                                    // Any exception from int.Parse or FM.SaveSeed lands in the
                                    // catch. "123" is accepted, while "abc", an empty field or a
                                    // number beyond the int range gives error 3.
                                    int zahl = int.Parse(newworldseed);
                                    FM.SaveSeed(zahl, newworldname);
                                }
                                catch
                                {
                                    error = 3;
                                    validSeed = false;
                                }
                                if (validSeed)
                                {
                                    // Only a saved seed opens the loading page for the new world.
                                    FM.currentworldname = newworldname;
                                    listid = -1;
                                }

                            }

                        }
                        else
                        {
                            error = 1;
                        }
                    }
                    // Extra space is added only when an error message follows.
                    if(error!=0)
                        GUILayout.Space(10);
                    if (error == 1)
                    {
                        GUILayout.Box(Language.GetText("create_world_error_no_worldname"), boxstyle);
                    }
                    else if (error == 2)
                    {
                        GUILayout.Box(Language.GetText("create_world_error_name_already_taken"), boxstyle);
                    }
                    else if (error == 3)
                    {
                        GUILayout.Box(Language.GetText("create_world_error_wrong_seed"), boxstyle);
                    }

                    GUILayout.EndScrollView();
                    GUILayout.EndArea();

                }
                else if (listid == 9)
                {
                    worldscrollview = GUILayout.BeginScrollView(worldscrollview, false, true, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));
                    if (GUILayout.Button(Language.GetText("back_button"), buttonstyle, GUILayout.Height((Screen.height / 7))))
                    {
                        worldscrollview = Vector2.zero;
                        listid = 7;
                    }
                    GUILayout.Box(Language.GetText("singleplayer_delete_world_message"), boxstyle, GUILayout.Height((Screen.height / 7)));
                    // A click records the world and opens confirmation page 3, which performs the
                    // deletion.
                    foreach (string world in WorldNames)
                    {

                        if (GUILayout.Button(world, buttonstyle, GUILayout.Height(Screen.height / 10)))
                        {
                            WorldToRemove = world;
                            worldscrollview = Vector2.zero;
                            listid = 3;
                        }

                    }
                    GUILayout.EndScrollView();
                }
                else if (listid == 10)
                {
                    /* refresh all available languages */
                    if (AvailableLanguages.Count == 0)
                    {
                        // The language folder is scanned only while AvailableLanguages is empty,
                        // so it is read once for each instance of this component.
                        System.IO.DirectoryInfo language = new System.IO.DirectoryInfo(FM.appdatapath + "/language/");
                        System.IO.FileInfo[] languagefiels = language.GetFiles();
                        foreach (System.IO.FileInfo file in languagefiels)
                        {
                            if (file.Extension.ToLower() == ".txt")
                            {
                                // The language_name entry of each .txt file is the label in the
                                // list; files for which it comes back empty are left out.
                                string pname = Language.GetText(file.Name.Replace(".txt", String.Empty), "language_name");
                                if (pname != String.Empty)
                                {
                                    AvailableLanguages.Add(pname);
                                }
                            }
                        }
                    }
                    // Back returns to the settings page (1), not to the main menu.
                    if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height / 7), Language.GetText("back_button"), buttonstyle))
                    {
                        worldscrollview = Vector2.zero;
                        listid = 1;
                    }
                    GUILayout.BeginArea(new Rect(0, Screen.height / 7, Screen.width, Screen.height - Screen.height / 7));
                    worldscrollview = GUILayout.BeginScrollView(worldscrollview, false, true, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height - Screen.height / 7));

                    foreach (string lang in AvailableLanguages)
                    {

                        if (GUILayout.Button(lang, buttonstyle, GUILayout.Height(Screen.height / 8)))
                        {
                            // A click scans the folder again to find the file whose language_name
                            // equals the clicked label, and takes the file name before its first
                            // dot. If two files share a label, the later one in the listing wins;
                            // if none matches, langname stays empty.
                            string langname = string.Empty;
                            if (AvailableLanguages.Count > 0)
                            {
                                System.IO.DirectoryInfo language = new System.IO.DirectoryInfo(FM.appdatapath + "/language/");
                                System.IO.FileInfo[] languagefiels = language.GetFiles();
                                foreach (System.IO.FileInfo file in languagefiels)
                                {
                                    if (file.Extension.ToLower() == ".txt")
                                    {
                                        string name = Language.GetText(file.Name.Replace(".txt", String.Empty), "language_name");

                                        if (lang == name)
                                        {
                                            langname = file.Name.Split('.')[0];
                                        }
                                    }
                                }
                            }
                            // The chosen language is loaded and stored, and Lods is reloaded so
                            // the quality label uses the new language on the next pass.
                            Language.LoadLanguage(langname);

                            FM.SetOption("language", langname);

                            Lods = Language.LoadQualitySettings();

                        }

                    }
                    GUILayout.EndScrollView();
                    GUILayout.EndArea();
                }
            }
            
        }
        else
        {
            /** WARTE */
            if (Input.anyKeyDown)
            {
                // Any key press ends the intro at once and starts the music; return skips drawing
                // the overlay on this pass.
                Loaded = true;
                GetComponent<AudioSource>().clip = menumusic;
                GetComponent<AudioSource>().Play();
                return;
            }
            // Traced with fadeSpeed 0.1 and fadeDir -1 from alpha 0: up to wait 4.5 alpha rises by
            // 0.1 per second to 0.45. From 4.5 to 6 it falls at 0.2 per second to 0.15, from 6 to
            // 7.5 it rises back to 0.45, and from 7.5 to 10 it falls and is clamped at 0.
            if (wait >= 4.5f)
            {
                if (wait >= 6 && wait <= 7.5f)
                {
                    alpha -= fadeDir * fadeSpeed * Time.deltaTime* 2;
                    alpha = Mathf.Clamp01(alpha);
                }else
                {
                    alpha += fadeDir * fadeSpeed * Time.deltaTime* 2;
                    alpha = Mathf.Clamp01(alpha);
                }
            }
            else
            {
                alpha -= fadeDir * fadeSpeed * Time.deltaTime;
                alpha = Mathf.Clamp01(alpha);
            }
            
            // Only the alpha of GUI.color changes and its red, green and blue stay. GUI.depth
            // -1000 puts the overlay in front of GUI drawn at higher depth values.
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
            GUI.depth = drawDepth;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);

            // At 10 seconds the intro ends and the music starts; wait is no longer increased.
            if(wait >=10 )
            {
                Loaded = true;
                GetComponent<AudioSource>().clip = menumusic;
                GetComponent<AudioSource>().Play();
            }
            else
            {
                wait += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Searches Screen.resolutions for the first entry matching the current width and height,
    /// ignoring refresh rate, and returns its index or -1.
    /// </summary>
    public int GetResolutionIndex()
    {
        for(int i = 0;i<Screen.resolutions.Length;i++)
        {
            if(Screen.width == Screen.resolutions[i].width && Screen.height == Screen.resolutions[i].height)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Sets fadeDir to -1: the overlay first becomes more opaque, as traced in OnGUI.
    /// </summary>
    public void fadeIn()
	{
		fadeDir = -1;
	}
	
	/// <summary>
	/// Sets fadeDir to 1, which mirrors each intro phase: alpha first falls, and every later change
	/// runs the other way.
	/// </summary>
	public void fadeOut()
	{
		fadeDir = 1;
	}

    /// <summary>
    /// Unity's legacy networking sends this message to the client once Network.Connect succeeds, so
    /// the server list and the direct connect page both reach the game scene here.
    /// </summary>
    void OnConnectedToServer()
    {
        Application.LoadLevel("game");
    } 



}
