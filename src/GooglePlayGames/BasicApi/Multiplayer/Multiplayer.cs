/*
 * Handler signature for a turn-based match, plus a flag for auto-launching it.
 */
using GooglePlayGames;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
