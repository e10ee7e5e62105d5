/*
 * Empty UI container, constructed with an empty name, adding no behaviour of its own.
 */
using UnityEngine;
using System.Json;


namespace AssemblyCSharp
{
	internal class AvatarLoader:BaseGUiContainer
	{
		public AvatarLoader ():base(string.Empty)
		{
		}
	}
}
