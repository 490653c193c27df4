/*
 * Carries a leaderboard reply through protobuf-net: a required integer index for the current user
 * as field 1, and a list of item messages as repeated field 2.
 */
namespace Transport.Messages.Responses.Leaderboards{
    using System.Collections.Generic;
    
    using ProtoBuf;

    [ProtoContract]
    public class LeaderboardResponseMessage
    {
        [ProtoMember(1, IsRequired = true)]
        public int CurrentUserIndex { get; set; }

        // IEnumerable not allowed with Protobuf-net
        [ProtoMember(2)]
        public List<LeaderboardResponseItemMessage> Items
        {
            get { return this.items; }
            set { this.items = value; }
        }
        
        /// <summary>
        /// Starts as an empty list, so Items is not null after either constructor runs; the setter
        /// can still replace it.
        /// </summary>
        private List<LeaderboardResponseItemMessage> items = new List<LeaderboardResponseItemMessage>();

        public LeaderboardResponseMessage()
        {
        }

        public LeaderboardResponseMessage(int currentUserIndex)
        {
            this.CurrentUserIndex = currentUserIndex;
        }
    }
}
