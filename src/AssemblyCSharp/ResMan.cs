/*
 * Caches assets in two static dictionaries keyed by path; registerPrefab stores a bundle's main
 * asset under a name so getPrefub returns it without loading from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	// Loads and caches sprites (Resources "sprites/"), post pictures ("posts/") and prefabs (by path,
	// or as registered from a downloaded bundle). Missing names give null.
	public class ResMan
	{
		private static Dictionary<string, Sprite> _sprites;
		private static Dictionary<string, UnityEngine.Object> _prefabs;

		/// <summary>
		/// The static caches are made here, so a ResMan must be constructed before any static call;
		/// a second one empties both caches.
		/// </summary>
		public ResMan()
		{
			_sprites = new Dictionary<string, Sprite>();
			_prefabs = new Dictionary<string, UnityEngine.Object>();
		}

		public static Sprite getSprite(string name)
		{
			return loadSprite("sprites/" + name);
		}

		public static Sprite getPostImage(string name)
		{
			return loadSprite("posts/" + name);
		}

		private static Sprite loadSprite(string path)
		{
			Sprite s;
			if (!_sprites.TryGetValue(path, out s))
			{
				s = Resources.Load(path, typeof(Sprite)) as Sprite;
				// A failed load stores null, so that name is not loaded again.
				_sprites[path] = s;
			}
			return s;
		}

		public static UnityEngine.Object getPrefub(string name)
		{
			UnityEngine.Object p;
			if (!_prefabs.TryGetValue(name, out p))
			{
				p = Resources.Load(name, typeof(GameObject));
				_prefabs[name] = p;
			}
			return p;
		}

		public static bool havePrefub(string name)
		{
			return getPrefub(name) != null;
		}

		public static void registerPrefab(string name, AssetBundle bundle)
		{
			_prefabs[name] = bundle.mainAsset;
		}
	}
}
