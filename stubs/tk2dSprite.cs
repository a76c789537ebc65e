// Stand-in for 2D Toolkit's tk2dSprite: keeps the id of the sprite frame it shows.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public int spriteId;

	public void SetSprite(int newSpriteId) => spriteId = newSpriteId;
}
