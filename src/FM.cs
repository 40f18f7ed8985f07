/*
 * Stores world state as text files under the working directory in Worlds/<worldname>, with Chunks,
 * Chests and Sign subfolders made on demand by CreateMapPath, which most methods call first.
 * Chunks are stored one byte value per line in y, x, z order; inventory and chest slots are
 * id|amount|state lines; signs escape newlines as %n%. A shared settings.txt holds Name=Value
 * lines, and screenshots go to numbered files. Paths embed world, chunk, chest and sign names
 * exactly as given.
 */
using UnityEngine;
using System.Collections;
using System; 
using System.IO;


public class FM : MonoBehaviour {
	/// <summary>
	/// Every path in this class is built by string concatenation from this folder.
	/// </summary>
	public static string appdatapath = System.Environment.CurrentDirectory;
	public static string currentworldname = "Failed_World_Start_Backup";
	public static bool ChunkFileExists(Chunk chunk, string worldname) {
		CreateMapPath (worldname);
		// The chunk's GameObject name is the file name, so two chunks with the same name share one
		// file.
		string path = appdatapath + "/Worlds/"+worldname+"/Chunks/" +chunk.gameObject.name+".ChunkDat";
		if (File.Exists(path)){
			return true;
		} 
		else return false;
	}
	public static bool HasSeedFile(string worldname){
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/seed.WorldData";
		if (File.Exists(path))return true;
		else return false;
	}
	public static void SaveSeed (int seed, string worldname){
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/seed.WorldData";
		File.WriteAllLines(path,new string[]{seed+""});
	}
	public static int LoadSeed (string worldname){	
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/seed.WorldData";
		string[] inp = File.ReadAllLines (path);
		// Only the first line is read, matching SaveSeed, which writes the seed as its only line.
		return int.Parse(inp [0]);
	}
	public static void SaveTime(DayAndNight nightcontroller, string worldname){
		// Does not call CreateMapPath, so the world folder must already exist; hours and minutes
		// are rounded to whole numbers, giving a line such as "6:30".
		string path = appdatapath + "/Worlds/"+worldname+"/time.WorldData";
		File.WriteAllLines(path,new string[]{Mathf.RoundToInt (nightcontroller.Stunden)+":"+Mathf.RoundToInt (nightcontroller.Minuten)});
	}
	public static void LoadTime(DayAndNight nightcontroller, string worldname){
		string path = appdatapath + "/Worlds/"+worldname+"/time.WorldData";
		// Without a saved file the clock starts at 5:55.
		if (File.Exists(path)){
		string input = File.ReadAllLines (path)[0];
		nightcontroller.Stunden = int.Parse(input.Split(':')[0]);
		nightcontroller.Minuten = int.Parse(input.Split(':')[1]);
		}
		else {
			nightcontroller.Stunden = 5;
			nightcontroller.Minuten = 55;
		}

	}
	public static void CreateMapFolder(){
		if (!Directory.Exists(appdatapath + "/Worlds"))
		{
			Directory.CreateDirectory(appdatapath + "/Worlds");
		}
	}
	/// <summary>
	/// Creates Worlds first, then each subfolder only if it is missing; Directory.CreateDirectory
	/// also builds the world folder itself on the way.
	/// </summary>
	public static void CreateMapPath(string worldname){
		CreateMapFolder ();
		if (!Directory.Exists(appdatapath + "/Worlds/"+worldname+"/Chunks"))
		{
			// wenns den Pfad nicht gibt, einfach erstellen!
			Directory.CreateDirectory(appdatapath + "/Worlds/"+worldname+"/Chunks");
		}
		if (!Directory.Exists(appdatapath + "/Worlds/"+worldname+"/Chests"))
		{
			// wenns den Pfad nicht gibt, einfach erstellen!
			Directory.CreateDirectory(appdatapath + "/Worlds/"+worldname+"/Chests");
		}
		if (!Directory.Exists(appdatapath + "/Worlds/"+worldname+"/Sign"))
		{
			// wenns den Pfad nicht gibt, einfach erstellen!
			Directory.CreateDirectory(appdatapath + "/Worlds/"+worldname+"/Sign");
		}
	}
	public static byte[,,] LoadChunkMap(Chunk chunk, string worldname){
		CreateMapPath (worldname);
		// Returns null when the chunk has no saved file.
		if (!ChunkFileExists (chunk, worldname))return null;
		string path = appdatapath + "/Worlds/"+worldname+"/Chunks/" +chunk.gameObject.name+".ChunkDat";
		
		int w = World.currentworld.chunkWidth;
		int h = World.currentworld.chunkHeight;
		// Expects exactly chunkWidth*chunkWidth*chunkHeight lines; e.g. width 16 and height 64
		// means 16384 lines.
		byte[,,] map = new byte[w, h, w];
		string[] inp = File.ReadAllLines (path);
		
		int count = 0;
		for (int y = 0; y < h; y++) {
			for (int x = 0; x < w; x++) {
				for (int z = 0; z < w; z++) {
					
					map [x, y, z] = (byte)int.Parse(inp[count]);
					count++;
				}
			}
		}
		return map;
	}
	/// <summary>
	/// A coroutine that does all of its work before its single yield, so the file is written on the
	/// first step.
	/// </summary>
	public static IEnumerator SaveChunkMap(Chunk chunk, string worldname){
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Chunks/" +chunk.gameObject.name+".ChunkDat";
		
		int w = World.currentworld.chunkWidth;
		int h = World.currentworld.chunkHeight;
		byte[,,] map = chunk.map;
		string[] mapstring = new string[w * w * h];
		int count = 0;
		for (int y = 0; y < h; y++) {
			for (int x = 0; x < w; x++) {
				for (int z = 0; z < w; z++) {
					
					mapstring [count] = map [x, y, z]+"";
					count++;
				}
			}
		}
		File.WriteAllLines(path,mapstring);
		yield return 1;
	}
	public static bool saveInventory(ItemStack[] inv, string worldname){
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Inventory.data";
		string[] save = new string[inv.Length];
		for (int i = 0; i < inv.Length; i++) {

			// save[i] starts as null, which concatenation treats as empty, giving lines like
			// "3|20|0".
			save[i] = save[i]+inv[i].ItemId+"|"+inv[i].Amount+"|"+inv[i].AktuellerZustand;
		}
		System.IO.File.WriteAllLines(path, save);
		return (true);
	}
	public static bool InventoryFileExists(string worldname){
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Inventory.data";
		if (File.Exists(path))return true;
		return false;
	}
	public static bool SavePlayerPos(Vector3 pos, string worldname) {
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/PlayerPosition.pos";
		// A negative height is saved as 300 instead.
		if (pos.y < 0) {
			pos.y = 300;
		}
		string[] save ={pos.x+"|"+pos.y+"|"+pos.z};
		File.WriteAllLines (path, save);
		return true;
	}
	public static Vector3 GetPlayerPos(string worldname) {
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/PlayerPosition.pos";
		if (File.Exists (path)) {
			string[] savedInv = File.ReadAllLines (path);
			// Returns the first line that splits into three parts; with no such line or no file
			// the default is (0, 300, 0).
			for (int i = 0; i < savedInv.Length; i++) {
				string[] splitInv = savedInv [i].Split ('|');
				Vector3 vec = new Vector3();
				if (splitInv.Length == 3) 
				{
					vec.x = float.Parse (splitInv [0]);
					vec.y = float.Parse (splitInv [1]);
					vec.z = float.Parse (splitInv [2]);
					return vec;
				}
			}
		}
		return new Vector3 (0, 300, 0);
	}
	public static ItemStack[] loadInventory (string worldname)
	{
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Inventory.data";
		// Returns null when no inventory file exists.
		if (File.Exists (path))
		{
				string[] savedInv = File.ReadAllLines (path);
				// Always 25 slots; line i fills slot i, and a line without three parts leaves that
				// slot null.
				ItemStack[] returnInv = new ItemStack[25];
				for (int i = 0; i < savedInv.Length; i++)
				{
						string[] splitInv = savedInv [i].Split ('|');
						ItemStack tempStack = new ItemStack ();
						if (splitInv.Length == 3)
						{
								tempStack.ItemId = int.Parse (splitInv [0]);
								tempStack.Amount = int.Parse (splitInv [1]);
								tempStack.AktuellerZustand = int.Parse (splitInv [2]);
								returnInv [i] = tempStack;
						}
				}
				return returnInv;
		} else return null;
	}
	public static void ResetWorld(string worldtodelete)
	{
		// Deletes the whole world folder recursively, with its chunks, chests, signs and other
		// files.
		if (Directory.Exists (appdatapath + "/Worlds/"+worldtodelete)) {
			Directory.Delete (appdatapath + "/Worlds/"+worldtodelete,true);
		}
	}
	public static string[] RemoveEmptyLines (string[] Lines)
	{
		System.Collections.Generic.List<string> ListLines = new System.Collections.Generic.List<string>();
		for (int i = 0; i < Lines.Length; i++)
		{
			// Only lines that are exactly "", " " or "\n" are dropped; a line of two spaces stays.
			if (Lines[i] != string.Empty && Lines[i] != " " && Lines[i] != "\n")
			{
				ListLines.Add(Lines[i]);
			}
		}
		string[] returnStrings = new string[ListLines.Count];
		for (int i = 0; i < ListLines.Count; i++)
		{
			returnStrings[i] = ListLines[i];
		}
		return returnStrings;
	}
	public static void SetOption(string OptionName, string Wert)
	{
		string path = appdatapath + "/settings.txt";
		if (File.Exists(path))
		{
			// Empty lines are removed before rewriting, so the file loses them on every save.
			string[] options = RemoveEmptyLines(File.ReadAllLines(path));
			bool exists = false;
			for(int i = 0; i < options.Length; i++)
			{
				// Every line starting with Name= is replaced, so duplicates all get the new value;
				// including "=" in the prefix keeps "Vol" from matching "Volume=5".
				if(options[i].StartsWith(OptionName+"="))
				{
					options[i] = OptionName+"="+Wert;
					exists = true;
				}
			}
			// A new entry is appended by copying into an array one element longer.
			if (!exists)
			{
				string[] temp = new string[options.Length+1];
				for (int i = 0; i < options.Length; i++)
				{
					temp[i] = options[i];
				}
				temp[options.Length] = OptionName+"="+Wert;
				options = temp;
			}
			File.WriteAllLines(path, options);
		}else
		{
			// The first option written creates the file with a single line.
			string add = OptionName+"="+Wert+"\n";
			File.WriteAllText(path, add);
		}
	}
	public static string GetOption(string OptionName)
	{
		string path = appdatapath + "/settings.txt";
		if (File.Exists(path))
		{
			string[] options = File.ReadAllLines(path);
			for(int i = 0; i < options.Length; i++)
			{
				// The first matching line wins.
				if(options[i].StartsWith(OptionName+"="))
				{
					// Removing the Name= text leaves the value; e.g. "Volume=5" gives "5".
					return options[i].Replace(OptionName+"=", string.Empty);
				}
			}
			// A missing key and a missing file both give an empty string.
			return string.Empty;
		}else
		{
			return string.Empty;
		}
	}
	public static byte[,,] StringToMap(string mapstring){
		// Same y, x, z line order as chunk files, but split on '\n' from one string.
		string[] chunkmap = mapstring.Split ('\n');
		int chunkWidth = World.currentworld.chunkWidth;
		int chunkHeight = World.currentworld.chunkHeight;
		byte[,,] map = new byte[chunkWidth, chunkHeight, chunkWidth];
		int count = 0;
		for (int y = 0; y < chunkHeight; y++)
		{
			for (int x = 0; x < chunkWidth; x++)
			{
				for (int z = 0; z < chunkWidth; z++)
				{
					
					map[x, y, z] = (byte)int.Parse(chunkmap[count]);
					count++; 
				}
			}
		}
		return map;
	}
	public static void TakeScreenshot()
	{
		if (Directory.Exists(appdatapath + "/Screenshots"))
		{
			int screenshotnumber = 0;
			// Picks the lowest number without a file; e.g. with Screenshot 0 and 1 present it
			// writes Screenshot 2.
			while (File.Exists(appdatapath + "/Screenshots/Screenshot "+screenshotnumber+".png"))
			{
				screenshotnumber ++;
			}
			Application.CaptureScreenshot(appdatapath + "/Screenshots/Screenshot "+screenshotnumber+".png");
		}else
		{
			// A newly created folder has no files, so numbering starts at 0.
			Directory.CreateDirectory(appdatapath + "/Screenshots");
			Application.CaptureScreenshot(appdatapath + "/Screenshots/Screenshot 0.png");
		}
	}
	public static bool Exists_Chest(ItemChest chest, string worldname)
	{
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Chests/" +chest.ChestName+".data";
		if (System.IO.File.Exists(path)) {
			return true;
		}
		return false;
	}
	public static bool Save_Chest (ItemChest chest, string worldname){
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Chests/" +chest.ChestName+".data";
		string[] save = new string[chest.slots.Length+1];
		save [0] = chest.OrientationOfChest + "";
		for (int i = 1; i < chest.slots.Length+1; i++) {
			ChestSlotDefine thisSlot = chest.slots [i-1];
			// Same null-start concatenation as saveInventory.
			save [i] = save [i] + thisSlot.ItemInSlot.ItemId + "|" + thisSlot.ItemInSlot.Amount + "|" + thisSlot.ItemInSlot.AktuellerZustand;
		}
		System.IO.File.WriteAllLines(path, save);
		return (true);
	}
	public static void Load_Chest (ItemChest chest, string worldname){
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Chests/" +chest.ChestName+".data";
		if (File.Exists (path)) {
			string[] savedInv = File.ReadAllLines (path);
			// File line i fills slots[i-1]; a line without three parts leaves that slot unchanged.
			chest.OrientationOfChest = int.Parse(savedInv[0]);
			for (int i = 1; i < savedInv.Length; i++) {
				string[] splitInv = savedInv [i].Split ('|');
				ItemStack tempStack = new ItemStack ();
				if (splitInv.Length == 3) {
					tempStack.ItemId = int.Parse (splitInv [0]);
					tempStack.Amount = int.Parse (splitInv [1]);
					tempStack.AktuellerZustand = int.Parse (splitInv [2]);
					chest.slots[i-1].ItemInSlot = tempStack;
				}
			}
		}
	}
	public static void ClearChestData(ItemChest chest, string worldname)
	{
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Chests/" +chest.ChestName+".data";
		if(File.Exists(path))
		{
			File.Delete(path);
		}
	}
	public static bool Sign_Exists(Sign signdata, string worldname)
	{
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Sign/" +signdata.SignName+".data";
		if (System.IO.File.Exists(path)) {
			return true;
		}
		return false;
	}
	public static void ClearSignData(Sign sign, string worldname)
	{
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Sign/" +sign.SignName+".data";
		if(File.Exists(path))
		{
			File.Delete(path);
		}
	}
	public static void Load_Sign (Sign signdata, string worldname){
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Sign/" +signdata.SignName+".data";
		if (File.Exists (path)) 
		{
			string[] inp = File.ReadAllLines (path);
			// Expects three lines, orientation, front text and back text, with %n% turned back
			// into newlines.
			signdata.MyOrientation = int.Parse (inp [0]);
			signdata.SignFrontText = inp [1].Replace("%n%","\n");
			signdata.SignBackText = inp [2].Replace("%n%","\n");
		}
	}
	public static void Save_Sign (Sign signdata, string worldname){
		CreateMapPath (worldname);
		string path = appdatapath + "/Worlds/"+worldname+"/Sign/" +signdata.SignName+".data";
		string[] save = new string[3];
		save [0] =signdata.MyOrientation+"";
		// Newlines become %n% so each text stays on one line of the file.
		save [1] =signdata.SignFrontText.Replace ("\n", "%n%");
		save [2] = signdata.SignBackText.Replace ("\n", "%n%");
		System.IO.File.WriteAllLines(path, save);
	}
}
