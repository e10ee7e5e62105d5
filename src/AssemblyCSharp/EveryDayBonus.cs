/*
 * Holds the daily bonus cycle state that ActionManager reads and changes. It is saved as three
 * integers, and the started and finished flags are derived from them on load.
 */
using UnityEngine;
using System.Json;

namespace AssemblyCSharp
{
	public class EveryDayBonus
	{
		public int start;
		public int finish;
		public int day;
		public bool started;
		public bool finished;

		public EveryDayBonus(){
			started = false;
			finished = false;
			start = 0;
			finish = 0;
			day = 0;
		}

		public void updateState(int start, int finish, int day){
			this.start = start;
			this.finish = finish;
			this.day = day;
			// A start of 0 reads back as not started, so a cycle survives reload as started only
			// if its start day is above 0.
			started = this.start > 0? true:false;
			finished = this.finish > 0? true:false;
		}

		public JsonObject toJSON(){
			JsonObject json = new JsonObject();
			// The started and finished keys hold day numbers, not bools.
			json.Add("started", start);
			json.Add("finished", finish);
			json.Add("day", day);
			return json;
		}
		
		public void fromJSON(JsonObject jbonus){
			int s = (int)jbonus["started"];
			int f = (int)jbonus["finished"];
			int d = (int)jbonus["day"];
			updateState(s, f, d);
		}
}
}
