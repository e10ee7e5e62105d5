/*
 * Keeps the promo catalogue and three lists of objects taken from it: started promos, finished
 * ones and periodic ones waiting to restart. addPromo starts a promo and adds its button to
 * PartyWindow, with at most two running at once. finishPromo moves a started promo to the finished
 * list, or to the periodic list when it has a period, and newSession brings due ones back. The
 * lists are saved and restored by id against the catalogue, and changes are pushed through
 * Mainn.net.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Json;

namespace AssemblyCSharp
{
	public class PromoManager
	{
		/// <summary>
		/// Created on the first read of shared and kept from then on.
		/// </summary>
		private static PromoManager _instance;
		public List<Promo> promos;
		public List<Promo> startedPromos;
		public List<Promo> finishedPromos;
		public List<Promo> periodPromos;

		private DateTime _unixStart = new DateTime(1970,1,1);

		private const int oneDaySec = 86400;
		public const int offlinePriceMult = 1;

		private PromoManager()
		{
			promos = new List<Promo>();
			startedPromos = new List<Promo>();
			finishedPromos= new List<Promo>();
			periodPromos = new List<Promo>();
			addPromo(5);
		}

		public static PromoManager shared
		{
			get{

				if(_instance == null)
				{
					_instance = new PromoManager();
				}
				return _instance;
			}
		}

		public void addPromo(int id)
		{
			var promo = getPromo(id);
			// Nothing happens for an id missing from the catalogue, for one already started, or
			// when two promos already run.
			if(promo != null)
			{
				if(getStartedPromo(id) == null)
				{
					if(startedPromos.Count < 2)
					{
						PartyWindow.shared.addPromo(promo.button_bg,promo.button_ic,id);
						PromoManager.shared.startPromo(id);
					}
				}

			}
		}

		public void startPromo(int promoId)
		{
			var promo = getPromo(promoId);

			DateTime start = DateTime.Now;
			// Stores DateTime.Now ticks, the unit that updatePromoTime subtracts from.
			promo.startTime = start.Ticks;
			startedPromos.Add(promo);
			Mainn.net.send_json();

		}

		public int updatePromoTime(int promoId)
		{

			var promo = getStartedPromo(promoId);
			DateTime now = DateTime.Now;
			// The promo must be started. The result is the seconds left of the 24 hours since
			// start: six hours in it is 64800, and past 24 hours it is negative.
			long dif = now.Ticks - promo.startTime;

			long ticks24 = TimeSpan.FromHours(24).Ticks;
			long difInTicks = ticks24-dif;

			TimeSpan timeDif = new TimeSpan(difInTicks);
			var totalSec = timeDif.TotalSeconds;


			return (int)totalSec;

		}

		public void finishPromo(int promoId)
		{
			var promo = getStartedPromo(promoId);
			// A period below 1 makes the finish final; otherwise the promo waits in periodPromos
			// from the current session until newSession restarts it.
			if(promo.period<1)
			{
			promo.finishDay = GameDataCeeper.curDay;
			DateTime now = DateTime.UtcNow;
			int hour=now.Hour;
			int min = now.Minute;
			int sec = now.Second;
			// Seconds since UTC midnight: at 14:05:30 this is 30 + 300 + 50400 = 50730.
			promo.finishTime =  sec + (min*60) +(hour*60*60) ;

			promo.finished = true;
			finishedPromos.Add(promo);
			removeSartedPropmo(promo.id);
			}
			else
			{
				promo.periodStart = GameDataCeeper.session;
				periodPromos.Add(promo);
				removeSartedPropmo(promo.id);
			}

			Mainn.net.send_json();



			Mainn.net.send_player(GameDataCeeper.you);
		}

		public void removeSartedPropmo(int id)
		{
			// Walking backwards lets RemoveAt drop every entry with the id without skipping the
			// one after it.
			for(int i=startedPromos.Count-1;i>-1;i--)
			{
				if(startedPromos[i].id == id)
				{
					startedPromos.RemoveAt(i);
				}
			}
		}

		public void offlineBuyPromo(int promoId)
		{
			var promo = getStartedPromo(promoId);
			// Mifril is deducted and onPromoBuy called only when the player holds at least the
			// price; otherwise nothing changes.
			if(GameDataCeeper.you.mifril >= promo.price)
			{
				GameDataCeeper.you.mifril-=promo.price;
				var id = promoId+19;
				Mainn.shared.onPromoBuy(id);
			}
			
		}

		public void getReward(int promoId)
		{
			var promo = getStartedPromo(promoId);

			foreach(PromoReward reward in promo.rewards)
			{
				// Types other than mifril, star and item are ignored; for item, value is the item
				// type and count the amount.
				switch(reward.type)
				{
					case "mifril":
						GameDataCeeper.you.mifril+=reward.count;
						GameDataCeeper.you.mifrilTotal+=reward.count;
						break;
					case "star":
						GameDataCeeper.you.stars+=reward.count;
						GameDataCeeper.you.starsTotal+=reward.count;
						break;
					case "item":
						GameDataCeeper.you.inventory.addItem((Item.Types)reward.value,reward.count);
						break;
				}
			}

			PartyWindow.shared.deletePromo(promoId);

			PartyWindow.shared.updateState();

		}

		public Promo getPromo(int promoId)
		{
			int i = 0;
			Promo promo = null;
			// Stops at the first match and returns null when the id is absent.
			while(i<promos.Count && promo == null)
			{
				if(promos[i].id == promoId)
				{
					promo = promos[i];
				}
				else
				{
					++i;
				}
			}
			return promo;
		}


		public Promo getStartedPromo(int promoId)
		{
			int i = 0;
			Promo promo = null;
			while(i<startedPromos.Count && promo == null)
			{
				if(startedPromos[i].id == promoId)
				{
					promo = startedPromos[i];
				}
				else
				{
					++i;
				}
			}
			return promo;
		}

		/// <summary>
		/// Starts catalogue promos scheduled for exactly this session and not yet finished, then
		/// restarts periodic ones.
		/// A promo with periodStart 3 and period 2 restarts at session 5 or later.
		/// </summary>
		public void newSession(int session)
		{
			for(int i=0;i<promos.Count;i++)
			{
				if(promos[i].session == session && !finishedPromos.Exists(p => p.id == promos[i].id))
				{
					addPromo(promos[i].id);
				}
			}
			for(int i=0;i<periodPromos.Count;i++)
			{
				if(periodPromos[i].periodStart+periodPromos[i].period <= session && startedPromos.Count < 2)
				{
					var id = periodPromos[i].id;
					// It is taken out only while fewer than two run, so addPromo accepts it; else it waits
					// for a later session. The i-- keeps the next entry from being skipped.
					periodPromos.RemoveAt(i);
					i--;
					addPromo(id);
				}
			}
		}

		public JsonObject toJSON()
		{
			var js = new JsonObject();
			// Each list becomes an array of Promo.toJSON entries under s_promos, f_promos and
			// p_promos, the keys fromJSON reads.
			var arr = new JsonArray();

			foreach(Promo prm in startedPromos)
			{
				var promo = prm.toJSON();
				arr.Add(promo);
			}

			js.Add("s_promos",arr);

			arr = new JsonArray();

			foreach(Promo prm in finishedPromos)
			{
				var promo = prm.toJSON();
				arr.Add(promo);
			}

			js.Add("f_promos",arr);

			arr = new JsonArray();

			foreach(Promo prm in periodPromos)
			{
				var promo = prm.toJSON();
				arr.Add(promo);
			}
			
			js.Add("p_promos",arr);
			return js;
		}

		public void updateStartedPromos()
		{
			for(int i=0;i<startedPromos.Count;i++)
			{
				// Copies the display fields from the catalogue entry, which must exist for every
				// started id.
				var promo = this.getPromo(startedPromos[i].id);
				startedPromos[i].title = promo.title;
				startedPromos[i].icon = promo.icon;
				startedPromos[i].button_bg = promo.button_bg;
				startedPromos[i].button_ic = promo.button_ic;
			}
		}

		/// <summary>
		/// Each saved id must exist in the catalogue, or getPromo returns null and fromJSON throws.
		/// After the three lists are loaded, the window buttons are rebuilt.
		/// </summary>
		public void fromJSON(JsonObject json)
		{
			// The objects added are the catalogue instances themselves, so loading overwrites
			// their run state in place.
			startedPromos.Clear();

			var jstarted = json["s_promos"] as JsonArray;
			for(int i=0;i<jstarted.Count;i++)
			{
				var jpromo = jstarted[i] as JsonObject;

      			int id = (int)jpromo["id"];

				var promo = getPromo(id);
				promo.fromJSON(jpromo);
				
				startedPromos.Add(promo);

			}
			finishedPromos.Clear();
			var jfinished = json ["f_promos"] as JsonArray;
			for(int i=0; i<jfinished.Count;i++)
			{
				var jpromo = jfinished[i] as JsonObject;

				int id = (int)jpromo["id"];
				var promo = getPromo(id);
				promo.fromJSON(jpromo);
				finishedPromos.Add(promo);
			}
			periodPromos.Clear();
			var jperiodic = json ["p_promos"] as JsonArray;
			for(int i=0; i<jperiodic.Count;i++)
			{
				var promo = getPromo((int)jperiodic[i]["id"]);
				promo.fromJSON(jperiodic[i] as JsonObject);
				periodPromos.Add(promo);
			}

			this.refreshPromos();
		}

		public void refreshPromos()
		{
			// Rebuilds the window's promo buttons from scratch, one per started promo in list
			// order.
			PartyWindow.shared.clearPromos();
			for(int i=0;i<startedPromos.Count;i++)
			{
				var promo = startedPromos[i];
				PartyWindow.shared.addPromo(promo.button_bg,promo.button_ic,promo.id);
			}
		}

		private void resetJSON()
		{
			// Clears the started and finished lists but leaves periodPromos, then sends the state.
			startedPromos.Clear();
			finishedPromos.Clear();
			Mainn.net.send_json();
		}

		
		
	}
}
