// Stand-in for the game-services plug-in (UM_GameServiceManager): signs in at once, keeps scores and achievements in memory, prints them; no network.
using System;
using System.Collections.Generic;
using System.Globalization;

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected;
    /// <summary>
    /// Nothing in this stub raises OnPlayerDisconnected or leaves the CONNECTED state once Connect
    /// has run, unlike the plug-in, which reports a sign-out through this event.
    /// </summary>
    public static event Action OnPlayerDisconnected;

    private UM_ConnectionState m_eState = UM_ConnectionState.UNDEFINED;
    private SortedDictionary<string, long> m_scores = new SortedDictionary<string, long>();
    private SortedDictionary<string, float> m_progress = new SortedDictionary<string, float>();
    private SortedSet<string> m_unlocked = new SortedSet<string>();

    public UM_ConnectionState ConnectionSate { get { return m_eState; } }
    public bool IsConnected { get { return m_eState == UM_ConnectionState.CONNECTED; } }

    internal static void Reset()
    {
        s_instance = null;
        OnPlayerConnected = null;
        OnPlayerDisconnected = null;
    }

    public void Connect()
    {
        m_eState = UM_ConnectionState.CONNECTED;
        if (OnPlayerConnected != null)
            OnPlayerConnected();
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        m_scores[leaderboardId] = score;
        UnityEngine.Debug.Log("GameServices: score " + leaderboardId + " = " + score);
    }

    public UM_Score GetCurrentPlayerScore(string leaderboardId, UM_TimeSpan span, UM_CollectionType collection)
    {
        long score;
        m_scores.TryGetValue(leaderboardId, out score);
        return new UM_Score { LongScore = score };
    }

    public void UnlockAchievement(string achievementId)
    {
        m_unlocked.Add(achievementId);
        UnityEngine.Debug.Log("GameServices: achievement " + achievementId + " unlocked");
    }

    public void IncrementAchievement(string achievementId, float steps)
    {
        m_progress[achievementId] = GetAchievementProgress(achievementId) + steps;
        UnityEngine.Debug.Log("GameServices: achievement " + achievementId + " progress " + Str(m_progress[achievementId]));
    }

    public float GetAchievementProgress(string achievementId)
    {
        float progress;
        m_progress.TryGetValue(achievementId, out progress);
        return progress;
    }

    public void ShowLeaderBoardsUI()
    {
        UnityEngine.Debug.Log("GameServices: leaderboards (" + m_scores.Count + ")");
        foreach (var it in m_scores)
            UnityEngine.Debug.Log("  " + it.Key + " = " + it.Value);
    }

    public void ShowAchievementsUI()
    {
        UnityEngine.Debug.Log("GameServices: achievements (" + (m_unlocked.Count + m_progress.Count) + ")");
        foreach (var it in m_unlocked)
            UnityEngine.Debug.Log("  " + it + " unlocked");
        foreach (var it in m_progress)
            UnityEngine.Debug.Log("  " + it.Key + " progress " + Str(it.Value));
    }

    private static string Str(float value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
}
