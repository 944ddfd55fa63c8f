// Stand-in for the ex2D sprite plug-in: sprites on atlases, sprite animations, sprite fonts and borders. Nothing is drawn;
// each keeps what it would show.
using System;
using UnityEngine;

public class exAtlas
{
	public string[] elements;
	
	public exAtlas(params string[] elements) { this.elements = elements; }
	
	public int GetIndexByName(string name) { return Array.IndexOf(elements, name); }
}

public class exSprite : MonoBehaviour
{
	public exAtlas atlas;
	public int index;
	public Vector2 scale = new Vector2(1, 1);
	public Color color = new Color(1, 1, 1, 1);
	
	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset)
	{
		this.atlas = atlas;
		this.index = index;
	}
}

public class exSpriteAnimation : MonoBehaviour
{
	public string playing;
	public string frame;
	
	public void Play(string name) { playing = name; }
	public void Stop() { playing = null; }
	public bool IsPlaying(string name) { return playing == name; }
	public void SetFrame(string name, int index) { frame = name + " " + index; }
	public void SetDefaultSprite() { frame = null; }
}

public class exSpriteFont : MonoBehaviour
{
	public string text;
}

public class exSpriteBorder : MonoBehaviour
{
	public float width;
}
