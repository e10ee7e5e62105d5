/*
 * Keeps the player's friends list and pushes it to Mainn.net. The list is requested from the
 * hosting page through Application.ExternalCall, and it arrives back through setFriends. The first
 * arrival is forwarded automatically. Later ones are forwarded only after send_friends was set
 * while no list was stored.
 */
using UnityEngine;
using System.Json;

namespace AssemblyCSharp
{
	public class SocialDirector
	{
		private bool _need_send_friends;
		public JsonObject profile;
		public JsonArray friends;

		/// <summary>
		/// Points at the most recently constructed instance.
		/// </summary>
		public static SocialDirector shared;

		public SocialDirector ()
		{
			shared = this;

			_need_send_friends = true;
		}

		public void updateFriends()
		{
			Application.ExternalCall ("getAppFriends");
		}

		public void setFriends(JsonArray arr)
		{
			friends = arr;
			if (_need_send_friends)
			{
				_need_send_friends=false;
				Mainn.net.setFriends(friends);
			}
		}
		/// <summary>
		/// The assigned value is ignored. Any assignment either sends the stored list now or sets a
		/// flag and requests it, so the next setFriends call forwards it.
		/// </summary>
		public bool send_friends
		{
			set
			{
				if (friends!=null)
				{
					Mainn.net.setFriends(friends);
				}
				else
				{
					_need_send_friends=true;
					updateFriends();
				}
			}
		}
	}
}
