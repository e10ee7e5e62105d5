/*
 * Wraps a list of Unity objects, created empty by the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	public class CacheList
	{
		public List<UnityEngine.Object> list;
		public CacheList ()
		{
			list = new List<UnityEngine.Object>();
		}
	}
}
