// Stand-in for the Google Play Games plug-in (its service can't be had here): a social platform that counts the
// steps of incremental achievements in memory beside the progress it keeps as Unity's local platform does.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : LocalPlatform
    {
        readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        public static PlayGamesPlatform Activate()
        {
            var platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }

        public void IncrementAchievement(string achievementID, int stepsToIncrement, Action<bool> callback)
        {
            steps[achievementID] = (steps.TryGetValue(achievementID, out var s) ? s : 0) + stepsToIncrement;
            Debug.Log("[PlayGamesPlatform] " + achievementID + " at " + steps[achievementID] + " steps");
            callback(true);
        }
    }
}
