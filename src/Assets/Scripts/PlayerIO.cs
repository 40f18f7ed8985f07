using UnityEngine;

/// <summary>
/// Player-side controller for one camera object. Update handles keys, mouse, inventory edits and
/// mining and placing blocks by raycast. OnGUI draws the loading screen, HUD, inventory, crafting,
/// pause menu and sign editor through Unity's immediate-mode GUI. Every change to Inventory ends
/// the same way: a network client pushes all slots to the server, otherwise the inventory is
/// written to the current world's file through FM.
/// </summary>
public class PlayerIO : MonoBehaviour {

    /// <summary>
    /// Assigned in Start. It holds the most recently started instance so other code can reach the
    /// player without a scene lookup.
    /// </summary>
    public static PlayerIO currentPlayerIO;

    public bool showinventory = false;
    public bool showMenu = false;
    public bool CraftingMenu = false;

    public GUIStyle EditSignLayout;

    /// <summary>
    /// The Sign whose texts are being edited. A right-click on a sign sets it, and the back or
    /// ready button in OnGUI clears it.
    /// </summary>
    [HideInInspector]
    Sign EditingSignData;

    /// <summary>
    /// While true, OnGUI shows the full-screen sign editor in place of the HUD, and Update keeps
    /// the cursor unlocked.
    /// </summary>
    [HideInInspector]
    public bool EditingSign;

    /// <summary>
    /// Awake overrides this from the show3dItems option only when the option is exactly "true" or
    /// "false". Any other value keeps the Inspector setting.
    /// </summary>
    public bool Show3DItem = false;

    /// <summary>
    /// Maximum ray length used both for breaking and placing blocks and for hitting entities.
    /// </summary>
    public float interactionRange = 6;
    /// <summary>
    /// Rewritten every inventory frame with the inventory window width, then used as the margin
    /// when the window position is clamped to the screen.
    /// </summary>
    public int MaxInventoryBorder = 30;
    /// <summary>
    /// Stack limit for stackable items. Weapons, tools and vehicles are limited to 1 by
    /// AddItemToInventory and are never merged by drag and drop.
    /// </summary>
    public int MaxStackSize = 99;

    private Rect inventoryPos;
    private Rect craftingWindowPos;

    public Texture InventoryBottom;
    public GUIStyle InventoryDesign;

    /// <summary>
    /// Item definitions indexed by item id minus one. Id 0 marks an empty slot everywhere in this
    /// class, so Items[id - 1] is only valid for ids from 1 to Items.Length.
    /// </summary>
    public ItemDefine[] Items;

    /// <summary>
    /// The first five slots form the hotbar that selectedSlot, the number keys and the HUD bar
    /// address. The inventory grid draws slots 0 to 24.
    /// </summary>
    public ItemStack[] Inventory;

    public Texture BlockTexture;
    public Texture ItemTexture;

    public GUIStyle ItemInfoBoxDesign;

    /// <summary>
    /// Zero-based Items index of the slot under the mouse. OnGUI sets it just before opening the
    /// tooltip window, and DrawItemInfo reads it.
    /// </summary>
    int displayiteminfoid = 0;

    /// <summary>
    /// Slot rectangles relative to the inventory window, filled by CalculateSlots. Hit testing in
    /// OnGUI adds the window position to them.
    /// </summary>
    private Rect[] SlotRects = new Rect[25];


    //Inventory items
    private string itemid = "";
    /// <summary>
    /// Raw text of the two debug fields next to the inventory. They are only parsed when the Set
    /// button is pressed.
    /// </summary>
    private string itemamount = "";


    //Inventory Slot                      
    private int MouseOverSlot = -1;
    /// <summary>
    /// Slot being dragged, or -1 for none; MouseOverSlot above uses -1 the same way and is
    /// recomputed on each GUI pass. The dragged stack stays in its slot until a click on another
    /// slot moves, merges or swaps it.
    /// </summary>
    private int ItemInHandSlot = -1;

    /// <summary>
    /// Index into CraftingRezepte of the recipe shown in detail, or -1 for the recipe list. Closing
    /// the inventory resets it.
    /// </summary>
    public int CraftingRecipeToShow = -1;

    public Texture CursorText;
    public Texture SelectedSlotText;

    public GUIStyle SelectedSlotDesign;

    public int selectedSlot = 0;

    public Vector2 CraftingScrollView = Vector2.zero;

    public string MyPlayerName = "Player";

    /// <summary>
    /// Seconds the left button has been held on currentBuildBlock. It resets when the aimed cell
    /// changes, when the button is released, or when the hotbar selection scrolls.
    /// </summary>
    public float currentBuildTime = 0;
    private Vector3 currentBuildBlock;

    /// <summary>
    /// Highlight object moved onto the aimed block. Its DestroyBlock component shows mining
    /// progress, so that component is required.
    /// </summary>
    public GameObject SelectedBlock;

    public Texture LoadingTexture;
    public Texture LoadingDirt;

    /// <summary>
    /// Loaded stays false until chunk generation has started (wasLoading) and the waiting queue has
    /// emptied again. Until then only the loading screen is drawn and input is ignored.
    /// </summary>
    public bool Loaded = false;
    public bool wasLoading = false;

    public GUIStyle buttonstyle;
    public GUIStyle boxstyle;

    public GUIStyle inactiveBoxStyle;

    /// <summary>
    /// Screen rectangle of the dragged item icon, sized like one slot. DrawDraggedItem uses its
    /// width and height.
    /// </summary>
    private Rect DraggedItemRect;


    public GUIStyle TransparentTexture;
    public GUIStyle CraftingTexture;

    public Texture CraftingBackground;

    public GUIStyle RedCross;

    public CraftRecipe[] CraftingRezepte;

    /// <summary>
    /// When DisplayCraftedText is true, OnGUI draws a full-screen overlay whose bar grows with
    /// CurrentDisplayTime and hides it after more than 4 seconds.
    /// </summary>
    private float CurrentDisplayTime = 0f;

    private bool DisplayCraftedText = false;

    public GUIStyle BoxStyle;

    public Sounds[] GameSounds;
    public float CurrentRow;

    public DroppedItem ItemDrop;

    /// <summary>
    /// SecondTimer accumulates frame time and countedFPS counts frames. Together they produce the
    /// FPS value shown in the top-left corner.
    /// </summary>
    private float SecondTimer = 0f;
    public int FPS;
    private int countedFPS;

    public bool hasFire;
    public Texture hasFireTex;
    public bool hasWorkBench;
    public Texture hasWorkBenchTex;
    public bool hasWater;
    public Texture hasWaterTex;

    /// <summary>
    /// Label for a dropped item under the crosshair. Update sets it during the raycast and OnGUI
    /// draws it at the item's screen position.
    /// </summary>
    bool showItemInfoInBox;
    string showItemInfoInBoxName;
    Rect showItemInfoInBoxPos;

    //HIDDEN
    [HideInInspector]
    public GameObject PlayerObject;

    /// <summary>
    /// Set when the noclip debug command spawns a free-flying camera.
    /// </summary>
    [HideInInspector]
    public bool IsFreeCam = false;

    /// <summary>
    /// Parsed from the Show-Gras-Mode option in Awake. It falls back to 0, and the option is
    /// rewritten, when the option is empty or not an integer.
    /// </summary>
    [HideInInspector]
    public int GrasMode = 0;

    /// <summary>
    /// Runs before Start. It loads the language, localises item names and reads display options, so
    /// the GUI text is ready before the first frame.
    /// </summary>
    void Awake() {
        PlayerObject = GameObject.Find("PlayerObj");
        if (!Language.isLoaded) {
            Language.LoadLanguage("deutsch");
        }
        // Calling GetOption twice is harmless here; each value is compared on its own and nothing
        // changes for unknown values.
        if (FM.GetOption("show3dItems") == "true") {
            Show3DItem = true;
        } else if (FM.GetOption("show3dItems") == "false") {
            Show3DItem = false;
        }

        // Item names come from keys built from the array index. Items[0] uses item_name_0 even
        // though its item id is 1.
        for (int i = 0; i < Items.Length; i++) {
            Items[i].ItemName = Language.GetText("item_name_" + i);
        }

        // int.Parse throws on non-numeric text. The catch rewrites the option to "0" so the bad
        // value is not read again on the next start.
        if (FM.GetOption("Show-Gras-Mode") != string.Empty) {
            try {
                GrasMode = int.Parse(FM.GetOption("Show-Gras-Mode"));
            } catch {
                FM.SetOption("Show-Gras-Mode", "0");
                GrasMode = 0;
            }
        } else {
            FM.SetOption("Show-Gras-Mode", "0");
            GrasMode = 0;
        }
        // Square window three quarters of the screen height. Integer division comes first: with a
        // height of 1080, 1080 / 4 * 3 = 810. CalculateSlots needs this width, so it must be
        // called afterwards.
        inventoryPos = new Rect(0, 0, Screen.height / 4 * 3, Screen.height / 4 * 3);
        CalculateSlots();
        Loaded = false;
    }

    /// <summary>
    /// A client only tells the server it left and relies on the server to hold its inventory.
    /// Otherwise the inventory is saved to the current world's file.
    /// </summary>
    void OnApplicationQuit() {
        if (Network.isClient) {
            GetComponent<NetworkView>().RPC("SubmitMessage", RPCMode.Server, MyPlayerName, "hat den Server verlassen!");
        } else {
            FM.saveInventory(Inventory, FM.currentworldname);
        }
    }

    /// <summary>
    /// Publishes this instance, writes default options when they are missing, then gets the
    /// inventory: a client asks the server, anything else loads the world file if one exists.
    /// </summary>
    void Start() {
        currentPlayerIO = this;
        SetCursor.UnLocked();
        inventoryPos = new Rect(0, 0, Screen.height / 4 * 3, Screen.height / 4 * 3);
        // Defaults are written only when the option is empty, so the sight value parsed at the end
        // of Start is numeric on first launch.
        if (FM.GetOption("sight") == "") {
            FM.SetOption("sight", "5");
        }
        if (FM.GetOption("mouse_sensitivity") == "") {
            FM.SetOption("mouse_sensitivity", "3");
        }

        //Network
        if (Network.isClient) {
            // A client announces itself and asks the server for its inventory. The server answers
            // through RPCs such as SetInventorySlot.
            GetComponent<NetworkView>().RPC("SubmitMessage", RPCMode.Server, MyPlayerName, "hat den Server betreten!");
            GetComponent<NetworkView>().RPC("GetInventory", RPCMode.Server, MyPlayerName);
        } else if (FM.InventoryFileExists(FM.currentworldname)) {
            Inventory = FM.loadInventory(FM.currentworldname);
        }

        if (FM.GetOption("shadow") == "off") {
            GameObject.Find("Licht").GetComponent<Light>().shadows = LightShadows.None;
        }
        // View range in world units is the sight option times the chunk width. For example, sight
        // 5 with a chunk width of 16 gives 80.
        World.currentworld.viewRange = int.Parse(FM.GetOption("sight")) * World.currentworld.chunkWidth;
        Loaded = false;
    }

    /// <summary>
    /// Per-frame input. After loading, key toggles come first, then inventory clicks while the
    /// inventory is open. Otherwise the centre-screen raycast drives breaking, hitting, placing and
    /// hotbar selection.
    /// </summary>
    void Update() {

        // Falling below y = -100 puts the parent back at height 300 with the same x and z. The
        // parent is moved, not this object.
        if (transform.position.y < -100f) {
            transform.parent.position = new Vector3(transform.position.x, 300, transform.position.z);
        }

        // Counts frames until the accumulated time reaches 1 second. The frame that resets is not
        // counted. At a steady 60 frames per second about 60 frames are counted, so FPS shows
        // about 59.
        if (SecondTimer < 1) {
            countedFPS++;
            SecondTimer += Time.deltaTime;
        } else {
            SecondTimer = 0;
            FPS = countedFPS - 1;
            countedFPS = 0;
        }

        // wasLoading latches once any chunk has been queued. Loaded then needs an empty queue and
        // at least one chunk, so an empty queue before generation starts does not count as loaded.
        if (!Loaded) {
            if (Chunk.chunkWaiting.Count > 0)
                wasLoading = true;
            SetCursor.UnLocked();
            if (Chunk.chunkWaiting.Count == 0 && Chunk.chunks.Count >= 1 && wasLoading) {
                Loaded = true;
                SetCursor.UnLocked();
            }
        } else {
            if (Input.GetKeyDown(KeyCode.I)) {
                if (!showMenu) {
                    if (showinventory) {
                        showinventory = false;
                        CraftingMenu = false;
                        ItemInHandSlot = -1;
                        CraftingRecipeToShow = -1;
                    } else {
                        hasFire = false;
                        hasWorkBench = false;
                        hasWater = false;
                        showinventory = true;
                    }
                }
            } else if (Input.GetKeyDown(KeyCode.Escape)) {
                // With the inventory closed, Escape toggles the pause menu and pauses or resumes
                // every ParticleSystem in the scene. With it open, Escape only closes the
                // inventory and crafting.
                if (!showinventory) {
                    if (showMenu) {
                        showMenu = false;
                        ParticleSystem[] ParSystems = (ParticleSystem[])FindObjectsOfType(typeof(ParticleSystem));
                        foreach (ParticleSystem ps in ParSystems) {
                            ps.Play();
                        }
                    } else {
                        showMenu = true;
                        ParticleSystem[] ParSystems = (ParticleSystem[])FindObjectsOfType(typeof(ParticleSystem));
                        foreach (ParticleSystem ps in ParSystems) {
                            ps.Pause();
                        }
                    }
                } else {
                    showinventory = false;
                    CraftingRecipeToShow = -1;
                    CraftingMenu = false;
                    ItemInHandSlot = -1;
                }
            } else if (Input.GetKeyDown(KeyCode.Tab)) {  //Drop items from selected slot
                // Tab drops one item from the selected slot, or the whole stack with Left Control
                // held. The drop spawns at this object's position and carries the slot's state and
                // parameters.
                if (Inventory[selectedSlot].ItemId != 0 && Inventory[selectedSlot].Amount != 0) {
                    if (Input.GetKey(KeyCode.LeftControl)) {
                        DropItem(Inventory[selectedSlot].ItemId, Inventory[selectedSlot].Amount, Inventory[selectedSlot].AktuellerZustand, Inventory[selectedSlot].parameter, transform.position);
                        Inventory[selectedSlot].ItemId = 0;
                        Inventory[selectedSlot].Amount = 0;
                    } else {
                        DropItem(Inventory[selectedSlot].ItemId, 1, Inventory[selectedSlot].AktuellerZustand, Inventory[selectedSlot].parameter, transform.position);
                        Inventory[selectedSlot].Amount -= 1;
                        if (Inventory[selectedSlot].Amount == 0) {
                            Inventory[selectedSlot].ItemId = 0;
                        }
                    }
                    // Same persistence step as after every inventory change: a client pushes every
                    // slot to the server, otherwise the world's inventory file is rewritten.
                    if (Network.isClient) {
                        SendInventoryToServer();
                    } else {
                        FM.saveInventory(Inventory, FM.currentworldname);
                    }
                }
            } else if (Input.GetKeyDown(KeyCode.F12)) {
                FM.TakeScreenshot();
            }
            if (showinventory) {
                // A left click either picks up the hovered slot or, with a stack already held,
                // acts on the hovered slot. Hover comes from MouseOverSlot, which OnGUI computes.
                if (Input.GetMouseButtonDown(0)) {  //Bewegen von Slot zu Slot im Inventar
                    if (MouseOverSlot != -1) {
                        if (ItemInHandSlot == -1) {
                            // Only occupied slots can be picked up, so ItemInHandSlot never refers
                            // to an empty slot right after a pickup.
                            if (Inventory[MouseOverSlot].ItemId != 0) {
                                ItemInHandSlot = MouseOverSlot;
                            }
                        } else {
                            // Clicking the held slot again releases it in place and still persists
                            // the inventory.
                            if (MouseOverSlot == ItemInHandSlot) {
                                ItemInHandSlot = -1;
                                if (Network.isClient) {
                                    SendInventoryToServer();
                                } else {
                                    FM.saveInventory(Inventory, FM.currentworldname);
                                }
                            } else {
                                // Empty target: all four fields move across and the source is
                                // cleared, including its parameter array set to null.
                                if (Inventory[MouseOverSlot].ItemId == 0) {
                                    Inventory[MouseOverSlot].ItemId = Inventory[ItemInHandSlot].ItemId;
                                    Inventory[MouseOverSlot].Amount = Inventory[ItemInHandSlot].Amount;
                                    Inventory[MouseOverSlot].AktuellerZustand = Inventory[ItemInHandSlot].AktuellerZustand;
                                    Inventory[MouseOverSlot].parameter = Inventory[ItemInHandSlot].parameter;
                                    Inventory[ItemInHandSlot].ItemId = 0;
                                    Inventory[ItemInHandSlot].Amount = 0;
                                    Inventory[ItemInHandSlot].AktuellerZustand = 0;
                                    Inventory[ItemInHandSlot].parameter = null;
                                    ItemInHandSlot = -1;
                                    if (Network.isClient) {
                                        SendInventoryToServer();
                                    } else {
                                        FM.saveInventory(Inventory, FM.currentworldname);
                                    }
                                } else {
                                    // Same item id: only stackable types merge. For weapons, tools
                                    // and vehicles nothing happens and the stack stays held.
                                    if (Inventory[MouseOverSlot].ItemId == Inventory[ItemInHandSlot].ItemId) {
                                        ItemDefine.ItemType stacktype = Items[Inventory[MouseOverSlot].ItemId - 1].ItemTyp;
                                        if (stacktype != ItemDefine.ItemType.Werkzeug && stacktype != ItemDefine.ItemType.Waffe && stacktype != ItemDefine.ItemType.Vehicle) { //Werkzeuge, Waffen und Fahrzeuge kann man nicht stacken
                                            // Overflow keeps the rest in hand. With MaxStackSize
                                            // 99, a target of 90 and a held stack of 20: the
                                            // target becomes 110, the held slot gets 110 - 99 =
                                            // 11, the target is capped at 99, and ItemInHandSlot
                                            // stays set.
                                            if (Inventory[MouseOverSlot].Amount + Inventory[ItemInHandSlot].Amount > MaxStackSize) {
                                                Inventory[MouseOverSlot].Amount += Inventory[ItemInHandSlot].Amount;
                                                Inventory[ItemInHandSlot].Amount = Inventory[MouseOverSlot].Amount - MaxStackSize;
                                                Inventory[MouseOverSlot].Amount = MaxStackSize;
                                            } else {
                                                Inventory[MouseOverSlot].Amount += Inventory[ItemInHandSlot].Amount;
                                                Inventory[ItemInHandSlot].ItemId = 0;
                                                Inventory[ItemInHandSlot].Amount = 0;
                                                ItemInHandSlot = -1;
                                            }
                                            if (Network.isClient) {
                                                SendInventoryToServer();
                                            } else {
                                                FM.saveInventory(Inventory, FM.currentworldname);
                                            }
                                        }
                                    } else {
                                        //TAUSCHEN
                                        int oldinvitemid = Inventory[MouseOverSlot].ItemId;
                                        // Different ids: the hovered stack's four fields are kept
                                        // in locals so the two slots can be swapped fully, then
                                        // the drag ends.
                                        int oldinvitemamount = Inventory[MouseOverSlot].Amount;
                                        int oldinvitemzustand = Inventory[MouseOverSlot].AktuellerZustand;
                                        string[] oldinvitemparam = Inventory[MouseOverSlot].parameter;

                                        Inventory[MouseOverSlot].ItemId = Inventory[ItemInHandSlot].ItemId;
                                        Inventory[MouseOverSlot].Amount = Inventory[ItemInHandSlot].Amount;
                                        Inventory[MouseOverSlot].AktuellerZustand = Inventory[ItemInHandSlot].AktuellerZustand;
                                        Inventory[MouseOverSlot].parameter = Inventory[ItemInHandSlot].parameter;

                                        Inventory[ItemInHandSlot].ItemId = oldinvitemid;
                                        Inventory[ItemInHandSlot].Amount = oldinvitemamount;
                                        Inventory[ItemInHandSlot].AktuellerZustand = oldinvitemzustand;
                                        Inventory[ItemInHandSlot].parameter = oldinvitemparam;

                                        ItemInHandSlot = -1;
                                        if (Network.isClient) {
                                            SendInventoryToServer();
                                        } else {
                                            FM.saveInventory(Inventory, FM.currentworldname);
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else if (Input.GetMouseButtonDown(1)) {
                    // A right click cancels a drag without moving anything, because the stack
                    // never left its slot.
                    if (ItemInHandSlot != -1) {
                        ItemInHandSlot = -1;
                    }
                }
            }


            // Any open overlay frees the cursor and skips everything below, including world
            // interaction and hotbar keys. Only the plain game view locks the cursor.
            if (showinventory || showMenu || CraftingMenu || EditingSign) {
                SetCursor.UnLocked();
            } else {
                SetCursor.Locked();

                // Ray through the centre of this object's Camera viewport. A Camera component on
                // the same object is required.
                Ray ray = GetComponent<Camera>().ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.5f));

                RaycastHit hit;


                if (Physics.Raycast(ray, out hit, interactionRange)) {

                    // Hit point in chunk cell space: y is divided by brickHeight, then the point
                    // moves a quarter unit against the normal so it lies inside the block that was
                    // hit. With brickHeight 1, hitting a top face at y = 2.0 gives y = 1.75, which
                    // floors to cell 1.
                    Vector3 newpos = hit.point;
                    newpos.y /= World.currentworld.brickHeight;
                    newpos -= (hit.normal / 4);

                    // The highlight is shown only for chunk geometry or separate chunk block
                    // objects, not for entities or drops.
                    if (hit.transform.GetComponent<Chunk>() != null || hit.transform.GetComponent<ChunkBlock>() != null) {
                        SelectedBlock.SetActive(true);
                    } else {
                        SelectedBlock.SetActive(false);
                    }

                    // A dropped item under the crosshair gets a name and amount label. Its world
                    // position goes to screen space, and y is flipped because GUI coordinates
                    // start at the top.
                    if (hit.transform.GetComponent<DroppedItem>() != null) {
                        DroppedItem thedrop = hit.transform.GetComponent<DroppedItem>();
                        showItemInfoInBox = true;
                        showItemInfoInBoxName = Items[thedrop.ItemInfo.ItemId - 1].ItemName + " x" + thedrop.ItemInfo.Amount;
                        Vector3 pos = Camera.main.WorldToScreenPoint(hit.transform.gameObject.transform.position);
                        showItemInfoInBoxPos = new Rect(pos.x, Screen.height - pos.y, 250, 250);
                        if (Input.GetMouseButtonDown(1)) {
                            ItemInChest ChestItem = hit.transform.GetComponent<ItemInChest>();
                            // A right-click pickup only happens for drops tied to a chest slot
                            // through ItemInChest. The && order calls AddItemToInventory last, so
                            // items are added only after the chest checks pass, and the slot is
                            // cleared only when they fit.
                            if (ChestItem != null && ChestItem.droppedItem == thedrop && ChestItem.slot != -1 && AddItemToInventory(thedrop.ItemInfo.ItemId, thedrop.ItemInfo.Amount)) {
                                ChestItem.itemChest.slots[ChestItem.slot].ItemInSlot = new ItemStack();
                                Destroy(thedrop.gameObject);
                                FM.Save_Chest(ChestItem.itemChest, FM.currentworldname);
                            }
                        }
                    } else {
                        showItemInfoInBox = false;
                    }


                    
                    // Whole-cell coordinates for the highlight. Flooring rounds negative values
                    // down, for example -0.25 becomes -1.
                    newpos = FloorVectorToInt(newpos);

                    

                    // The highlight moves to the cell centre by adding 0.5 on each axis. For chunk
                    // geometry this only happens when the cell is not empty (0). An exception from
                    // the lookup is swallowed, and the highlight keeps its last position.
                    try {
                        if (hit.transform.GetComponent<Chunk>() != null) {
                            if (hit.transform.GetComponent<Chunk>().GetByte(newpos) != 0) {
                                newpos.y += 0.5f;
                                newpos.z += 0.5f;
                                newpos.x += 0.5f;

                                SelectedBlock.transform.position = newpos;
                            }
                        } else if (hit.transform.GetComponent<ChunkBlock>() != null) {
                            newpos.y += 0.5f;
                            newpos.z += 0.5f;
                            newpos.x += 0.5f;
                            SelectedBlock.transform.position = newpos;
                        }
                    } catch { }
                    // The left button held: this step runs every frame of the hold so mining time
                    // can build up. The chunk comes either from the hit itself or from the chunk
                    // block's owning chunk.
                    if (Input.GetMouseButton(0)) {
                        Chunk thechunk = null;
                        if (hit.transform.GetComponent<Chunk>() != null) {
                            thechunk = hit.transform.GetComponent<Chunk>();
                        } else if (hit.transform.GetComponent<ChunkBlock>() != null) {
                            thechunk = hit.transform.GetComponent<ChunkBlock>().myChunk;
                        }

                        // No chunk behind the hit: on the press frame only, an Entity loses 1
                        // life, or the selected weapon's AngriffsSchaden. The return ends Update
                        // for this frame, so hotbar keys are not read.
                        if (thechunk == null) {
                            if (Input.GetMouseButtonDown(0)) {
                                Entity ent = hit.transform.GetComponent<Entity>();
                                if (ent != null) {
                                    if (Inventory[selectedSlot].ItemId == 0) {
                                        ent.RemoveLife(1);
                                    } else {
                                        if (Items[Inventory[selectedSlot].ItemId - 1].ItemTyp == ItemDefine.ItemType.Waffe) {
                                            ent.RemoveLife(Items[Inventory[selectedSlot].ItemId - 1].AngriffsSchaden);
                                        } else {
                                            ent.RemoveLife(1);
                                        }
                                    }

                                }
                            }
                            return;
                        } else {

                            // The hit cell is recomputed the same way as the highlight, a quarter
                            // unit into the block. It stays unfloored here because GetByte and
                            // SetBrick receive it directly.
                            Vector3 newposa = hit.point; // Die Koordinaten des Clickpunktes zu CHUNK Koordinaten
                            newposa.y /= World.currentworld.brickHeight;
                            newposa -= (hit.normal / 4);
                            byte theblock = thechunk.GetByte(newposa);

                            // For an empty cell (byte 0), Items[-1] throws, and the catch at the
                            // end of this block ends the step without any change.
                            try {
                                if (Items[theblock - 1].BlockTyp != ItemDefine.BlockType.Undestroyable) {
                                    Vector3 testblock = FloorVectorToInt(newposa);

                                    // Aiming at a different cell restarts the mining timer, so
                                    // progress cannot carry over from one block to the next.
                                    if (testblock.x != currentBuildBlock.x || testblock.y != currentBuildBlock.y || testblock.z != currentBuildBlock.z) {
                                        currentBuildTime = 0;
                                        currentBuildBlock = testblock;
                                    }

                                    // Required time comes from the block's DestroyTime; 0 means it
                                    // breaks at once. If DestroyWithoutIncreaseTime is false, the
                                    // block can only be mined while the selected item has an
                                    // IncreaseTimeAtBlock entry for it.
                                    bool shouldbebuild = true;
                                    float builtTime = 0f;

                                    if (Items[theblock - 1].DestroyTime != 0) {
                                        builtTime = Items[theblock - 1].DestroyTime;
                                        if (!Items[theblock - 1].DestroyWithoutIncreaseTime) {
                                            shouldbebuild = false;
                                        }
                                        // Each matching entry of the held item lowers the time.
                                        // For example, DestroyTime 3 with an entry of 2 means a 1
                                        // second hold.
                                        if (Inventory[selectedSlot].ItemId != 0 && Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock.Length != 0) {
                                            for (int i = 0; i < Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock.Length; i++) {
                                                if (Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock[i].BlockID == theblock) {
                                                    builtTime -= Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock[i].IncreaseTimeBy;
                                                    shouldbebuild = true;
                                                }
                                            }
                                        }
                                    }

                                    if (shouldbebuild) {
                                        // DestroyBlock draws progress from elapsed time against
                                        // required time before the completion check, so a partly
                                        // mined block shows its progress.
                                        SelectedBlock.GetComponent<DestroyBlock>().TextureToPercent(currentBuildTime, builtTime);

                                        if (currentBuildTime >= builtTime) {

                                            bool doitnormally = false;
                                            int normaltilemap = 0;

                                            // Held-item entries marked ChangeBlockAfterDestroy
                                            // replace the block with otherBlockId and drop
                                            // otherItemAmount of otherItemID at PlayerObj's
                                            // position. This skips the normal removal below.
                                            if (Inventory[selectedSlot].ItemId != 0 && Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock.Length != 0) {
                                                for (int i = 0; i < Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock.Length; i++) {
                                                    int checkblock = Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock[i].BlockID;
                                                    if (theblock == checkblock && Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock[i].ChangeBlockAfterDestroy) {
                                                        doitnormally = true;
                                                        normaltilemap = Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock[i].otherBlockId;

                                                        thechunk.SetBrick((byte)normaltilemap, newposa);

                                                        DropItem(Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock[i].otherItemID, Items[Inventory[selectedSlot].ItemId - 1].IncreaseTimeAtBlock[i].otherItemAmount, 0, null, GameObject.Find("PlayerObj").transform.position);
                                                        GetComponent<AudioSource>().PlayOneShot(GameSounds[0].File);
                                                    }
                                                }
                                            }

                                            if (!doitnormally) {
                                                // For block id 3 the code also destroys the scene
                                                // object named "Grass x y z" at the floored cell
                                                // coordinates, if there is one.
                                                if (theblock == 3) {
                                                    string GrasID = "Grass " + Mathf.FloorToInt(newposa.x) + " " + Mathf.FloorToInt(newposa.y) + " " + Mathf.FloorToInt(newposa.z);
                                                    GameObject Gras = GameObject.Find(GrasID);
                                                    if (Gras != null) {
                                                        Destroy(Gras.gameObject);
                                                    }
                                                }
                                                // The cell is cleared first. A special block sitting
                                                // directly above it is then dropped as one item at
                                                // its own position and cleared as well.
                                                thechunk.SetBrick(0, newposa);
                                                Vector3 vtest = new Vector3(newposa.x, newposa.y + 1, newposa.z);
                                                if (SpecialBlocks.IsSpecialBlock(thechunk.GetByte(vtest))) {
                                                    DropItem(thechunk.GetByte(vtest), 1, 0, null, vtest);
                                                    thechunk.SetBrick(0, vtest);
                                                    vtest.y += 0.5f;
                                                }

                                                GetComponent<AudioSource>().PlayOneShot(GameSounds[0].File);

                                                // The block's own drop spawns half a unit higher
                                                // than the cell point. It is getOtherItem times
                                                // getOtherItemAmount when set, otherwise one of the
                                                // block itself.
                                                newposa.y += 0.5f;

                                                if (Items[theblock - 1].getOtherItem != 0) {
                                                    DropItem(Items[theblock - 1].getOtherItem, Items[theblock - 1].getOtherItemAmount, 0, null, newposa);
                                                } else {
                                                    DropItem(theblock, 1, 0, null, newposa);
                                                }
                                            }

                                            // After breaking, the timer and progress texture reset
                                            // so the next block starts from zero.
                                            currentBuildTime = 0;
                                            SelectedBlock.GetComponent<DestroyBlock>().ResetTexture();
                                        } else {
                                            currentBuildTime += Time.deltaTime;
                                        }
                                    } else {
                                        SelectedBlock.GetComponent<DestroyBlock>().ResetTexture();
                                    }
                                } else {
                                    SelectedBlock.GetComponent<DestroyBlock>().ResetTexture();
                                }
                            }
                            catch { }
                        }
                    } else if (Input.GetMouseButtonUp(0)) {
                        // Releasing the button drops all progress on the current block.
                        currentBuildTime = 0;
                        SelectedBlock.GetComponent<DestroyBlock>().ResetTexture();
                    } else if (Input.GetMouseButtonDown(1)) {
                        // A right-click first handles separate chunk block objects. A chest takes
                        // the whole selected stack if its AddItem accepts it, and a sign opens the
                        // editor. Both still go on to the placement path with the owning chunk.
                        Chunk cu = hit.transform.GetComponent<Chunk>();

                        if (cu == null && hit.transform.GetComponent<ChunkBlock>() != null) {
                            cu = hit.transform.GetComponent<ChunkBlock>().myChunk;

                            if (hit.transform.GetComponent<ItemChest>() != null) {
                                if (selectedSlot != -1 && Inventory[selectedSlot].ItemId != 0 && hit.transform.GetComponent<ItemChest>().AddItem(Inventory[selectedSlot])) {
                                    Inventory[selectedSlot] = new ItemStack();
                                    if (Network.isClient) {
                                        SendInventoryToServer();
                                    } else {
                                        FM.saveInventory(Inventory, FM.currentworldname);
                                    }
                                }
                            } else if (hit.transform.GetComponent<Sign>() != null) {
                                // Opening the sign editor only stores the target. OnGUI draws the
                                // text areas on the next GUI pass, and the raised EditingSign flag
                                // stops world input.
                                EditingSignData = hit.transform.GetComponent<Sign>();
                                EditingSign = true;

                            }
                        }

                        if (cu != null) {

                            // For placement the quarter unit is added along the normal, so the
                            // point lands in the empty cell in front of the clicked face. With the
                            // top face at y = 2.0, y becomes 2.25, which is cell 2.
                            Vector3 newposa = hit.point; // Die Koordinaten des Clickpunktes zu CHUNK Koordinaten
                            newposa.y /= World.currentworld.brickHeight;
                            newposa += (hit.normal / 4);
                            byte theblock = cu.GetByte(newposa);

                            // Right-clicking block 12 or 14 opens the crafting view instead of
                            // placing anything.
                            if (OpenEnhancedCrafting(theblock)) {
                                return;
                            }

                            // Guards in order: the hand must hold something, the id must be below
                            // 257 (higher ids are drawn from ItemTexture here), the target cell
                            // must be empty, and it must be at least 2 units from this object.
                            if (Inventory[selectedSlot].ItemId == 0) {
                                return;
                            }

                            if (Inventory[selectedSlot].ItemId >= 257) {
                                return;
                            }

                            if (cu == null) {
                                return;
                            }
                            if (theblock != 0) {
                                return;
                            }
                            if (Vector3.Distance(newposa, transform.position) < 2) {
                                return;
                            }

                            // SetBrick reports success. Only then does the stack shrink, clearing
                            // the id at zero, and the sound play. Persistence runs either way.
                            if (cu.SetBrick((byte)(Inventory[selectedSlot].ItemId), newposa)) {
                                Inventory[selectedSlot].Amount -= 1;
                                if (Inventory[selectedSlot].Amount == 0) {
                                    Inventory[selectedSlot].ItemId = 0;
                                }
                                GetComponent<AudioSource>().PlayOneShot(GameSounds[0].File);
                            }
                            if (Network.isClient) {
                                SendInventoryToServer();
                            } else {
                                FM.saveInventory(Inventory, FM.currentworldname);
                            }
                        }
                    }
                } else {
                    SelectedBlock.SetActive(false);
                }

                // Keys 1 to 5 pick hotbar slots 0 to 4. They are only read when no overlay is open
                // and no early return happened in this frame.
                if (Input.GetKeyDown(KeyCode.Alpha1)) {
                    selectedSlot = 0;
                }
                if (Input.GetKeyDown(KeyCode.Alpha2)) {
                    selectedSlot = 1;
                }
                if (Input.GetKeyDown(KeyCode.Alpha3)) {
                    selectedSlot = 2;
                }
                if (Input.GetKeyDown(KeyCode.Alpha4)) {
                    selectedSlot = 3;
                }
                if (Input.GetKeyDown(KeyCode.Alpha5)) {
                    selectedSlot = 4;
                }
                // The scroll wheel wraps across the five hotbar slots: scrolling down goes right
                // (4 wraps to 0), scrolling up goes left. Both reset mining progress so time is
                // not carried to another item.
                if (Input.GetAxis("Mouse ScrollWheel") < 0) {
                    if (selectedSlot == 4) {
                        selectedSlot = 0;
                    } else {
                        selectedSlot++;
                    }
                    currentBuildTime = 0;
                    SelectedBlock.GetComponent<DestroyBlock>().ResetTexture();
                }
                if (Input.GetAxis("Mouse ScrollWheel") > 0) {
                    if (selectedSlot == 0) {
                        selectedSlot = 4;
                    } else {
                        selectedSlot--;
                    }
                    currentBuildTime = 0;
                    SelectedBlock.GetComponent<DestroyBlock>().ResetTexture();
                }
            }
        }
    }

    /// <summary>
    /// Draws the GUI for the current state. The FPS label and the dropped item label are always
    /// drawn. Then the loading screen is drawn before Loaded, and afterwards the inventory or, when
    /// it is closed, the pause menu, the sign editor or the HUD.
    /// </summary>
    void OnGUI() {
        GUI.Label(new Rect(0, 0, 100, 100), "FPS: " + FPS);

        if (showItemInfoInBox) {
            GUI.Label(showItemInfoInBoxPos, showItemInfoInBoxName);
        }

        // The bar grows by a quarter of the screen width per second, so it is full at 4 seconds.
        // The overlay hides on the first GUI pass after the time passes 4.
        if (DisplayCraftedText) {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), CraftingBackground);
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height / 5), Language.GetText("crafting_message"), BoxStyle);
            if (CurrentDisplayTime > 4f) {
                DisplayCraftedText = false;
            } else {
                CurrentDisplayTime += Time.deltaTime;
                GUI.Box(new Rect(0, 0, (Screen.width / 4) * CurrentDisplayTime, Screen.height / 5), "", BoxStyle);
            }
        }

        if (!Loaded) {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), LoadingTexture);
            // Progress is the share of chunks no longer waiting. With 30 of 120 chunks waiting: 30
            // / 120 = 0.25, times 100 gives 25, and 100 - 25 = 75 percent.
            float percent = Chunk.chunkWaiting.Count;
            percent /= Chunk.chunks.Count;
            percent *= 100f;
            percent = 100f - percent;
            int ConvertPercent = Mathf.RoundToInt(percent);

            // A 1x1 black texture made for the bar background. It is destroyed right after
            // drawing, so one does not pile up each GUI pass.
            Texture2D bg = new Texture2D(1, 1);
            bg.SetPixel(0, 0, Color.black);
            bg.wrapMode = TextureWrapMode.Repeat;
            bg.Apply();

            GUI.DrawTexture(new Rect(Screen.width / 12 - 5, Screen.height / 8 * 4 - Screen.width / 24 - 5, Screen.width / 12 * 10 + 10, Screen.width / 12 + 10), bg);
            Destroy(bg);

            // Integer division turns the percent into whole tiles, so 75 percent shows 7 dirt
            // tiles. Each tile is a twelfth of the screen width, starting one twelfth in, and at
            // most 10 fit inside the black frame.
            ConvertPercent /= 10;

            for (int i = 0; i < ConvertPercent; i++) {
                GUI.DrawTexture(new Rect(Screen.width / 12 + i * Screen.width / 12, Screen.height / 8 * 4 - Screen.width / 24, Screen.width / 12, Screen.width / 12), LoadingDirt);
            }

            GUI.Label(new Rect((Screen.width / 2 - (Screen.height / 16)), (Screen.height / 2 + Screen.height / 8), 10000, 10000), "Generating...\n" + (Chunk.chunks.Count - Chunk.chunkWaiting.Count) + " / " + Chunk.chunks.Count + " Chunks");
        } else {
            if (showinventory) {
                // Slot rectangles are rebuilt from the current window width before the inventory
                // window and hover tests use them.
                CalculateSlots();


                // The crafting button sits at the inventory's right edge, two slot sizes square.
                // It is only shown while crafting is closed.
                Rect craftingbuttonpos = new Rect(inventoryPos.x + inventoryPos.width, inventoryPos.y, (inventoryPos.width / 8 - (inventoryPos.width / 79)) * 2, (inventoryPos.width / 8 - (inventoryPos.width / 79)) * 2);
                if (!CraftingMenu && GUI.Button(craftingbuttonpos, "", CraftingTexture)) {
                    CraftingMenu = true;
                }

                // GUI.Window returns the position after dragging, so it is stored back for the
                // next frame.
                inventoryPos = GUI.Window(0, inventoryPos, DrawInventory, Language.GetText("inventory_title"), InventoryDesign);

                // Clamping keeps the window on screen. At 1920x1080 with width 810, x stays within
                // 0 to 1110 and y within 0 to 270.
                MaxInventoryBorder = Mathf.RoundToInt(inventoryPos.width);

                if (inventoryPos.x >= Screen.width - MaxInventoryBorder) {
                    inventoryPos.x = Screen.width - MaxInventoryBorder;
                }
                if (inventoryPos.x <= MaxInventoryBorder - Screen.height / 4 * 3) {
                    inventoryPos.x = MaxInventoryBorder - Screen.height / 4 * 3;
                }
                if (inventoryPos.y >= Screen.height - MaxInventoryBorder) {
                    inventoryPos.y = Screen.height - MaxInventoryBorder;
                }
                if (inventoryPos.y <= MaxInventoryBorder - Screen.height / 4 * 3) {
                    inventoryPos.y = MaxInventoryBorder - Screen.height / 4 * 3;
                }

                itemid = GUI.TextField(new Rect(1, 1, 150, 25), itemid);
                itemamount = GUI.TextField(new Rect(1, 25, 150, 25), itemamount);
                // Debug command: the text "noclip" spawns a free-flying camera at this position
                // and closes the inventory. Otherwise both fields must parse, with an id from 1 to
                // Items.Length, and AddItemToInventory then checks the amount and room.
                if (GUI.Button(new Rect(1, 50, 150, 25), "Set")) {
                    if (itemid == "noclip") {
                        GameObject atest = new GameObject();
                        atest.AddComponent<Freefly>();
                        atest.AddComponent<Camera>();
                        atest.name = "Noclip-Cam";
                        atest.transform.position = this.transform.position;
                        showinventory = false;
                        IsFreeCam = true;
                    } else {
                        int id, amount;
                        if (int.TryParse(itemid, out id) && int.TryParse(itemamount, out amount) && id > 0 && id <= Items.Length) {
                            AddItemToInventory(id, amount);
                        }
                    }
                }

                // Hover is recomputed each pass. Input.mousePosition starts at the bottom, so y is
                // flipped to GUI space. The dragged slot is left out of the test.
                MouseOverSlot = -1;
                Vector2 mousearraypos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

                for (int i = 0; i < SlotRects.Length; i++) {
                    if (i != ItemInHandSlot) {
                        Rect slot = SlotRects[i];
                        slot.x += inventoryPos.x;
                        slot.y += inventoryPos.y;
                        if (slot.Contains(mousearraypos)) {
                            MouseOverSlot = i;
                            if (Inventory[i].ItemId != 0) {
                                displayiteminfoid = Inventory[i].ItemId - 1;
                                // Tooltip window 2 shows name and amount in its title, and
                                // DrawItemInfo fills its body. Window 1 only paints the highlight
                                // style over the slot through the empty CursorInInv.
                                GUI.Window(2, new Rect(mousearraypos.x, mousearraypos.y, Screen.height / 4, (Screen.height / 20)), DrawItemInfo, Items[Inventory[i].ItemId - 1].ItemName + " x" + Inventory[i].Amount, ItemInfoBoxDesign);
                            }
                            GUI.Window(1, slot, CursorInInv, "", SelectedSlotDesign);
                        }
                    }
                }

                // The dragged icon follows the mouse at one slot size. Window id 10 selects
                // ItemTexture for ids above 256, and id 11 selects BlockTexture; DrawDraggedItem
                // branches on these ids.
                if (ItemInHandSlot != -1) {
                    DraggedItemRect = new Rect((Input.mousePosition.x), Screen.height - Input.mousePosition.y, inventoryPos.width / 8 - (inventoryPos.width / 79), inventoryPos.width / 8 - (inventoryPos.width / 79));

                    if (Inventory[ItemInHandSlot].ItemId > 256) {
                        GUI.Window(10, DraggedItemRect, DrawDraggedItem, "", TransparentTexture);
                    } else {
                        GUI.Window(11, DraggedItemRect, DrawDraggedItem, "", TransparentTexture);
                    }
                }

                // The crafting window sits to the right of the inventory, and a preview square to
                // the right of that. It shows the selected recipe's result, or with no recipe
                // selected the image of the active station, with fire first, then water, then
                // workbench.
                if (CraftingMenu && !DisplayCraftedText) {
                    GUIStyle cgui = new GUIStyle();
                    cgui.normal.background = (Texture2D)CraftingBackground;
                    craftingWindowPos = new Rect(inventoryPos.x + inventoryPos.width, inventoryPos.y, Screen.height / 4 * 2, Screen.height / 4 * 3);
                    GUI.Window(3, craftingWindowPos, DrawCraftingMenu, Language.GetText("crafting_title"), cgui);
                    Rect PreviewImagePos = new Rect(craftingWindowPos.x + craftingWindowPos.width, craftingWindowPos.y, Screen.height / 3, Screen.height / 3);
                    if (CraftingRecipeToShow > -1) {
                        int itemid = CraftingRezepte[CraftingRecipeToShow].ItemToCraft.ItemId;
                        if (itemid > 256) {
                            GUI.DrawTextureWithTexCoords(PreviewImagePos, ItemTexture, GetTexturePosByItemID(itemid));
                        } else {
                            GUI.DrawTextureWithTexCoords(PreviewImagePos, BlockTexture, GetTexturePosByItemID(itemid));
                        }
                    } else {

                        PreviewImagePos.width = Screen.height / 4;
                        PreviewImagePos.height = PreviewImagePos.width;

                        if (hasFire) {
                            GUI.DrawTexture(PreviewImagePos, hasFireTex);
                        } else if (hasWater) {
                            GUI.DrawTexture(PreviewImagePos, hasWaterTex);
                        } else if (hasWorkBench) {
                            GUI.DrawTexture(PreviewImagePos, hasWorkBenchTex);
                        }
                    }
                }
            } else {
                if (showMenu) {
                    // Going back to the main menu saves inventory, player position and time of day
                    // before loading the menu scene. Loaded is reset so this component starts over
                    // if used again.
                    if (GUI.Button(new Rect((Screen.width / 8), (Screen.height / 8 * 4), Screen.width / 8 * 6, Screen.height / 10), Language.GetText("button_back_to_main_menu"), buttonstyle)) {
                        Loaded = false;
                        FM.saveInventory(Inventory, FM.currentworldname);
                        FM.SavePlayerPos(GameObject.Find("PlayerObj").transform.position, FM.currentworldname);
                        FM.SaveTime(GameObject.Find("DayAndNightController").GetComponent<DayAndNight>(), FM.currentworldname);
                        SetCursor.UnLocked();
                        Application.LoadLevel("menü");
                    }
                    if (GUI.Button(new Rect((Screen.width / 8), (Screen.height / 8 * 5), Screen.width / 8 * 6, Screen.height / 10), Language.GetText("button_quit_game"), buttonstyle)) {
                        Application.Quit();
                    }
                    // Closing through the button mirrors Escape and resumes every particle system
                    // that opening the menu paused.
                    if (GUI.Button(new Rect((Screen.width / 8), (Screen.height / 8 * 6), Screen.width / 8 * 6, Screen.height / 10), Language.GetText("button_close_menu"), buttonstyle)) {
                        showMenu = false;
                        ParticleSystem[] ParSystems = (ParticleSystem[])FindObjectsOfType(typeof(ParticleSystem));
                        foreach (ParticleSystem ps in ParSystems) {
                            ps.Play();
                        }
                    }
                } else {
                    if (EditingSign) {
                        // If the sign object has been destroyed, Unity's null check is true and
                        // the editor closes at once.
                        if (EditingSignData == null) {
                            EditingSign = false;
                            return;
                        }

                        EditingSignData.SignFrontText = GUI.TextArea(new Rect(0, 0, Screen.width / 2, Screen.height - Screen.height / 12), EditingSignData.SignFrontText, boxstyle);
                        EditingSignData.SignBackText = GUI.TextArea(new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height - Screen.height / 12), EditingSignData.SignBackText, boxstyle);

                        // CheckText runs on both texts every GUI pass, so edits are filtered while
                        // typing and not only on save.
                        EditingSignData.SignFrontText = EditingSignData.CheckText(EditingSignData.SignFrontText);
                        EditingSignData.SignBackText = EditingSignData.CheckText(EditingSignData.SignBackText);

                        GUI.Label(new Rect(0, 0, Screen.width / 4, Screen.height / 12), Language.GetText("sign_edit_front_name"), boxstyle);
                        GUI.Label(new Rect(Screen.width - Screen.width / 4, 0, Screen.width / 4, Screen.height / 12), Language.GetText("sign_edit_back_name"), boxstyle);

                        // Back restores both texts from the sign's text meshes, dropping the
                        // edits. Ready applies them with UpdateText and saves the sign to the
                        // world before closing.
                        if (GUI.Button(new Rect(0, Screen.height - Screen.height / 12, Screen.width / 2, Screen.height / 12), Language.GetText("back_button"), buttonstyle)) {
                            EditingSign = false;
                            EditingSignData.SignFrontText = EditingSignData.SignFrontMesh.text;
                            EditingSignData.SignBackText = EditingSignData.SignBackMesh.text;
                            EditingSignData = null;
                        }
                        if (GUI.Button(new Rect(Screen.width / 2, Screen.height - Screen.height / 12, Screen.width / 2, Screen.height / 12), Language.GetText("ready_button"), buttonstyle)) {
                            EditingSignData.UpdateText();
                            FM.Save_Sign(EditingSignData, FM.currentworldname);
                            EditingSign = false;
                            EditingSignData = null;
                        }
                    }
                    else {

                        // The crosshair is a square a fifteenth of the screen height, centred on
                        // the screen.
                        float cursize = Screen.height / 15;
                        float x = cursize / 2;
						GUI.DrawTexture (new Rect (Screen.width/2-x,Screen.height/2-x,cursize,cursize),CursorText);

                        // The hotbar strip spans the middle 40 percent of the width in the bottom
                        // eighth. Each of the five slots starts a fifth of the strip apart.
                        Rect invrect = new Rect((Screen.width / 10) * 3, Screen.height / 8 * 7, (Screen.width / 10) * 4, Screen.height / 8);
                        GUI.DrawTexture(invrect, InventoryBottom);

                        for (int i = 0; i < 5; i++) {
                            Rect invtexture = new Rect(invrect.x + ((invrect.width / 25) + (invrect.width / 5) * i), invrect.y + (invrect.height / 5), invrect.width / 8, ((invrect.height / 8) * 5));

                            if (Inventory[i].Amount != 0 && Inventory[i].ItemId != 0) {
                                // Same 16x16 atlas lookup as GetTexturePosByItemID, done inline.
                                // Only occupied slots draw an icon, but the selection frame is
                                // drawn even on empty slots.
                                Vector2 TextureNumbers = new Vector2(0.0625f, 0.0625f);
                                Vector2 CurrentTextureNumber = new Vector2(0, 15 * TextureNumbers.y);
                                int itemid = Inventory[i].ItemId;
                                int itemidnormal = itemid;
                                if (itemid > 256) {
                                    itemidnormal -= 256;
                                }
                                if (itemidnormal >= 17) {
                                    for (int y = 17; y <= itemidnormal; y += 16) {
                                        CurrentTextureNumber.y -= TextureNumbers.y;
                                        CurrentTextureNumber.x = ((itemidnormal - y) / 16f);
                                    }
                                } else {
                                    CurrentTextureNumber.x = (itemidnormal - 1) / 16f;
                                }

                                if (itemid > 256) {
                                    GUI.DrawTextureWithTexCoords(invtexture, ItemTexture, new Rect(CurrentTextureNumber.x, CurrentTextureNumber.y, TextureNumbers.x, TextureNumbers.y));
                                    if (Inventory[i].Amount > 1) {
                                        GUI.Label(invtexture, "x" + Inventory[i].Amount);
                                    }
                                } else {
                                    GUI.DrawTextureWithTexCoords(invtexture, BlockTexture, new Rect(CurrentTextureNumber.x, CurrentTextureNumber.y, TextureNumbers.x, TextureNumbers.y));
                                    if (Inventory[i].Amount > 1) {
                                        GUI.Label(invtexture, "x" + Inventory[i].Amount);
                                    }
                                }
                            }
                            if (i == selectedSlot) {
                                GUI.Window(1, invtexture, CursorInInv, "", SelectedSlotDesign);
                            }
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// GUI callback for windows 10 and 11. It brings itself to the front so the dragged icon sits
    /// above the inventory, and draws in window-local coordinates.
    /// </summary>
    void DrawDraggedItem(int id) {
        GUI.BringWindowToFront(id);
        Vector2 TextureNumbers = new Vector2(0.0625f, 0.0625f);
        Vector2 CurrentTextureNumber = new Vector2(0, 15 * TextureNumbers.y);

        int itemid = Inventory[ItemInHandSlot].ItemId;
        int itemidnormal = itemid;

        if (itemid > 256) {
            itemidnormal -= 256;
        }

        if (itemidnormal >= 17) {
            for (int i = 17; i <= itemidnormal; i += 16) {
                CurrentTextureNumber.y -= TextureNumbers.y;
                CurrentTextureNumber.x = (itemidnormal - i) / 16f;
            }
        } else {
            CurrentTextureNumber.x = (itemidnormal - 1) / 16f;
        }

        Rect arightpos = new Rect(0, 0, DraggedItemRect.width, DraggedItemRect.height);

        if (id == 10) {
            GUI.DrawTextureWithTexCoords(arightpos, ItemTexture, new Rect(CurrentTextureNumber.x, CurrentTextureNumber.y, TextureNumbers.x, TextureNumbers.y));
            if (Inventory[ItemInHandSlot].Amount > 1) {
                GUI.Label(new Rect(arightpos.x + ((arightpos.width / 5) * 3), arightpos.y + ((arightpos.height / 5) * 3), 25, 25), "x" + Inventory[ItemInHandSlot].Amount);
            }
        } else if (id == 11) {
            GUI.DrawTextureWithTexCoords(arightpos, BlockTexture, new Rect(CurrentTextureNumber.x, CurrentTextureNumber.y, TextureNumbers.x, TextureNumbers.y));
            if (Inventory[ItemInHandSlot].Amount > 1) {
                GUI.Label(new Rect(arightpos.x + ((arightpos.width / 5) * 3), arightpos.y + ((arightpos.height / 5) * 3), 25, 25), "x" + Inventory[ItemInHandSlot].Amount);
            }
        }
    }

    /// <summary>
    /// Empty on purpose for this use: windows 1 only need their GUIStyle background drawn as a
    /// highlight frame.
    /// </summary>
    void CursorInInv(int id) {

    }

    /// <summary>
    /// Body of the hover tooltip. Only weapons show a line, with their AngriffsSchaden; other items
    /// leave it blank.
    /// </summary>
    void DrawItemInfo(int id) {
        string infos = "";

        if (Items[displayiteminfoid].ItemTyp == ItemDefine.ItemType.Waffe) {
            infos += Language.GetText("weapon_damage") + ": " + Items[displayiteminfoid].AngriffsSchaden;
        }

        GUI.Label(new Rect(3, 15, Screen.height / 4, Screen.height / 4), infos);
    }

    /// <summary>
    /// Maps an id to its cell in a 16x16 atlas, in UV coordinates starting from the bottom. Ids
    /// above 256 are shifted down by 256. Id 20 goes down one row to y = 14/16, and x = (20 - 17) /
    /// 16 = 3/16. Id 16 stays in the top row at x = 15/16.
    /// </summary>
    public Rect GetTexturePosByItemID(int itemid) {
        Vector2 TextureNumbers = new Vector2(0.0625f, 0.0625f);
        Vector2 CurrentTextureNumber = new Vector2(0, 15 * TextureNumbers.y);

        int itemidnormal = itemid;
        if (itemid > 256) {
            itemidnormal -= 256;
        }

        if (itemidnormal >= 17) {
            for (int i = 17; i <= itemidnormal; i += 16) {
                CurrentTextureNumber.y -= TextureNumbers.y;
                CurrentTextureNumber.x = (itemidnormal - i) / 16f;
            }
        } else {
            CurrentTextureNumber.x = (itemidnormal - 1) / 16f;
        }

        return new Rect(CurrentTextureNumber.x, CurrentTextureNumber.y, TextureNumbers.x, TextureNumbers.y);
    }

    /// <summary>
    /// Inventory window body. It is sent to the back so tooltip and drag windows show above it, and
    /// it draws the 25 slots in index order. DragWindow must come last, so clicks on slots are
    /// handled first.
    /// </summary>
    void DrawInventory(int id) {
        GUI.BringWindowToBack(id);
        int slot = 0;
        for (int y = 0; y < 5; y++) {
            for (int x = 0; x < 5; x++) {
                if (Inventory[slot].Amount != 0 && Inventory[slot].ItemId != 0) {
					
					// The held slot is left empty here because its icon follows the mouse in
					// DrawDraggedItem instead.
					if (slot == ItemInHandSlot) {
                        slot++;
                        continue;
                    }
					
                    Vector2 TextureNumbers = new Vector2(0.0625f, 0.0625f);
                    Vector2 CurrentTextureNumber = new Vector2(0, 15 * TextureNumbers.y);
                    int itemid = Inventory[slot].ItemId;
                    int itemidnormal = itemid;

                    if (itemid > 256) {
                        itemidnormal -= 256;
                    }

                    if (itemidnormal >= 17) {
                        for (int i = 17; i <= itemidnormal; i += 16) {
                            CurrentTextureNumber.y -= TextureNumbers.y;
                            CurrentTextureNumber.x = (itemidnormal - i) / 16f;
                        }
                    } else {
                        CurrentTextureNumber.x = (itemidnormal - 1) / 16f;
                    }

                    if (itemid > 256) {
                        GUI.DrawTextureWithTexCoords(SlotRects[slot], ItemTexture, new Rect(CurrentTextureNumber.x, CurrentTextureNumber.y, TextureNumbers.x, TextureNumbers.y));
                        if (Inventory[slot].Amount > 1) {
                            GUI.Label(new Rect(SlotRects[slot].x + ((SlotRects[slot].width / 5) * 4), SlotRects[slot].y + ((SlotRects[slot].height / 5) * 4), 25, 25), "x" + Inventory[slot].Amount);
                        }
                    } else {
                        GUI.DrawTextureWithTexCoords(SlotRects[slot], BlockTexture, new Rect(CurrentTextureNumber.x, CurrentTextureNumber.y, TextureNumbers.x, TextureNumbers.y));
                        if (Inventory[slot].Amount > 1) {
                            GUI.Label(new Rect(SlotRects[slot].x + ((SlotRects[slot].width / 5) * 4), SlotRects[slot].y + ((SlotRects[slot].height / 5) * 4), 25, 25), "x" + Inventory[slot].Amount);
                        }
                    }
                }
                slot++;
            }
        }

        GUI.DragWindow();
    }

    /// <summary>
    /// Two passes. It first checks that free room in matching stacks plus empty slots covers the
    /// amount, and returns false with nothing changed if not. It then fills matching stacks in
    /// order, then empty slots. The id must be between 1 and Items.Length, and an amount of 0 or
    /// less returns false.
    /// </summary>
    public bool AddItemToInventory(int itemid, int amount) {
        if (amount > 0) {
            int maxStack = MaxStackSize;
            // Weapons, vehicles and tools take one per slot, so adding 3 of them needs 3 empty
            // slots.
            if (Items[itemid - 1].ItemTyp == ItemDefine.ItemType.Waffe || Items[itemid - 1].ItemTyp == ItemDefine.ItemType.Vehicle || Items[itemid - 1].ItemTyp == ItemDefine.ItemType.Werkzeug) {
                maxStack = 1;
            }
            int room = 0;
            for (int i = 0; i < Inventory.Length; i++) {
                if (Inventory[i].ItemId == itemid) {
                    room += maxStack - Inventory[i].Amount;
                } else if (Inventory[i].ItemId <= 0) {
                    room += maxStack;
                }
            }
            if (room < amount) {
                return false;
            }
            for (int i = 0; i < Inventory.Length; i++) {
                if (Inventory[i].ItemId == itemid) {
                    // Overflow example with a limit of 99: a stack of 95 plus 10 is capped at 99,
                    // and amount becomes 95 + 10 - 99 = 6, which goes to the next matching stack
                    // or the first empty slot.
                    if (Inventory[i].Amount + amount > maxStack) {
                        amount = Inventory[i].Amount + amount - maxStack;
                        Inventory[i].Amount = maxStack;
                    } else {
                        Inventory[i].Amount += amount;
                        if (Network.isClient) {
                            SendInventoryToServer();
                        } else {
                            FM.saveInventory(Inventory, FM.currentworldname);
                        }
                        return true;
                    }
                }
            }

            for (int i = 0; i < Inventory.Length; i++) {
                if (amount > 0) {
                    if (Inventory[i].ItemId <= 0) {
                        Inventory[i].ItemId = itemid;
                        // Empty slots are filled up to the stack limit. The slot that takes the
                        // last part triggers persistence and returns true.
                        if (amount > maxStack) {
                            amount -= maxStack;
                            Inventory[i].Amount = maxStack;
                        } else {
                            Inventory[i].Amount = amount;
                            if (Network.isClient) {
                                SendInventoryToServer();
                            } else {
                                FM.saveInventory(Inventory, FM.currentworldname);
                            }
                            return true;
                        }
                    }
                } else {
                    if (Network.isClient) {
                        SendInventoryToServer();
                    } else {
                        FM.saveInventory(Inventory, FM.currentworldname);
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// GUILayout callback for window 3. The list view shows recipes whose three station flags
    /// exactly equal the current ones. The detail view lists requirements and enables crafting only
    /// when each requirement is present.
    /// </summary>
    public void DrawCraftingMenu(int windowid) {
        CraftingScrollView = GUILayout.BeginScrollView(CraftingScrollView, false, false);
        if (CraftingRecipeToShow > -1) {
            CraftRecipe rezept = CraftingRezepte[CraftingRecipeToShow];
            if (GUILayout.Button(Language.GetText("back_button"), buttonstyle)) {
                CraftingRecipeToShow = -1;
            }
            GUILayout.Box(Items[rezept.ItemToCraft.ItemId - 1].ItemName + " x" + rezept.ItemToCraft.Amount, inactiveBoxStyle, GUILayout.Height(Screen.height / 10));
            bool enough = true;
            string reqitems = "";
            foreach (ItemStack eachreq in rezept.RequieresItems) {
                reqitems += "\n" + Items[eachreq.ItemId - 1].ItemName + " x" + eachreq.Amount;
                if (enough) {
                    if (!InventoryHasItem(eachreq.ItemId, eachreq.Amount)) {
                        enough = false;
                    }
                }
            }
            GUILayout.Box(Language.GetText("crafting_resource_needed") + ":" + reqitems, inactiveBoxStyle);
            if (enough) {
                if (GUILayout.Button(Language.GetText("crafting_confirm_button"), buttonstyle)) {
                    // The result is added first, and ingredients are removed only if it fit, so a
                    // full inventory leaves the ingredients in place.
                    if (AddItemToInventory(rezept.ItemToCraft.ItemId, rezept.ItemToCraft.Amount)) {
                        for (int i = 0; i < rezept.RequieresItems.Length; i++) {
                            RemoveItemFromInventory(rezept.RequieresItems[i].ItemId, rezept.RequieresItems[i].Amount);
                        }
                    }
                }
            } else {
                GUILayout.Box(Language.GetText("crafting_confirm_button"), inactiveBoxStyle);
            }
        } else {
            for (int i = 0; i < CraftingRezepte.Length; i++) {
                CraftRecipe rezept = CraftingRezepte[i];
                
                // An exact match, not a subset: from the fire station only recipes with needFire
                // true and both other flags false are listed.
                if (rezept.needFire == hasFire && rezept.needCraftBench == hasWorkBench && rezept.neewWater == hasWater) {
                    GUILayout.Space(10);
                    if (GUILayout.Button(Items[rezept.ItemToCraft.ItemId - 1].ItemName, buttonstyle)) {
                        CraftingRecipeToShow = i;
                        
                    }
                }
            }
            GUILayout.Space(10);
        }
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Sums the amounts of every slot holding the id, so a requirement can be met across several
    /// stacks. An amount of 0 or less returns false.
    /// </summary>
    public bool InventoryHasItem(int itemid, int amount) {
        if (amount > 0) {
            int itemamount = 0;
            for (int i = 0; i < Inventory.Length; i++) {
                if (Inventory[i].ItemId == itemid) {
                    itemamount += Inventory[i].Amount;
                }
            }
            if (itemamount >= amount) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    /// <summary>
    /// Checks the total first and returns false without changes if it is short. It then takes from
    /// the earliest slots onwards: with stacks of 5 and 10 and 8 to remove, the first slot is
    /// emptied, 3 remain, and the second drops to 7. Emptied slots lose their state and get an
    /// empty parameter array.
    /// </summary>
    public bool RemoveItemFromInventory(int itemid, int amount) {
        if (amount > 0) {
            int itemamount = 0;
            for (int i = 0; i < Inventory.Length; i++) {
                if (Inventory[i].ItemId == itemid) {
                    itemamount += Inventory[i].Amount;
                }
            }
            if (itemamount < amount) {
                return false;
            }
            for (int i = 0; i < Inventory.Length; i++) {
                if (Inventory[i].ItemId == itemid) {
                    if (Inventory[i].Amount > amount) {
                        Inventory[i].Amount -= amount;
                        break;
                    } else if (Inventory[i].Amount == amount) {
                        Inventory[i].Amount = 0;
                        Inventory[i].ItemId = 0;
                        Inventory[i].AktuellerZustand = 0;
                        Inventory[i].parameter = new string[] { };
                        break;
                    } else if (Inventory[i].Amount < amount) {
                        amount -= Inventory[i].Amount;
                        Inventory[i].Amount = 0;
                        Inventory[i].ItemId = 0;
                        Inventory[i].AktuellerZustand = 0;
                        Inventory[i].parameter = new string[] { };
                    }
                }
            }
            if (Network.isClient) {
                SendInventoryToServer();
            } else {
                FM.saveInventory(Inventory, FM.currentworldname);
            }

            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Rows run from y = 4 down to 0, so slots 0 to 4, the hotbar, form the bottom row of the grid.
    /// At a width of 800, cells are about 149.5 apart and about 89.9 wide, after an offset of about
    /// 52.7.
    /// </summary>
    public void CalculateSlots() {
        int Current = 0;
        for (int y = 4; y >= 0; y--) {
            for (int x = 0; x < 5; x++) {
                SlotRects[Current] = new Rect(inventoryPos.width / 16 + (x * (inventoryPos.width / 5.35f)) + inventoryPos.width / 300, inventoryPos.width / 16 + (y * (inventoryPos.width / 5.35f)) + inventoryPos.width / 300, inventoryPos.width / 8 - (inventoryPos.width / 79), inventoryPos.width / 8 - (inventoryPos.width / 79));
                Current++;
            }
        }
    }

    /// <summary>
    /// Mathf.FloorToInt rounds toward negative infinity, so cells with negative coordinates map
    /// correctly, for example -0.25 gives -1.
    /// </summary>
    public Vector3 FloorVectorToInt(Vector3 floorVec) {
        int x = Mathf.FloorToInt(floorVec.x);
        int y = Mathf.FloorToInt(floorVec.y);
        int z = Mathf.FloorToInt(floorVec.z);

        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Only spawns a DroppedItem copy of the prefab at pos holding a new stack. The caller updates
    /// the inventory itself.
    /// </summary>
    public void DropItem(int ItemID, int Amount, int Zustand, string[] param, Vector3 pos) {
        ItemStack dropitem = new ItemStack();
        dropitem.ItemId = ItemID;
        dropitem.Amount = Amount;
        dropitem.AktuellerZustand = Zustand;
        dropitem.parameter = param;

        DroppedItem drop = (DroppedItem)Instantiate(ItemDrop, pos, Quaternion.identity);
        drop.ItemInfo = dropitem;
    }

    /// <summary>
    /// RPC handler. It replies only when the name matches this player, sending the whole Inventory
    /// array back to the server as SetInventory.
    /// </summary>
    [RPC]
    public void GetInventory(string playername) {
        if (MyPlayerName == playername) {
            GetComponent<NetworkView>().RPC("SetInventory", RPCMode.Server, playername, Inventory);
        }
    }

    /// <summary>
    /// RPC handler that writes only id and amount into the slot for the matching player. State and
    /// parameters are left unchanged.
    /// </summary>
    [RPC]
    public void SetInventorySlot(string playername, int Itemslot, int ItemId, int Amount) {
        if (MyPlayerName == playername) {
            Inventory[Itemslot].ItemId = ItemId;
            Inventory[Itemslot].Amount = Amount;
        }
    }

    [RPC]
    public void SubmitMessage(string sender, string message) {

    }

    /// <summary>
    /// Sends one RPC per slot with id and amount only, so item state and parameters are not sent to
    /// the server.
    /// </summary>
    public void SendInventoryToServer() {
        for (int i = 0; i < Inventory.Length; i++) {
            GetComponent<NetworkView>().RPC("SetInventorySlot", RPCMode.Server, MyPlayerName, i, Inventory[i].ItemId, Inventory[i].Amount);
        }
    }

    /// <summary>
    /// Block 12 sets only hasFire and block 14 sets only hasWorkBench. Both open the inventory with
    /// crafting and return true so the caller stops before placing a block. Other ids change
    /// nothing and return false.
    /// </summary>
    public bool OpenEnhancedCrafting(byte brickid) {
        if (brickid == 12) {
            hasFire = true;
            hasWorkBench = false;
            hasWater = false;
            showinventory = true;
            CraftingMenu = true;
            return true;
        }
        if (brickid == 14) {
            hasFire = false;
            hasWorkBench = true;
            hasWater = false;
            showinventory = true;
            CraftingMenu = true;
            return true;
        }
        return false;
    }
}
