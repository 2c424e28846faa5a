/*
 * Caches the Tilemap on this object in Start, and lets callers show or hide it only after Start
 * has run.
 */
using UnityEngine;
using CreativeSpore.SuperTilemapEditor;
public class SetAnimWater : MonoBehaviour {

	Tilemap tileMap;
	void Start () {
		tileMap=GetComponent<Tilemap>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void  EnableTileMap(){
		tileMap.IsVisible=true;
	}
	public void DisableTileMap(){
		tileMap.IsVisible=false;
	}
	
}
