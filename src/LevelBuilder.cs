/*
 * Creates clocks from a flat level configuration and lays them out on a grid. Each list index is a
 * grid slot. A 0 leaves the slot empty, a nested ArrayList makes a two-column cluster of
 * scaled-down clocks there, and any other value makes one full-size clock. Each clock created is
 * given its slot, counted in the shared LevelModel and added to Clocks. PositionClock turns a slot
 * index into a column and row offset from the grid's top-left cell, in the level's local space.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelBuilder
{
	public List<GameObject> Clocks { get; private set; }
	
	private GameObject clockPrefab;
	private GameObject level;
	private LevelModel levelModel;
	/// <summary>
	/// X of the first column's centre: half the grid width to the left, plus half a clock, so the
	/// clock's centre rather than its edge sits on that line.
	/// </summary>
	private float xOffset = -GameConfig.PixelToWorldUnit(GameConfig.HALF_CLOCK_GRID_WIDTH) + 
		GameConfig.PixelToWorldUnit(GameConfig.CLOCK_WIDTH / 2);
	private float yOffset = GameConfig.PixelToWorldUnit(GameConfig.HALF_CLOCK_GRID_HEIGHT) - 
		GameConfig.PixelToWorldUnit(GameConfig.CLOCK_HEIGHT / 2);
	
	public LevelBuilder(GameObject clockPrefab, GameObject level, LevelModel levelModel)
	{
		this.clockPrefab = clockPrefab;
		this.level = level;
		this.levelModel = levelModel;
		Clocks = new List<GameObject>();
	}
	
	public int BuildLevel(ArrayList levelConfig)
	{
		int clockSum = 0;
		for (int i = 0; i < levelConfig.Count; i++) 
		{
			// Equals compares against a boxed int 0, so only an integer zero marks a slot as
			// empty.
			if (levelConfig[i].Equals(0))
				continue;
				
			bool isArray = levelConfig[i].GetType() == typeof(ArrayList);
			if (isArray)
			{
				clockSum += CreateClockClusterAtLocation(i, (ArrayList) levelConfig[i]);
			}
			else
			{
				clockSum++;
				CreateClockAtLocation(i);
			}
		}
		return clockSum;
	}
	
	public GameObject CreateClockAtLocation(int location)
	{
		GameObject newClock = CreateClock(location);
		newClock.transform.parent = level.transform;
		return PositionClock(newClock, location);
	}
	
	public int CreateClockClusterAtLocation(int location, ArrayList clusterConfig)
	{
		int clockCount = 0;
		int clusterRow = 2;
		float widthOfWholePosition = GameConfig.PixelToWorldUnit(GameConfig.SMALL_CLOCK_WIDTH);
		float heightOfWholePosition = GameConfig.PixelToWorldUnit(GameConfig.SMALL_CLOCK_HEIGHT);
		float spaceBetweenClocks = GameConfig.PixelToWorldUnit(10);
		
		GameObject clockCluster = new GameObject();
		clockCluster.transform.parent = level.transform;
		clockCluster.transform.position = new Vector2();
		
		for (int j = 0; j < clusterConfig.Count; j++) 
		{
			if ((int)clusterConfig[j] == 0)
				continue;
			
			GameObject newClock = CreateClock(location);
			clockCount++;

			newClock.transform.parent = clockCluster.transform;
			// Column is j % 2 and row is j / 2. The index counts skipped zeros, so a zero leaves a
			// gap. With width w, height h and spacing s, the terms reduce to column 0 at -(w+s)/2
			// and column 1 at +(w+s)/2, row 0 at +(h+s)/2 and row 1 at -(h+s)/2. This centres a
			// two-by-two block on the cluster.
			float xOffsetForSmallClock = (j % clusterRow * (widthOfWholePosition + spaceBetweenClocks) 
				- (widthOfWholePosition * clusterRow + spaceBetweenClocks) / clusterRow 
				+ widthOfWholePosition / clusterRow);
			float yOffsetForSmallClock = - Mathf.Floor(j / clusterRow) * (heightOfWholePosition + spaceBetweenClocks) 
				+ (heightOfWholePosition + spaceBetweenClocks) / clusterRow;
			newClock.transform.localScale = new Vector3(GameConfig.SMALL_CLOCK_TO_LARGE_CLOCK_RATIO, GameConfig.SMALL_CLOCK_TO_LARGE_CLOCK_RATIO, 1);
			newClock.transform.localPosition = new Vector2(xOffsetForSmallClock, yOffsetForSmallClock);
		}
		
		PositionClock(clockCluster, location);
		return clockCount;
	}
	
	private GameObject CreateClock(int location)
	{
		GameObject newClock = GameObject.Instantiate(clockPrefab);
		ClockController newClockController = newClock.GetComponent<ClockController>();
		newClockController.Location = location;
		// The model counts clocks per slot, so a cluster adds several clocks to the same location.
		levelModel.AddClockToLocation(location);
		Clocks.Add(newClock);
		return newClock;
	}
	
	private GameObject PositionClock(GameObject clock, int location)
	{
		float widthOfPosition = GameConfig.PixelToWorldUnit(GameConfig.CLOCK_WIDTH);
		float heightOfPosition = GameConfig.PixelToWorldUnit(GameConfig.CLOCK_HEIGHT);
		float spaceBetweenClocks = GameConfig.PixelToWorldUnit(GameConfig.DISTANCE_BETWEEN_CLOCKS);
		// The pitch is clock size plus spacing. For example, with CLOCKS_PER_ROW of 3, slot 4 is
		// column 1 and row 1: one pitch right of xOffset and one pitch below yOffset.
		float xOffsetForClock = (location % GameConfig.CLOCKS_PER_ROW * (widthOfPosition + spaceBetweenClocks) 
			+ xOffset);
		float yOffsetForClock = (- Mathf.Floor((location) / GameConfig.CLOCKS_PER_ROW) 
			* (heightOfPosition + spaceBetweenClocks) + yOffset);
		clock.transform.localPosition = new Vector2(xOffsetForClock, yOffsetForClock);
		
		return clock;
	}
}
