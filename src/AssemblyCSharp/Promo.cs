/*
 * Describes one promotion. The constructor reads its catalogue entry (title in the player's
 * language, icon names, price, the session it appears in, an optional period and a reward list)
 * and then any run state through fromJSON. PromoManager keeps these objects and applies saved
 * entries to them through fromJSON.
 */
using System.Collections.Generic;
using System.Json;
namespace AssemblyCSharp
{
	public class Promo
	{
		public int id;
		public string title;
		public string icon;
		public string button_bg;
		public string button_ic;
		public int price;
		public int session;
		public List<PromoReward> rewards;
		public long startTime;
		public long finishTime;
		public int startDay;
		public int finishDay;
		public bool started,finished;
		public int period;
		public int periodStart;

		JsonArray _jrewards;
		public Promo(JsonObject json)
		{
			id = (int)json["id"];
			string lang = "en_";
			// Known languages choose a prefixed title key, so german reads de_title; others read en_title.
			switch(Strings.language)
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

			title = (string)json[lang+"title"];
			icon = (string)json["icon"];
			button_bg  = (string)json["button_bg"];
			button_ic = (string)json["button_ic"];

			rewards = new List<PromoReward>();
			// The catalogue entry must hold a reward array whose elements each carry value, type
			// and count.
			_jrewards = json["reward"] as JsonArray;

			for(int i=0;i<_jrewards.Count;++i)
			{
				var reward = (_jrewards[i] as JsonObject);
				int value = (int)reward["value"];
				string type = (string)reward["type"];
				int count = (int)reward["count"];
				var promoReward = new PromoReward(type,value,count);
				rewards.Add(promoReward);

				
			}

			price = (int)json["price"];

			session = (int)json["session"];
			// Without the key period stays 0, and fromJSON then reads it again from the same
			// object.
			if(json.ContainsKey("period"))
			{
				period = (int)json["period"];
			}
			this.fromJSON(json);

		}

		/// <summary>
		/// Catalogue fields are not written. A save holds the id, the run state and the period,
		/// which fromJSON would otherwise reset.
		/// </summary>
		public JsonObject toJSON()
		{
			var js = new JsonObject();
			js.Add("id",id);
			js.Add("startTime",startTime);
			js.Add("finishTime",finishTime);
			js.Add("startDay",startDay);
			js.Add("finishDay",finishDay);
			js.Add("period_start",periodStart);
			js.Add("period",period);

			return js;
		}

		public void fromJSON(JsonObject json)
		{

		if(json.ContainsKey("startTime"))
		{
			// startTime holds DateTime ticks as written by PromoManager.startPromo, while
			// finishTime holds seconds since UTC midnight as written by finishPromo.
			startTime = (long)json["startTime"];
		}
		else
		{
			startTime = 0;
		}

		if(json.ContainsKey("finishTime"))
		{
			finishTime = (long)json["finishTime"];
		}
		else
		{
			finishTime = 0;
		}

		if(json.ContainsKey("startDay"))
		{
			startDay = (int)json["startDay"];
		}
		else
		{
			startDay = 0;
		}

		if(json.ContainsKey("finishDay"))
		{
			finishDay = (int)json["finishDay"];
		}
		else
		{
			finishDay = 0;
		}

		// started and finished are only ever set true here and never cleared, so loading an entry
		// without run state keeps earlier flags.
		if(startTime > 0 && startDay>0)
		{
		started = true;
		}

		if(finishTime>0 && finishDay>0)
		{
			finished = true;
		}

		if(json.ContainsKey("period"))
		{
			period = (int)json["period"];
		}
		else
		{
			period = 0;
		}

		if(json.ContainsKey("period_start"))
		{
			periodStart = (int)json["period_start"];
		}
		else
		{
			periodStart = 0;
		}

		}


	}
}
