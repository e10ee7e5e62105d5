/*
 * Holds the state of a repeating free-star reward: start and finish markers, the cycle reached and
 * the last day the reward was given, written to and read from JSON.
 */
using System.Json;
namespace AssemblyCSharp
{
	public class FreeStar
	{
		public const int cicleLength = 2;
		public const int ciclesCount = 3;
		public int start;
		public int finish;
		public int cicle;

		public int getDay;
		public bool started,finished;
	public	bool get;

		public FreeStar()
		{
			start = 0;
			finish = 0;
			cicle = 0;
			getDay = 0;
			started = false;
			finished = false;
			get=false;
		}

		public void updateState(int start, int finish, int cicle, int get_day)
		{
			this.start = start;
			this.finish = finish;
			this.cicle = cicle;
			// getDay only moves forward: with getDay 3, a get_day of 5 sets it and raises get,
			// while 2 changes nothing; get is not cleared here.
			if(get_day > getDay)
			{
				getDay = get_day;
				get = true;
			}
			this.started = this.start>0 ? true : false;
			this.finished = this.finish>0 ? true : false;
		}

		public JsonObject toJSON()
		{
			var js = new JsonObject();
			js.Add("started",start);
			js.Add("finished",finish);
			js.Add("cicle",cicle);
			js.Add("get_day",getDay);
			return js;
		}

		public void fromJSON(JsonObject jstar)
		{
			int start = (int)jstar["started"];

			if(start > 0)
			{
				started = true;

			}

			int finish =(int)jstar["finished"];
			if(finish > 0)
			{
				finished = true;
			}

			int cicle = (int)jstar["cicle"];
			// A save without get_day loads as 0, which leaves getDay and get as they were.
			int getDay = 0;
			if(jstar.ContainsKey("get_day"))
			{
				getDay = (int)jstar["get_day"];
			}

			this.updateState(start,finish,cicle,getDay);
		}
	}
}
