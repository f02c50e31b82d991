/*
 * Counts clocks per grid location and tallies the clock hits in one level.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelModel
{
	public int ClockHits { get; private set; }
	
	private Dictionary<int, int> clockLocations;
	
	public LevelModel()
	{
		ClockHits = 0;
		clockLocations = new Dictionary<int, int>();
	}
	
	public int AddClockToLocation(int location)
	{
		if (!clockLocations.ContainsKey(location))
		{
			clockLocations.Add(location, 0);
		}

		// Pre-increment returns the new count: 1 for the first clock in a slot, 2 for a second
		// clock in a cluster.
		return ++clockLocations[location];
	}
	
	public int RemoveClockFromLocation(int location)
	{
		// The location must already have been added, because the dictionary indexer throws for an
		// unknown key.
		return --clockLocations[location];
	}
	
	public bool IsClockLocationEmpty(int location)
	{
		return (!clockLocations.ContainsKey(location) || clockLocations[location] == 0);
	}
	
	public int IncrementClockHit()
	{
		return ++ClockHits;
	}
	
	public int CountClocksRemaining()
	{
		int count = 0;
		foreach (KeyValuePair<int, int> entry in clockLocations)
		{
			count += entry.Value;
		}
		return count;
	}
}
