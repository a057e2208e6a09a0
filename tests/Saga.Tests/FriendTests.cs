using System.Collections.Generic;
using System.IO;
using StandIn.Server;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The friend list reached from the home screen against the stand-in servers: the server's
	/// players in the follow list, a search, a follow that the counts follow, and the rental slots' reward.
	/// </summary>
	public class FriendTests : IClassFixture<World>
	{
		[Fact]
		public void FriendListShowsTheServersPlayersAndAFollowFromASearchCountsUp()
		{
			using (StandInServers servers = StartPathTests.Home("friend"))
			{
				// the count the game read at login is the player's own, which the follow button checks
				Player player = GameManager.GetPlayer();
				Assert.Equal(new[] { 2, 50 }, new[] { player.followNum, player.followLimit });

				FriendsHolder friends = GameManager.Instance.friendsHolder;
				SagaPlayer.Program.Call("SceneManager", "LoadScene", new[] { "FRIEND_LIST" });
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "FriendList" && friends.IsInitializedFollows(), 30));
				Assert.Equal(new long[] { 20001, 20002 }, new List<long>(friends.GetFriends().Keys).ToArray());

				friends.SetSearchPlayerName("dal");
				friends.GetSearchFromServer(1);
				Assert.True(StartPathTests.Until(() => friends.IsInitializedSearches(), 10));
				OtherPlayer found = Assert.Single(friends.GetSearches()).Value;
				Assert.Equal("Dalia", found.name);

				FriendRequester requester = GameManager.GetFriendRequester();
				requester.SendFollow(found);
				Assert.True(StartPathTests.Until(() => !requester.waiting, 10));
				Assert.True(found.state.follow);
				Assert.Equal(3, player.followNum);
				Assert.Equal(3, friends.countFollow);

				// the rental tab: the player's slot and the locked one; the slot's reward taken (1306) leaves it 0
				SagaPlayer.Program.Execute("tap toggleRental", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("RentalLockNode_2/QuestButton") != null, 10), StartPathTests.Scene());
				SagaPlayer.Program.Execute("tap RentalCharaNode_1/RewardButton", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("RentalCharaNode_1/Amount/Num \"0\""), 10), StartPathTests.Scene());
				Assert.Contains("RewardRentalNum \"20\"", StartPathTests.Scene());
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
