// Stand-in for 2D Toolkit's sprites (tk2dSprite, tk2dSpriteCollectionData, tk2dSpriteCollection, tk2dSpriteDefinition): no art, blank placeholder definitions.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Bounds untrimmedBounds = new Bounds(Vector3.zero, Vector3.one);
}

public class tk2dSpriteCollectionData : Object
{
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	// A name that the collection doesn't hold gets a blank placeholder definition, so that lookups by name work.
	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Count; i++)
		{
			if (spriteDefinitions[i].name == name)
				return i;
		}
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = name;
		spriteDefinitions.Add(def);
		return spriteDefinitions.Count - 1;
	}
}

public class tk2dSpriteCollection : Object
{
	public tk2dSpriteCollectionData spriteCollection = new tk2dSpriteCollectionData();
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	protected tk2dSpriteCollectionData mvCollection;
	protected int mvSpriteId = 0;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			// A sprite without art data shows a blank placeholder definition (id 0, no name).
			if (mvCollection == null)
			{
				mvCollection = new tk2dSpriteCollectionData();
				mvCollection.GetSpriteIdByName("");
			}
			return mvCollection;
		}
	}

	public int spriteId
	{
		get { return mvSpriteId; }
		set { mvSpriteId = value; }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			if (mvSpriteId < 0 || mvSpriteId >= Collection.spriteDefinitions.Count)
				return null;
			return Collection.spriteDefinitions[mvSpriteId];
		}
	}

	public int GetSpriteIdByName(string name)
	{
		return Collection.GetSpriteIdByName(name);
	}

	public void SetSprite(int newSpriteId)
	{
		mvSpriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		mvSpriteId = GetSpriteIdByName(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		SwitchCollectionAndSprite(newCollection, spriteName);
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		mvCollection = newCollection;
		SetSprite(spriteName);
	}

	public void FlipX()
	{
		scale = new Vector3(-scale.x, scale.y, scale.z);
	}

	// The bounds of the whole sprite, in local space, with the sprite's scale.
	public Bounds GetUntrimmedBounds()
	{
		Bounds b = CurrentSprite != null ? CurrentSprite.untrimmedBounds : new Bounds(Vector3.zero, Vector3.one);
		Vector3 size = new Vector3(Mathf.Abs(b.size.x * scale.x), Mathf.Abs(b.size.y * scale.y), Mathf.Abs(b.size.z * scale.z));
		return new Bounds(new Vector3(b.center.x * scale.x, b.center.y * scale.y, b.center.z * scale.z), size);
	}
}
