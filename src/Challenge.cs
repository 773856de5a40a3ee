/// <summary>
/// Serializable data describing one event: mode, track, laps, a time value, and per-car id, speed
/// and grid arrays.
/// </summary>
[System.Serializable]
public class Challenge
{
	public int game_type;
	public int track_id;
	public int GameLaps;
	public float attack_time;
	public int CarCount;
	public int[] car_id;
	public float[] car_speed;
	public int[] car_grid;
}
