// Stand-in for 2D Toolkit (tk2d): sprites over one shared table of sprite names, and text meshes, as the state the game sets.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	// Sprite names and ids: an unknown name gets the next id, so that ids and names go both ways.
	static readonly List<string> names = new List<string> { "" };
	static readonly Dictionary<string, int> ids = new Dictionary<string, int> { [""] = 0 };

	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] int _spriteId;

	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
	public int spriteId { get { return _spriteId; } set { _spriteId = value; } }
	public tk2dSpriteDefinition CurrentSprite => _spriteId >= 0 && _spriteId < names.Count ? new tk2dSpriteDefinition { name = names[_spriteId] } : null;

	public int GetSpriteIdByName(string name)
	{
		name ??= "";
		if (!ids.TryGetValue(name, out int id))
		{
			id = names.Count;
			names.Add(name);
			ids[name] = id;
		}
		return id;
	}

	public void SetSprite(string spriteName) => _spriteId = GetSpriteIdByName(spriteName);
	public void SetSprite(int newSpriteId) => _spriteId = newSpriteId;

	internal static void ResetNames()
	{
		names.RemoveRange(1, names.Count - 1);
		ids.Clear();
		ids[""] = 0;
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;
	public string text { get { return _text; } set { _text = value ?? ""; } }
	public Color color { get { return _color; } set { _color = value; } }
	public void Commit() { }
}
