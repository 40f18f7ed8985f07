/*
 * Holds an entity's type, hit points and loot, with SetMaxLife assigning life by type at Start.
 * RemoveLife subtracts damage, tints the skinned mesh red and resets a timer that Update advances
 * until, after 0.1 seconds, the tint goes back to white. At zero or less life each drop stack is
 * handed to PlayerIO one unit above the entity and the object is destroyed; falling below y = -5
 * also destroys it.
 */
using UnityEngine;

public class Entity : MonoBehaviour {
	public EntityType EntityTyp;
	public int Leben;
	private float timer;
	public ItemStack[] Drops;
	public enum EntityType
	{
		Hase,
		Kuh,
		Wolf,
		Schwein,
		Wanderer,
		Panzer,
		Flugzeug,
		Auto
	};
	void Start(){
		SetMaxLife ();
	}
	void Update (){
		if(transform.position.y < -5)
		{
			Destroy (gameObject);
		}
		// Once past 0.1 seconds the white reset runs every frame until the next hit restarts the
		// timer.
		if (timer >= 0.1f)
		{
			SkinnedMeshRenderer SMREnt = (SkinnedMeshRenderer)transform.GetComponentInChildren(typeof(SkinnedMeshRenderer));
			if(SMREnt != null)
			{
				SMREnt.material.color = Color.white;
			}
		}
		else
		{
			timer += Time.deltaTime;
		}
	}
	/**
	 * Setzt das maximale Leben des Entitys abhängig von seinem Typ. 
	 */
	public void SetMaxLife(){
		if (EntityTyp == EntityType.Hase){
			Leben = 5;
		}
		if (EntityTyp == EntityType.Kuh){
			Leben = 15;
		}
		if (EntityTyp == EntityType.Wolf){
			Leben = 20;
		}
		if (EntityTyp == EntityType.Schwein){
			Leben = 15;
		}
		if (EntityTyp == EntityType.Wanderer){
			Leben = 50;
		}
		if (EntityTyp == EntityType.Panzer){
			Leben = 150;
		}
		if (EntityTyp == EntityType.Flugzeug){
			Leben = 150;
		}
		if (EntityTyp == EntityType.Auto){
			Leben = 100;
		}
	}
	/**
	 * Entfernt die angegebene Anzahl an Leben vom Entity.
	 */
	public void RemoveLife(int toremove){
		Leben -= toremove;
		SkinnedMeshRenderer SMREnt = (SkinnedMeshRenderer)transform.GetComponentInChildren(typeof(SkinnedMeshRenderer));
		if(SMREnt != null)
		{
			SMREnt.material.color = Color.red;
		}
		timer = 0.0f;
		if (Leben <= 0){
			if(Drops.Length > 0)
			{
				// All drops share this one position, one unit above the entity.
				Vector3 dropPostion = new Vector3(this.transform.position.x, this.transform.position.y + 1 , this.transform.position.z);
				for(int i = 0; i < this.Drops.Length; i++)
				{
					PlayerIO.currentPlayerIO.DropItem(this.Drops[i].ItemId, this.Drops[i].Amount, this.Drops[i].AktuellerZustand, this.Drops[i].parameter, dropPostion);
				}
			}
			RemoveEntity ();

		}
		if (EntityTyp == EntityType.Hase){
			// WaitTime is never below zero, so a jumptime of 0 makes a hit rabbit hop on its next
			// grounded frame.
			GetComponent<Bunny>().jumptime = 0;
		}
		
	}
	public void RemoveEntity (){
		Destroy(gameObject);
	}
}
