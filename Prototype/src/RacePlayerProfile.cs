/// <summary>
/// One racer as the race registry keeps it for the end-of-race leaderboard.
/// </summary>
public class RacePlayerProfile
{
    public string pid;
    public string name;
    public float raceTime;
    public bool isRaceFinished;
    public bool hasLeftRace;
}
