// Stand-in for the Prime31 Play Game Services plug-in: local sign-in, best scores per leaderboard
// and achievement steps, all kept in memory and printed.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GPGManager
    {
        public static event Action<string> reloadDataForKeySucceededEvent = delegate { };
        public static event Action<string> authenticationFailedEvent = delegate { };
        public static event Action<string> authenticationSucceededEvent = delegate { };
        public static event Action userSignedOutEvent = delegate { };

        internal static void RaiseAuthenticationFailed(string message) { authenticationFailedEvent(message); }
        internal static void RaiseAuthenticationSucceeded(string playerId) { authenticationSucceededEvent(playerId); }
        internal static void RaiseUserSignedOut() { userSignedOutEvent(); }
    }

    public class GPGAchievementMetadata
    {
        public string achievementId;
        public string name;
        public int completedSteps;
        public int numberOfSteps;
    }

    public static class PlayGameServices
    {
        static bool signedIn;
        static string failNextMessage;
        static Dictionary<string, long> bestScores = new Dictionary<string, long>();
        static Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
        static HashSet<string> unlockedAchievements = new HashSet<string>();
        // Achievement ids in the order they were first touched.
        static List<string> achievementOrder = new List<string>();

        // Only tests call this: the next authenticate() fails with this message.
        public static void FailNextAuthentication(string message)
        {
            failNextMessage = message ?? string.Empty;
        }

        /// <summary>
        /// Sign-in completes inside this call and fails only after FailNextAuthentication; the real
        /// plug-in signs in against Google's servers and reports later through GPGManager's events.
        /// </summary>
        public static void authenticate()
        {
            if (failNextMessage != null)
            {
                string message = failNextMessage;
                failNextMessage = null;
                signedIn = false;
                Console.WriteLine("[play games] sign-in failed: " + message);
                GPGManager.RaiseAuthenticationFailed(message);
                return;
            }
            signedIn = true;
            Console.WriteLine("[play games] signed in as local_player");
            GPGManager.RaiseAuthenticationSucceeded("local_player");
        }

        public static bool isSignedIn()
        {
            return signedIn;
        }

        public static void signOut()
        {
            signedIn = false;
            Console.WriteLine("[play games] signed out");
            GPGManager.RaiseUserSignedOut();
        }

        public static void submitScore(string leaderboardId, long score, string metadata)
        {
            long best;
            if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
            {
                best = score;
                bestScores[leaderboardId] = best;
            }
            Console.WriteLine("[play games] score " + score + " submitted to " + leaderboardId + " (best " + best + ")");
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
            Touch(achievementId);
            // Steps add up with no limit and never unlock the achievement, whereas on the real
            // service reaching the total unlocks it.
            achievementSteps[achievementId] += numSteps;
            Console.WriteLine("[play games] achievement " + achievementId + " +" + numSteps + " steps (now " + achievementSteps[achievementId] + ")");
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            Touch(achievementId);
            unlockedAchievements.Add(achievementId);
            Console.WriteLine("[play games] achievement " + achievementId + " unlocked");
        }

        /// <summary>
        /// Lists only the achievements touched in this run, with numberOfSteps 0 for any not
        /// unlocked; the real plug-in returns metadata for all of the game's achievements.
        /// </summary>
        public static List<GPGAchievementMetadata> getAllAchievementMetadata()
        {
            List<GPGAchievementMetadata> list = new List<GPGAchievementMetadata>();
            foreach (string id in achievementOrder)
            {
                list.Add(MetadataFor(id));
            }
            return list;
        }

        public static void showLeaderboard(string leaderboardId)
        {
            long best;
            if (bestScores.TryGetValue(leaderboardId, out best))
                Console.WriteLine("[play games] leaderboard " + leaderboardId + ": best score " + best);
            else
                Console.WriteLine("[play games] leaderboard " + leaderboardId + ": no score yet");
        }

        public static void showAchievements()
        {
            Console.WriteLine("[play games] achievements (" + achievementOrder.Count + ")");
            foreach (string id in achievementOrder)
            {
                GPGAchievementMetadata meta = MetadataFor(id);
                if (unlockedAchievements.Contains(id))
                    Console.WriteLine("[play games]   " + id + ": unlocked (" + meta.completedSteps + "/" + meta.numberOfSteps + " steps)");
                else
                    Console.WriteLine("[play games]   " + id + ": " + meta.completedSteps + " steps");
            }
        }

        static void Touch(string achievementId)
        {
            if (!achievementSteps.ContainsKey(achievementId))
            {
                achievementSteps[achievementId] = 0;
                achievementOrder.Add(achievementId);
            }
        }

        static GPGAchievementMetadata MetadataFor(string id)
        {
            int steps;
            achievementSteps.TryGetValue(id, out steps);
            GPGAchievementMetadata meta = new GPGAchievementMetadata();
            meta.achievementId = id;
            meta.name = id;
            if (unlockedAchievements.Contains(id))
            {
                // An unlocked achievement is complete: 1 of 1 (or all its steps if it was also incremented).
                meta.numberOfSteps = Math.Max(1, steps);
                meta.completedSteps = meta.numberOfSteps;
            }
            else
            {
                // The total of an incremental achievement is unknown here.
                meta.completedSteps = steps;
                meta.numberOfSteps = 0;
            }
            return meta;
        }
    }
}
