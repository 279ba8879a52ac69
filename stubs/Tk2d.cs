// Stand-in for the 2D sprite toolkit (tk2d): with no art, a sprite is its name and a text mesh
// its text. Holds only the members that src/ calls.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData
{
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public Color color = Color.white;

	public tk2dSpriteDefinition CurrentSprite { get; private set; } = new tk2dSpriteDefinition();

	public void SetSprite(string spriteName)
	{
		CurrentSprite = new tk2dSpriteDefinition { name = spriteName };
	}

	public void SetSprite(tk2dSpriteCollectionData collection, string spriteName)
	{
		Collection = collection;
		SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;

	/// <summary>Applies pending changes to the mesh; there is no mesh to build here.</summary>
	public void Commit()
	{
	}
}
