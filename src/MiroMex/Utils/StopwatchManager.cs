/*
 * Times named intervals in real seconds since startup. The static calls all forward to one lazily
 * created shared instance, which keeps a Stopwatch record for each name. stop returns the time
 * since start and drops the record. calcAndGo returns the time since the previous reading (or
 * since start) and moves that mark forward. Both return 0 for a name that was never started.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MiroMex.Utils
{
	public class StopwatchManager
	{
		public static void start(string name)
		{
			instance.startStopwatch(name);
		}

		public static float stop(string name)
		{	
			return instance.stopStopwatch(name);
		}

		public static float calcAndGo(string name)
		{
			return instance.getDeltaTime (name);
		}

		private float now()
		{	
			return Time.realtimeSinceStartup;
		}



		Dictionary<string, Stopwatch> stopwatchs = new Dictionary<string, Stopwatch>();

		private static StopwatchManager _instance = null;
		private static StopwatchManager instance {
			get 
			{
				if( _instance == null ){
					_instance = new StopwatchManager();
				}
				return _instance;
			}
		}

		public void startStopwatch(string name)
		{			
			// Restarting a running name keeps its record but resets both of its times.
			if(!stopwatchs.ContainsKey(name))
			{
				stopwatchs.Add(name, new Stopwatch());			
			}

			stopwatchs[name].name = name;
			stopwatchs[name].startedTime = now(); 
			stopwatchs[name].lastCalcTime = stopwatchs[name].startedTime;
		}

		public float stopStopwatch(string name)
		{
			if(stopwatchs.ContainsKey(name))
			{
				float result = now() - stopwatchs[name].startedTime;

				stopwatchs.Remove(name);

				return result;
			}

			return 0;
		}

		public float getDeltaTime(string name)
		{
			if(stopwatchs.ContainsKey(name))
			{
				// Example: started at 2.0, a reading at 2.5 gives 0.5, and the next reading at 3.0
				// gives 0.5 again.
				float deltaTime = now() - stopwatchs[name].lastCalcTime; 
				
				stopwatchs[name].lastCalcTime = now();
				
				return deltaTime;
			}
			
			return 0;
		}
	}

	public class Stopwatch
	{
		public string name;
		public float startedTime;
		public float lastCalcTime;
	}
}
