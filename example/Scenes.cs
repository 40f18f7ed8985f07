/*
 * Builds three scenes in code, the menu, the game and the block display, and gives each builder to
 * Host.Register under its scene name. Each builder creates GameObjects, adds components and fills
 * their public fields with blank textures and silent clips. The game builder first makes template
 * objects and passes them to Host.Prefab. It then makes the player, whose PlayerIO gets the item
 * table, the recipes and the inventory, and finally the world, the light and a bunny. One block
 * atlas and one item atlas are shared by the chunk material, dropped items, the hand and PlayerIO.
 */
using System;
using System.IO;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

// The scenes as the Unity editor would have saved them: objects, components and inspector values.
// Art and sound are blank placeholders.
public static class Scenes
{
	public static void Register()
	{
		Host.Register("menü", Menu);
		Host.Register("game", Game);
		Host.Register("blockdisplay", BlockDisplay);
	}

	/// <summary>
	/// Textures are told apart only by name: the GUI records a drawn texture by that name, so these
	/// names are what shows up in recorded frames.
	/// </summary>
	static Texture2D Blank(string name, int size = 1) { return new Texture2D(size, size) { name = name }; }
	static AudioClip Sound(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }
	static ItemStack Stack(int id, int amount) { return new ItemStack { ItemId = id, Amount = amount }; }

	/// <summary>
	/// Reshapes the cube's own collider to cover only the model's footprint; for example, the
	/// fire's box, with its centre at y 0.2 and a height of 0.4, spans y 0 to 0.4.
	/// </summary>
	static GameObject Cube(string name, Vector3 colliderCenter, Vector3 colliderSize)
	{
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.name = name;
		BoxCollider box = go.GetComponent<BoxCollider>();
		box.center = colliderCenter;
		box.size = colliderSize;
		return go;
	}

	/// <summary>
	/// The parent is set before localPosition, so the position is taken relative to the parent; the
	/// camera at y 0.8 sits 0.8 above PlayerObj.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static void Menu()
	{
		GameObject go = new GameObject("MainMenu");
		go.AddComponent<AudioSource>();
		MainMenu menu = go.AddComponent<MainMenu>();
		go.AddComponent<SoundController>();
		menu.Background = Blank("Background");
		menu.LoadingScreen = Blank("Loading screen");
		menu.fadeOutTexture = Blank("Intro");
		menu.menumusic = Sound("Menu music");
		// File.ReadAllText throws when Credits.txt is missing from the application folder, so the
		// menu scene cannot be built without that file.
		menu.Credits = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Credits.txt")));
	}

	static void BlockDisplay()
	{
		GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		cube.GetComponent<MeshRenderer>().material.mainTexture = Blank("Block atlas", 512);
		new GameObject("Blockdisplay").AddComponent<blockdisplay>().cube = cube;
	}

	/// <summary>
	/// With no faster arguments, params gives an empty array, so IncreaseTimeAtBlock is never null
	/// for items made here.
	/// </summary>
	static ItemDefine Item(ItemDefine.ItemType type, ItemDefine.BlockType block, int destroyTime, params ItemIncreaseTime[] faster)
	{
		return new ItemDefine { ItemTyp = type, BlockTyp = block, DestroyTime = destroyTime, IncreaseTimeAtBlock = faster };
	}

	// Items[id - 1]: ids up to 256 are blocks, the ones above are items.
	static ItemDefine[] Items()
	{
		// The 261 slots hold ids 1 to 261. Every slot first gets a default entry, so no lookup
		// meets null, and only the ids set below get their own values.
		ItemDefine[] items = new ItemDefine[261];
		for (int i = 0; i < items.Length; i++)
			items[i] = Item(ItemDefine.ItemType.None, ItemDefine.BlockType.Dekoration, 1);
		items[0] = Item(ItemDefine.ItemType.Construct, ItemDefine.BlockType.Gestein, 3);
		items[1] = Item(ItemDefine.ItemType.Construct, ItemDefine.BlockType.Erde, 1);
		items[2] = Item(ItemDefine.ItemType.Construct, ItemDefine.BlockType.Erde, 1);
		items[2].getOtherItem = 2;
		items[3] = Item(ItemDefine.ItemType.Construct, ItemDefine.BlockType.Holz, 2);
		// Ids 12 to 15 are the ids that SpecialBlocks maps to fire, chest, workbench and sign, and
		// the recipes below produce exactly these ids.
		items[11] = Item(ItemDefine.ItemType.Use, ItemDefine.BlockType.Gestein, 1);
		items[12] = Item(ItemDefine.ItemType.Use, ItemDefine.BlockType.Holz, 1);
		items[13] = Item(ItemDefine.ItemType.Use, ItemDefine.BlockType.Holz, 1);
		items[14] = Item(ItemDefine.ItemType.Use, ItemDefine.BlockType.Holz, 1);
		items[15] = Item(ItemDefine.ItemType.Construct, ItemDefine.BlockType.Undestroyable, 0);
		// Id 257, the output of the Spitzhacke recipe, carries an ItemIncreaseTime for block id 1.
		items[256] = Item(ItemDefine.ItemType.Werkzeug, ItemDefine.BlockType.Dekoration, 0, new ItemIncreaseTime { BlockID = 1, IncreaseTimeBy = 2 });
		items[257] = Item(ItemDefine.ItemType.Waffe, ItemDefine.BlockType.Dekoration, 0);
		items[257].AngriffsSchaden = 5;
		// Id 259 is the bunny's drop and the input of the last recipe, which yields id 261, the
		// entry set two lines below.
		items[258] = Item(ItemDefine.ItemType.Essen, ItemDefine.BlockType.Dekoration, 0);
		items[258].FoodHealLife = 2;
		items[259] = Item(ItemDefine.ItemType.Werkzeug, ItemDefine.BlockType.Dekoration, 0, new ItemIncreaseTime { BlockID = 3, ChangeBlockAfterDestroy = true, otherBlockId = 2, otherItemID = 3 });
		items[260] = Item(ItemDefine.ItemType.Essen, ItemDefine.BlockType.Dekoration, 0);
		items[260].FoodHealLife = 5;
		return items;
	}

	/// <summary>
	/// Ids here follow the item table, where id n sits at Items()[n - 1]; for example, Werkbank
	/// turns four of id 4 into one of id 14, the workbench block.
	/// </summary>
	static CraftRecipe[] Recipes()
	{
		return new CraftRecipe[] {
			new CraftRecipe { RecipeName = "Werkbank", ItemToCraft = Stack(14, 1), RequieresItems = new ItemStack[] { Stack(4, 4) } },
			new CraftRecipe { RecipeName = "Feuerstelle", ItemToCraft = Stack(12, 1), RequieresItems = new ItemStack[] { Stack(1, 4) } },
			new CraftRecipe { RecipeName = "Truhe", ItemToCraft = Stack(13, 1), RequieresItems = new ItemStack[] { Stack(4, 8) }, needCraftBench = true },
			new CraftRecipe { RecipeName = "Schild", ItemToCraft = Stack(15, 1), RequieresItems = new ItemStack[] { Stack(4, 2) }, needCraftBench = true },
			new CraftRecipe { RecipeName = "Spitzhacke", ItemToCraft = Stack(257, 1), RequieresItems = new ItemStack[] { Stack(4, 2), Stack(1, 3) }, needCraftBench = true },
			new CraftRecipe { RecipeName = "Gebratenes Fleisch", ItemToCraft = Stack(261, 1), RequieresItems = new ItemStack[] { Stack(259, 1) }, needFire = true } };
	}

	static void Game()
	{
		Texture2D blocks = Blank("Block atlas", 512), itemTextures = Blank("Item atlas", 512);

		GameObject droppedItem = GameObject.CreatePrimitive(PrimitiveType.Cube);
		droppedItem.name = "DroppedItem";
		UnityEngine.Object.DestroyImmediate(droppedItem.GetComponent<BoxCollider>());
		DroppedItem drop = droppedItem.AddComponent<DroppedItem>();
		drop.BlockGrid = blocks;
		drop.ItemGrid = itemTextures;

		GameObject chunk = new GameObject("Chunk");
		chunk.AddComponent<Chunk>();
		chunk.AddComponent<NetworkView>();
		// The chunk material, the dropped item and the hand all use this same block atlas object.
		chunk.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = blocks };

		GameObject fire = Cube("Feuerstelle", new Vector3(0, 0.2f, 0), new Vector3(0.8f, 0.4f, 0.8f));
		fire.AddComponent<ParticleSystem>();
		GameObject workbench = Cube("Werkbank", new Vector3(0, 0.35f, 0), new Vector3(0.9f, 0.7f, 0.9f));
		GameObject chest = Cube("Truhe", new Vector3(0, 0.25f, 0), new Vector3(0.9f, 0.5f, 0.9f));
		ItemChest itemChest = chest.AddComponent<ItemChest>();
		itemChest.ItemDropPref = droppedItem;
		itemChest.slots = new ChestSlotDefine[4];
		// i % 2 picks the column and i / 2 the row of a 2 by 2 grid, so slot 0 sits at (-0.2, 0.5,
		// -0.2) and slot 3 at (0.2, 0.5, 0.2).
		for (int i = 0; i < 4; i++)
			itemChest.slots[i] = new ChestSlotDefine { ItemPos = Child(chest, "Slot " + i, new Vector3(i % 2 * 0.4f - 0.2f, 0.5f, i / 2 * 0.4f - 0.2f)).transform, ItemInSlot = new ItemStack() };
		GameObject sign = Cube("Schild", new Vector3(0, 0.5f, 0), new Vector3(0.8f, 0.6f, 0.1f));
		Sign signScript = sign.AddComponent<Sign>();
		// The two meshes sit 0.06 in front of and behind the centre, just outside the 0.1-thick
		// collider.
		signScript.SignFrontMesh = Child(sign, "Front", new Vector3(0, 0.5f, -0.06f)).AddComponent<TextMesh>();
		signScript.SignBackMesh = Child(sign, "Back", new Vector3(0, 0.5f, 0.06f)).AddComponent<TextMesh>();

		SpecialBlocks specialBlocks = new GameObject("SpecialBlocks").AddComponent<SpecialBlocks>();
		Vector3 middle = new Vector3(0.5f, 0, 0.5f);
		specialBlocks.AllSpecialBlocks = new SpecialBlocksDefine[] {
			new SpecialBlocksDefine { blockid = 12, SpecialObject = fire, offset = middle },
			new SpecialBlocksDefine { blockid = 13, SpecialObject = chest, offset = middle, isChest = true },
			new SpecialBlocksDefine { blockid = 14, SpecialObject = workbench, offset = middle },
			new SpecialBlocksDefine { blockid = 15, SpecialObject = sign, offset = middle, isSign = true } };
		specialBlocks.Grass2D = new GameObject("Grass2D");
		specialBlocks.Grass2D.AddComponent<MeshRenderer>();
		specialBlocks.Grass3D = new GameObject("Grass3D");
		specialBlocks.Grass3D.AddComponent<MeshRenderer>();
		foreach (GameObject prefab in new[] { droppedItem, chunk, fire, workbench, chest, sign, specialBlocks.Grass2D, specialBlocks.Grass3D })
			Host.Prefab(prefab);

		GameObject player = new GameObject("PlayerObj");
		player.AddComponent<FirstPersonController>();
		// The first-person controller pitches transform.GetChild(0), so the camera has to stay
		// PlayerObj's first child.
		GameObject camera = Child(player, "FirstPersonCharacter", new Vector3(0, 0.8f, 0));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		camera.AddComponent<NetworkView>();
		PlayerIO io = camera.AddComponent<PlayerIO>();
		DisplayItem hand = Child(camera, "Hand", new Vector3(0.3f, -0.25f, 0.5f)).AddComponent<DisplayItem>();
		hand.BlockGrid = blocks;
		hand.ItemGrid = itemTextures;

		GameObject selected = GameObject.CreatePrimitive(PrimitiveType.Cube);
		selected.name = "SelectedBlock";
		UnityEngine.Object.DestroyImmediate(selected.GetComponent<BoxCollider>());
		// There are ten stage textures, and DestroyBlock picks one by breaking progress, so half
		// done shows stage 5.
		selected.AddComponent<DestroyBlock>().Stages = new Texture[10];
		for (int i = 0; i < 10; i++)
			selected.GetComponent<DestroyBlock>().Stages[i] = Blank("Destroy stage " + i);

		io.Items = Items();
		io.CraftingRezepte = Recipes();
		// Each of the 25 slots gets its own empty ItemStack, so no slot is null.
		io.Inventory = new ItemStack[25];
		for (int i = 0; i < 25; i++)
			io.Inventory[i] = new ItemStack();
		io.GameSounds = new Sounds[] { new Sounds { SoundName = "Break", File = Sound("Break") }, new Sounds { SoundName = "Pick up", File = Sound("Pick up") } };
		io.ItemDrop = drop;
		io.SelectedBlock = selected;
		io.BlockTexture = blocks;
		io.ItemTexture = itemTextures;
		io.InventoryBottom = Blank("Hotbar");
		io.CursorText = Blank("Cross-hair");
		io.SelectedSlotText = Blank("Selected slot");
		io.LoadingTexture = Blank("Loading screen");
		io.LoadingDirt = Blank("Loading dirt");
		io.CraftingBackground = Blank("Crafting background");
		io.hasFireTex = Blank("Fire");
		io.hasWorkBenchTex = Blank("Workbench");
		io.hasWaterTex = Blank("Water");

		// World finds the player by the name PlayerObj and DayAndNight finds the light by the name
		// Licht, so those object names must stay as they are.
		new GameObject("World").AddComponent<World>().chunkFab = chunk.GetComponent<Chunk>();
		new GameObject("DayAndNightController").AddComponent<DayAndNight>();
		new GameObject("Licht").AddComponent<Light>();
		new GameObject("DroppedItems");

		GameObject ambient = new GameObject("AmbientSound");
		ambient.AddComponent<AudioSource>();
		ambient.AddComponent<AmbientSound>().BirdSounds = new AudioClip[] { Sound("Bird 1"), Sound("Bird 2") };
		ambient.AddComponent<SoundController>();

		GameObject bunny = new GameObject("Hase");
		bunny.transform.position = new Vector3(4, 60, 4);
		bunny.AddComponent<Bunny>();
		bunny.GetComponent<CharacterController>().height = 0.6f;
		bunny.GetComponent<CharacterController>().radius = 0.3f;
		bunny.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "Walk");
		Entity entity = bunny.AddComponent<Entity>();
		entity.EntityTyp = Entity.EntityType.Hase;
		entity.Drops = new ItemStack[] { Stack(259, 1) };
	}
}
