using System;
using UnityEngine;

namespace AssemblyCSharp
{
	public class CustomLoader
	{
		public UnityEngine.Object mainAsset;
		public string name;
		public bool complete;

		public WWW _www;
		public CustomLoader (string url, string n, int version)
		{
			name = n;
			complete = false;
			// An already registered prefab skips the download, so the loader is complete at once
			// and _www stays null.
			if (!ResMan.havePrefub ("models/" + n)) {
				_www = WWW.LoadFromCacheOrDownload ("https://assets.example/"+Config.server+"/" + url, version);
			} else {
				mainAsset = ResMan.getPrefub ("models/" + n);
				complete = true;
			}
		}

		public void update ()
		{
			if (_www != null && _www.error != null) {
				Loger.shared.addString (_www.error);
			}
			// complete is checked first, so a null _www is never read. A failed download is not complete.
			if (!complete && _www.isDone && _www.error == null) {
				mainAsset = _www.assetBundle.mainAsset;
				complete = true;
			}
		}
	}
}
