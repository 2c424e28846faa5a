// Stand-in for Super Tilemap Editor's Tilemap: only what the game scripts call, written from their calls.
// IsVisible is kept as set; nothing is drawn.
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
	public class Tilemap : MonoBehaviour
	{
		public bool IsVisible;
	}
}
