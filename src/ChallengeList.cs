/*
 * Builds a fixed table of 30 challenge levels in code when the component wakes. Each level gets a
 * game type, a track, a lap count and up to four cars, each with an id, a speed and a grid offset.
 * Awake first gives every level four-slot car arrays holding default speeds and grid values. It
 * then overwrites only the slots that level uses, as set by its CarCount. Levels of game_type 0
 * carry one car and an attack_time; levels of game_type 1 carry two to four cars and set no
 * attack_time here.
 */
using UnityEngine;

[System.Serializable]
public class ChallengeList : MonoBehaviour
{
	/// <summary>
	/// Awake rebuilds this array from scratch, so any entries serialized or edited in the Inspector
	/// are replaced when the component wakes.
	/// </summary>
	public Challenge[] levels;
	/// <summary>
	/// Awake leaves both flag arrays untouched, so their length and contents are set outside this
	/// method, and nothing here keeps them the same length as levels.
	/// </summary>
	public bool[] levels_lock;
	public bool[] levels_pass;

	/// <summary>
	/// Unity calls Awake once when the object loads, before any Start, so the table is ready by
	/// then; because it is virtual, an override that skips base.Awake leaves levels as serialized.
	/// </summary>
	public virtual void Awake()
	{
		// Length 30 matches the highest index written below (29); assigning a level at index 30 or
		// more would throw IndexOutOfRangeException.
		levels = new Challenge[30];

		for (int i = 0; i < levels.Length; i++)
		{
			// Each entry is a separate new object, so changing one level's arrays never affects
			// another level.
			levels[i] = new Challenge();

			// Four slots cap CarCount at 4, since writing slot 4 would throw; car_id slots start
			// at 0 because a new int array is zeroed.
			levels[i].car_id = new int[4];
			levels[i].car_speed = new float[4];
			// Speed 1 stays in every slot a level does not override.
			levels[i].car_speed[0] = 1;
			levels[i].car_speed[1] = 1;
			levels[i].car_speed[2] = 1;
			levels[i].car_speed[3] = 1;

			levels[i].car_grid = new int[4];
			// The defaults 0, 4, 8 and 12 survive only in slots at or above a level's CarCount.
			// For example, level 5 overwrites slots 0 to 2 with -6, -3 and 0, while its slot 3
			// keeps id 0, speed 1 and grid 12.
			levels[i].car_grid[0] = 0;
			levels[i].car_grid[1] = 4;
			levels[i].car_grid[2] = 8;
			levels[i].car_grid[3] = 12;
		}

		// Type-0 pattern: one car on grid 0 plus an attack_time, here 96 for one lap against 198
		// for two laps at level 2.
		levels[0].game_type = 0;
		levels[0].track_id = 0;
		levels[0].GameLaps = 1;
		levels[0].attack_time = 96;
		levels[0].CarCount = 1;
		levels[0].car_id[0] = 0;			
		// 0.7 is the lowest single-car speed; later type-0 levels never lower it and reach 1 at
		// level 22.
		levels[0].car_speed[0] = 0.7f;			
		levels[0].car_grid[0] = 0;			


		// Type-1 pattern: no attack_time is assigned, so that field keeps whatever value a new
		// Challenge starts with.
		levels[1].game_type = 1;
		levels[1].track_id = 0;
		levels[1].GameLaps = 1;
		levels[1].CarCount = 2;
		levels[1].car_id[0] = 0;			
		levels[1].car_id[1] = 1;
		levels[1].car_speed[0] = 0.70f;			
		// Through level 21, slot 0 is never slower than the other used slots (here 0.70 against
		// 0.65).
		levels[1].car_speed[1] = 0.65f;		
		// Grid offsets step by -3 and end at 0 in the last used slot: -3, 0 for two cars, -6, -3,
		// 0 for three, and -9, -6, -3, 0 for four, so slot 0 always gets the most negative value.
		levels[1].car_grid[0] = -3;			
		levels[1].car_grid[1] = 0;


		levels[2].game_type = 0;
		levels[2].track_id = 0;
		levels[2].GameLaps = 2;
		levels[2].attack_time = 198;
		levels[2].CarCount = 1;
		levels[2].car_id[0] = 1;			
		levels[2].car_speed[0] = 0.75f;			
		levels[2].car_grid[0] = 0;	

		levels[3].game_type = 1;
		levels[3].track_id = 0;
		levels[3].GameLaps = 2;
		levels[3].CarCount = 2;
		levels[3].car_id[0] = 1;			
		levels[3].car_id[1] = 0;	
		levels[3].car_speed[0] = 0.75f;			
		levels[3].car_speed[1] = 0.70f;		
		levels[3].car_grid[0] = -3;			
		levels[3].car_grid[1] = 0;	


		levels[4].game_type = 0;
		levels[4].track_id = 1;
		levels[4].GameLaps = 2;
		levels[4].attack_time = 205;
		levels[4].CarCount = 1;
		levels[4].car_id[0] = 0;			
		levels[4].car_speed[0] = 0.8f;			
		levels[4].car_grid[0] = 0;	

		levels[5].game_type = 1;
		levels[5].track_id = 1;
		levels[5].GameLaps = 3;
		// First three-car level; slot 3 keeps its loop defaults because CarCount stops at 3.
		levels[5].CarCount = 3;
		levels[5].car_id[0] = 0;			
		levels[5].car_id[1] = 1;	
		levels[5].car_id[2] = 2;	
		levels[5].car_speed[0] = 0.80f;			
		levels[5].car_speed[1] = 0.75f;
		levels[5].car_speed[2] = 0.75f;					
		levels[5].car_grid[0] = -6;			
		levels[5].car_grid[1] = -3;
		levels[5].car_grid[2] = 0;
		
		levels[6].game_type = 0;
		levels[6].track_id = 1;
		levels[6].GameLaps = 2;
		levels[6].attack_time = 208;
		levels[6].CarCount = 1;
		levels[6].car_id[0] = 1;			
		levels[6].car_speed[0] = 0.85f;			
		levels[6].car_grid[0] = 0;	

		levels[7].game_type = 1;
		levels[7].track_id = 1;
		levels[7].GameLaps = 3;
		levels[7].CarCount = 3;
		levels[7].car_id[0] = 1;			
		levels[7].car_id[1] = 2;	
		levels[7].car_id[2] = 0;	
		levels[7].car_speed[0] = 0.85f;			
		levels[7].car_speed[1] = 0.80f;
		levels[7].car_speed[2] = 0.80f;					
		levels[7].car_grid[0] = -6;			
		levels[7].car_grid[1] = -3;
		levels[7].car_grid[2] = 0;


		levels[8].game_type = 0;
		levels[8].track_id = 0;
		levels[8].GameLaps = 3;
		levels[8].attack_time = 270;
		levels[8].CarCount = 1;
		levels[8].car_id[0] = 2;			
		levels[8].car_speed[0] = 0.85f;			
		levels[8].car_grid[0] = 0;	

		levels[9].game_type = 1;
		levels[9].track_id = 0;
		levels[9].GameLaps = 4;
		levels[9].CarCount = 3;
		levels[9].car_id[0] = 2;			
		levels[9].car_id[1] = 1;	
		levels[9].car_id[2] = 0;	
		levels[9].car_speed[0] = 0.85f;			
		levels[9].car_speed[1] = 0.82f;
		levels[9].car_speed[2] = 0.82f;					
		levels[9].car_grid[0] = -6;			
		levels[9].car_grid[1] = -3;
		levels[9].car_grid[2] = 0;
		

		levels[10].game_type = 0;
		levels[10].track_id = 1;
		levels[10].GameLaps = 3;
		levels[10].attack_time = 294;
		levels[10].CarCount = 1;
		levels[10].car_id[0] = 2;			
		levels[10].car_speed[0] = 0.85f;			
		levels[10].car_grid[0] = 0;	

		levels[11].game_type = 1;
		levels[11].track_id = 1;
		levels[11].GameLaps = 4;
		levels[11].CarCount = 3;
		levels[11].car_id[0] = 2;			
		levels[11].car_id[1] = 1;	
		levels[11].car_id[2] = 0;	
		levels[11].car_speed[0] = 0.85f;			
		levels[11].car_speed[1] = 0.83f;
		levels[11].car_speed[2] = 0.83f;					
		levels[11].car_grid[0] = -6;			
		levels[11].car_grid[1] = -3;
		levels[11].car_grid[2] = 0;


		levels[12].game_type = 0;
		levels[12].track_id = 2;
		levels[12].GameLaps = 3;
		levels[12].attack_time = 272;
		levels[12].CarCount = 1;
		levels[12].car_id[0] = 1;			
		levels[12].car_speed[0] = 0.9f;			
		levels[12].car_grid[0] = 0;	

		levels[13].game_type = 1;
		levels[13].track_id = 2;
		levels[13].GameLaps = 4;
		// First four-car level; every slot is overwritten, so no loop default survives in any
		// four-car entry.
		levels[13].CarCount = 4;
		levels[13].car_id[0] = 1;			
		levels[13].car_id[1] = 3;	
		levels[13].car_id[2] = 2;	
		levels[13].car_id[3] = 0;		
		levels[13].car_speed[0] = 0.90f;			
		levels[13].car_speed[1] = 0.87f;
		levels[13].car_speed[2] = 0.87f;					
		levels[13].car_speed[3] = 0.87f;					
		levels[13].car_grid[0] = -9;			
		levels[13].car_grid[1] = -6;
		levels[13].car_grid[2] = -3;
		levels[13].car_grid[3] = 0;


		levels[14].game_type = 1;
		levels[14].track_id = 2;
		levels[14].GameLaps = 5;
		levels[14].CarCount = 4;
		levels[14].car_id[0] = 0;			
		levels[14].car_id[1] = 3;	
		levels[14].car_id[2] = 2;	
		levels[14].car_id[3] = 1;		
		levels[14].car_speed[0] = 0.90f;			
		levels[14].car_speed[1] = 0.88f;
		levels[14].car_speed[2] = 0.88f;					
		levels[14].car_speed[3] = 0.88f;					
		levels[14].car_grid[0] = -9;			
		levels[14].car_grid[1] = -6;
		levels[14].car_grid[2] = -3;
		levels[14].car_grid[3] = 0;



		levels[15].game_type = 1;
		levels[15].track_id = 2;
		levels[15].GameLaps = 5;
		levels[15].CarCount = 4;
		levels[15].car_id[0] = 2;			
		levels[15].car_id[1] = 3;	
		levels[15].car_id[2] = 1;	
		levels[15].car_id[3] = 0;		
		levels[15].car_speed[0] = 0.90f;			
		levels[15].car_speed[1] = 0.89f;
		levels[15].car_speed[2] = 0.89f;					
		levels[15].car_speed[3] = 0.89f;					
		levels[15].car_grid[0] = -9;			
		levels[15].car_grid[1] = -6;
		levels[15].car_grid[2] = -3;
		levels[15].car_grid[3] = 0;

		levels[16].game_type = 0;
		levels[16].track_id = 0;
		levels[16].GameLaps = 4;
		levels[16].attack_time = 353;
		levels[16].CarCount = 1;
		levels[16].car_id[0] = 3;			
		levels[16].car_speed[0] = 0.95f;			
		levels[16].car_grid[0] = 0;	

		// Levels 17, 19 and 21 share the same 6 laps, cars, speeds and grid and differ only in
		// track_id (0, 1 and 2).
		levels[17].game_type = 1;
		levels[17].track_id = 0;
		levels[17].GameLaps = 6;
		levels[17].CarCount = 4;
		levels[17].car_id[0] = 3;			
		levels[17].car_id[1] = 1;	
		levels[17].car_id[2] = 2;	
		levels[17].car_id[3] = 0;		
		levels[17].car_speed[0] = 0.95f;			
		levels[17].car_speed[1] = 0.95f;
		levels[17].car_speed[2] = 0.95f;					
		levels[17].car_speed[3] = 0.95f;					
		levels[17].car_grid[0] = -9;			
		levels[17].car_grid[1] = -6;
		levels[17].car_grid[2] = -3;
		levels[17].car_grid[3] = 0;

		levels[18].game_type = 0;
		levels[18].track_id = 1;
		levels[18].GameLaps = 4;
		levels[18].attack_time = 390;
		levels[18].CarCount = 1;
		levels[18].car_id[0] = 3;			
		levels[18].car_speed[0] = 0.95f;			
		levels[18].car_grid[0] = 0;	

		levels[19].game_type = 1;
		levels[19].track_id = 1;
		levels[19].GameLaps = 6;
		levels[19].CarCount = 4;
		levels[19].car_id[0] = 3;			
		levels[19].car_id[1] = 1;	
		levels[19].car_id[2] = 2;	
		levels[19].car_id[3] = 0;		
		levels[19].car_speed[0] = 0.95f;			
		levels[19].car_speed[1] = 0.95f;
		levels[19].car_speed[2] = 0.95f;					
		levels[19].car_speed[3] = 0.95f;					
		levels[19].car_grid[0] = -9;			
		levels[19].car_grid[1] = -6;
		levels[19].car_grid[2] = -3;
		levels[19].car_grid[3] = 0;

		levels[20].game_type = 0;
		levels[20].track_id = 2;
		levels[20].GameLaps = 4;
		levels[20].attack_time = 353;
		levels[20].CarCount = 1;
		levels[20].car_id[0] = 3;			
		levels[20].car_speed[0] = 0.95f;			
		levels[20].car_grid[0] = 0;	

		levels[21].game_type = 1;
		levels[21].track_id = 2;
		levels[21].GameLaps = 6;
		levels[21].CarCount = 4;
		levels[21].car_id[0] = 3;			
		levels[21].car_id[1] = 1;	
		levels[21].car_id[2] = 2;	
		levels[21].car_id[3] = 0;		
		levels[21].car_speed[0] = 0.95f;			
		levels[21].car_speed[1] = 0.95f;
		levels[21].car_speed[2] = 0.95f;					
		levels[21].car_speed[3] = 0.95f;					
		levels[21].car_grid[0] = -9;			
		levels[21].car_grid[1] = -6;
		levels[21].car_grid[2] = -3;
		levels[21].car_grid[3] = 0;


		levels[22].game_type = 0;
		// Track 3 appears first here, with the largest attack_time in the table, 476, over 5 laps.
		levels[22].track_id = 3;
		levels[22].GameLaps = 5;
		levels[22].attack_time = 476;
		levels[22].CarCount = 1;
		levels[22].car_id[0] = 1;			
		levels[22].car_speed[0] = 1;			
		levels[22].car_grid[0] = 0;	

		levels[23].game_type = 1;
		levels[23].track_id = 3;
		levels[23].GameLaps = 7;
		levels[23].CarCount = 4;
		levels[23].car_id[0] = 0;			
		levels[23].car_id[1] = 1;	
		levels[23].car_id[2] = 2;	
		levels[23].car_id[3] = 3;		
		levels[23].car_speed[0] = 1;			
		levels[23].car_speed[1] = 1;
		levels[23].car_speed[2] = 1;					
		levels[23].car_speed[3] = 1;					
		levels[23].car_grid[0] = -9;			
		levels[23].car_grid[1] = -6;
		levels[23].car_grid[2] = -3;
		levels[23].car_grid[3] = 0;

		levels[24].game_type = 1;
		levels[24].track_id = 3;
		levels[24].GameLaps = 7;
		levels[24].CarCount = 4;
		levels[24].car_id[0] = 2;			
		levels[24].car_id[1] = 3;	
		levels[24].car_id[2] = 0;	
		levels[24].car_id[3] = 1;		
		levels[24].car_speed[0] = 1;			
		// Level 24 brings the first speeds above 1 (1.01 in slots 1 to 3 against 1 in slot 0);
		// levels 26, 27 and 28 likewise set later slots above slot 0.
		levels[24].car_speed[1] = 1.01f;
		levels[24].car_speed[2] = 1.01f;					
		levels[24].car_speed[3] = 1.01f;					
		levels[24].car_grid[0] = -9;			
		levels[24].car_grid[1] = -6;
		levels[24].car_grid[2] = -3;
		levels[24].car_grid[3] = 0;

		levels[25].game_type = 1;
		levels[25].track_id = 0;
		levels[25].GameLaps = 8;
		levels[25].CarCount = 4;
		levels[25].car_id[0] = 3;			
		levels[25].car_id[1] = 2;	
		levels[25].car_id[2] = 1;	
		levels[25].car_id[3] = 0;		
		levels[25].car_speed[0] = 1;			
		levels[25].car_speed[1] = 1;
		levels[25].car_speed[2] = 1;					
		levels[25].car_speed[3] = 1;					
		levels[25].car_grid[0] = -9;			
		levels[25].car_grid[1] = -6;
		levels[25].car_grid[2] = -3;
		levels[25].car_grid[3] = 0;


		levels[26].game_type = 1;
		levels[26].track_id = 1;
		levels[26].GameLaps = 8;
		levels[26].CarCount = 4;
		levels[26].car_id[0] = 0;			
		levels[26].car_id[1] = 1;	
		levels[26].car_id[2] = 2;	
		levels[26].car_id[3] = 3;		
		levels[26].car_speed[0] = 1;			
		levels[26].car_speed[1] = 1.03f;
		levels[26].car_speed[2] = 1.05f;					
		levels[26].car_speed[3] = 1.03f;					
		levels[26].car_grid[0] = -9;			
		levels[26].car_grid[1] = -6;
		levels[26].car_grid[2] = -3;
		levels[26].car_grid[3] = 0;


		levels[27].game_type = 1;
		levels[27].track_id = 2;
		levels[27].GameLaps = 10;
		levels[27].CarCount = 4;
		levels[27].car_id[0] = 1;			
		levels[27].car_id[1] = 2;	
		levels[27].car_id[2] = 3;	
		levels[27].car_id[3] = 0;		
		levels[27].car_speed[0] = 1;			
		levels[27].car_speed[1] = 1.02f;
		levels[27].car_speed[2] = 1.01f;					
		levels[27].car_speed[3] = 1.02f;					
		levels[27].car_grid[0] = -9;			
		levels[27].car_grid[1] = -6;
		levels[27].car_grid[2] = -3;
		levels[27].car_grid[3] = 0;

		levels[28].game_type = 1;
		levels[28].track_id = 3;
		levels[28].GameLaps = 10;
		levels[28].CarCount = 4;
		levels[28].car_id[0] = 3;			
		levels[28].car_id[1] = 0;	
		levels[28].car_id[2] = 1;	
		levels[28].car_id[3] = 2;		
		levels[28].car_speed[0] = 1;			
		levels[28].car_speed[1] = 1.05f;
		levels[28].car_speed[2] = 1.05f;					
		levels[28].car_speed[3] = 1.05f;					
		levels[28].car_grid[0] = -9;			
		levels[28].car_grid[1] = -6;
		levels[28].car_grid[2] = -3;
		levels[28].car_grid[3] = 0;


		levels[29].game_type = 1;
		levels[29].track_id = 0;
		// The last level has the most laps, 12, with slots 0 to 2 at 1.01 and slot 3 at 1.
		levels[29].GameLaps = 12;
		levels[29].CarCount = 4;
		levels[29].car_id[0] = 2;			
		levels[29].car_id[1] = 1;	
		levels[29].car_id[2] = 0;	
		levels[29].car_id[3] = 3;		
		levels[29].car_speed[0] = 1.01f;			
		levels[29].car_speed[1] = 1.01f;
		levels[29].car_speed[2] = 1.01f;					
		levels[29].car_speed[3] = 1;					
		levels[29].car_grid[0] = -9;			
		levels[29].car_grid[1] = -6;
		levels[29].car_grid[2] = -3;
		levels[29].car_grid[3] = 0;
	}

	/// <summary>
	/// Empty body, so calling it has no effect unless a subclass overrides it.
	/// </summary>
	public virtual void Main()
	{
	}
}
