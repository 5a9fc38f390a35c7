using System;

namespace LorleMex
{
    // A game of the profile's history, as the daily events read it: what was played (gp) and when (UTC).
    public class SessionHistoryItemV0
    {
        public GamePropertySnapshotV0 gp;
        public DateTime Time;

        /// <summary>
        /// A null session converts to null instead of an empty item, so a missing entry stays
        /// missing.
        /// </summary>
        public static implicit operator SessionHistoryItemV0(ProfileV0.GamePlayedSession session)
        {
            if (session == null)
            {
                return null;
            }
            SessionHistoryItemV0 item = new SessionHistoryItemV0();
            item.gp = session.gp;
            item.Time = session.Time;
            return item;
        }
    }
}
