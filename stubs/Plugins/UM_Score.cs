// Stand-in for the game-services plug-in's score (UM_Score): the value kept for a leaderboard.
public class UM_Score
{
    public long LongScore;
}
