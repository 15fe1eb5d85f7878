namespace GooglePlayGames.BasicApi
{
    using System;
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Delegate when an invitation is received from another player. Add the
    /// function to Your IRealTimeMultiplayerListener implementation
    /// </summary>
    /// <param name="invitation">Information about the invitation</param>
    /// <param name="shouldAutoAccept">Indicates of the Invitation should be auto
    /// accepted. Occurs when the user starts the game from an automatch in the
    /// turn based flow.</param>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
