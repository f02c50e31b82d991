/*
 * Places survival clocks on 24 numbered locations. GenerateLevel marks a random set of distinct
 * slots, and BuildLevel creates one clock per mark. CreateNewClock picks a random free location,
 * sets a random scale and jitters the position.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class SurvivalLevelGenerator {

	const int clockLocations = 24;

	LevelModel levelModel;
	LevelBuilder levelBuilder;

	int clocksToStart = GameConfig.SURVIVAL_START_CLOCK_COUNT;

	public SurvivalLevelGenerator(LevelModel levelModel, LevelBuilder levelBuilder) {
		this.levelModel = levelModel;
		this.levelBuilder = levelBuilder;
	}
	public void BuildLevel() {
		ArrayList level = GenerateLevel();

		// CreateNewClock receives i only as a location to avoid and picks its own empty one, so
		// only the number of marks decides how many clocks appear.
		for(int i = 0; i< level.Count; i++) {
			if(level[i].Equals(0))
				continue;

			CreateNewClock(i);
		}
	}

	public ArrayList GenerateLevel(){
		ArrayList levelDescription = CreateEmptyLevel();

		int clocksLeftToPlace = clocksToStart;
		// Redraws until it hits a zero slot, so each clock lands in a distinct slot; clocksToStart
		// must not exceed 24 for the loop to finish.
		while(clocksLeftToPlace > 0) {
			int insertIndex = UnityEngine.Random.Range(0, levelDescription.Count);
			if(levelDescription[insertIndex].Equals(0)) {
				clocksLeftToPlace--;
				levelDescription[insertIndex] = 1;
			}
		}

		return levelDescription;
	}

	public void CreateNewClock(int activeClockLocation, bool animated = false) {
		int clockToCreate;

		do {
			clockToCreate = UnityEngine.Random.Range(0, clockLocations);
		} while(!levelModel.IsClockLocationEmpty(clockToCreate) || clockToCreate == activeClockLocation);

		GameObject newClock = levelBuilder.CreateClockAtLocation(clockToCreate);

		float scale = UnityEngine.Random.Range(0.7f, 0.95f);
		newClock.transform.localScale = new Vector2(scale, scale);
		if(animated) {
			iTween.ScaleFrom(newClock, new Vector2(0.1f, 0.1f), 0.5f);
		}

		// Locations 0 to 3 get a half-range of 6 pixels and the others 16; Range(0, 2w) minus w
		// spreads the offset from -w to w.
		float width = clockToCreate == 0 || clockToCreate == 1 || clockToCreate == 2 || clockToCreate == 3 ? GameConfig.PixelToWorldUnit(6f) : GameConfig.PixelToWorldUnit(16f);
		float xVariance = UnityEngine.Random.Range(0f, width * 2) - width;
		float yVariance = UnityEngine.Random.Range(0f, width * 2) - width;
		
		newClock.transform.position += new Vector3(xVariance, yVariance, 0);
	}

	// Either returns an ArrayList (four locations holding one clock) or an int (1)
	private System.Object PickClockOrCluster() {
		// The int Range excludes 3, so a cluster comes one time in three.
		int isPair = UnityEngine.Random.Range(0, 3);
		if(isPair == 0) {
			ArrayList list = new ArrayList(Enumerable.Repeat(0, 4).ToArray());
			list[UnityEngine.Random.Range(0, list.Count)] = 1;
			return list;
		} else {
			return 1;
		}
	}

	private ArrayList CreateEmptyLevel(){
		return new ArrayList(Enumerable.Repeat(0, clockLocations).ToArray());
	}
}
