/*
 * Loads localized hint texts from GameDataCeeper.hints into two ordered lists, one for new players
 * and one general, and shows them through the shared LevelHint panel. init must run after the hint
 * table and Strings.language are set. pushHint then shows the new-player hints in order while the
 * session count is below 2, and random general hints after that.
 */
using System;
using System.Collections.Generic;
using System.Json;
using AssemblyCSharp;
using UnityEngine;

namespace AssemblyCSharp
{
	public class LevelHintManager
	{	
		private static LevelHintManager _instance;
		
		private int _currentNoobHint;
		private List<string> _noobHints;
		private List<string> _hints;
		
		private LevelHintManager ()
		{
			_currentNoobHint = 0;
			
			_noobHints = new List<string>();
			_hints = new List<string>();
		}
		
		public static LevelHintManager shared
		{
			get
			{
				if (_instance == null)
					_instance = new LevelHintManager();
				
				return _instance;
			}
		}
		
		/// <summary>
		/// Any language not listed falls back to the "en_" prefix, which selects keys such as
		/// "en_text".
		/// </summary>
		public void init ()
		{
			string lang = "en_";
			switch (Strings.language)
			{
			case "english":
				lang = "en_";
				break;
			case "german":
				lang = "de_";
				break;
			case "russian":
				lang = "ru_";
				break;
			}
			if (GameDataCeeper.hints != null && GameDataCeeper.hints.Count > 0)
			{
				// Both arrays are sized by the hint count and indexed by each hint's "id", so ids
				// must lie between 0 and count - 1; when an id repeats, the last text wins.
				string[] temp = new string[GameDataCeeper.hints.Count];
				string[] tempNoob = new string[GameDataCeeper.hints.Count];
				
				for (int i = 0; i < GameDataCeeper.hints.Count; i ++)
				{
						JsonObject obj = GameDataCeeper.hints[i] as JsonObject;
						int id = (int)obj ["id"];
						if ((bool)obj["for_noob"])
						{
							tempNoob[id] = (string)obj [lang + "text"];
						}
						else
						{
							temp[id] = (string)obj [lang + "text"];
						}
				}
				
				// Rebuilds both lists in id order and skips empty or missing slots, so gaps in the
				// ids leave no holes.
				_noobHints.Clear();
				_hints.Clear();
				for (int i = 0; i < GameDataCeeper.hints.Count; i++)
				{
					if (tempNoob[i] != null && tempNoob[i] != string.Empty)
					{
						_noobHints.Add(tempNoob[i]);
					}
					if (temp[i] != null && temp[i] != string.Empty)
					{
						_hints.Add(temp[i]);
					}
				}
			}
		}
		
		public void pushHint()
		{
			// init never resets _currentNoobHint, so each new-player hint is shown at most once
			// for as long as the shared instance lives.
			if (GameDataCeeper.session < 2 && _currentNoobHint < _noobHints.Count)
			{
				LevelHint.shared.text = _noobHints[_currentNoobHint];
				LevelHint.shared.show();
				_currentNoobHint++;
			}
			else
			{
				// The integer Range excludes its upper bound, so any index is valid; _hints must
				// not be empty when this branch runs.
				int r = UnityEngine.Random.Range(0, _hints.Count);
				LevelHint.shared.text = _hints[r];
				LevelHint.shared.show();
			}
		}
	}
}
