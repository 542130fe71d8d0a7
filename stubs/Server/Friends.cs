// Stand-in for the game's server (not available here): Facebook login, friends, friend status and challenges.
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	public partial class PoolServer
	{
		User FacebookLogin(Conn conn, string uid, JsonNode body)
		{
			string hash;
			if (!LoginHashes.TryGetValue(uid, out hash) || hash != S(body, "secret")) { Send(conn, 1000, "login", new JsonObject(), 1); return null; }
			User u = Find(uid);
			JsonNode fb = body["facebookData"];
			bool hasData = fb is JsonObject && S(fb, "firstName") != null;
			if (u == null && !hasData) { Send(conn, 1000, "login", new JsonObject(), 2); return null; }
			if (u == null)
			{
				u = new User { id = uid, name = S(body, "name") ?? S(fb, "firstName"), userType = USER_FACEBOOK };
				Users[uid] = u;
				foreach (User other in Users.Values) other.notInstalled.RemoveAll(n => (string)n["uid"] == uid);
			}
			if (!hasData) return u;
			if (S(fb, "locale") != null) u.language = S(fb, "locale");
			u.notInstalled.Clear();
			foreach (JsonNode f in fb["installedFriends"]?.AsArray() ?? new JsonArray())
			{
				string id = S(f, "id");
				User friend = Find(id);
				if (friend != null && friend != u)
				{
					u.friends.Add(id); u.fbFriends.Add(id);
					friend.friends.Add(uid); friend.fbFriends.Add(uid);
				}
				else if (friend == null && id != null)
					u.notInstalled.Add(new JsonObject { ["uid"] = id, ["name"] = S(f, "name") ?? id, ["level"] = 1, ["online"] = false, ["fType"] = true, ["isInstalled"] = false });
			}
			return u;
		}

		void FriendStatus(User u)
		{
			JsonObject status = new JsonObject { ["userId"] = u.id, ["isInTable"] = u.table != null, ["online"] = u.online, ["isAvailForChallenge"] = u.online && u.table == null };
			foreach (string id in u.friends) Send(Find(id), 3005, "friendStatusChange", (JsonObject)status.DeepClone());
		}

		void FriendRequest(User u, string targetId)
		{
			User target = Find(targetId);
			if (target == null || target == u || u.friends.Contains(targetId)) { Send(u, 3006, "friendRequest", new JsonObject { ["userId"] = targetId }, 1); return; }
			Send(target, 3006, "friendRequest", new JsonObject { ["userId"] = u.id, ["user"] = FriendJson(u, target) });
		}

		void FriendRespond(User u, string requesterId, bool result)
		{
			User requester = Find(requesterId);
			if (requester == null) return;
			if (result) { u.friends.Add(requesterId); requester.friends.Add(u.id); }
			Send(requester, 3008, "friendRespond", new JsonObject { ["userId"] = u.id, ["user"] = FriendJson(u, requester), ["result"] = result });
			if (result) Send(u, 3008, "friendRespond", new JsonObject { ["userId"] = requesterId, ["user"] = FriendJson(requester, u), ["result"] = true }); // the accepter's list shows the new friend too
		}

		void FriendDelete(User u, string targetId)
		{
			User target = Find(targetId);
			if (target == null || !u.friends.Remove(targetId)) { Send(u, 3007, "friendDelete", new JsonObject { ["userId"] = targetId }, 1); return; }
			target.friends.Remove(u.id); u.fbFriends.Remove(targetId); target.fbFriends.Remove(u.id);
			Send(u, 3007, "friendDelete", new JsonObject { ["userId"] = targetId });
			Send(target, 3007, "friendDelete", new JsonObject { ["userId"] = u.id });
		}

		void ChallengeRequest(User u, string targetId)
		{
			User target = Find(targetId);
			bool ok = target != null && target.online && target.table == null && u.table == null && target != u;
			JsonObject request = new JsonObject { ["requestFrom"] = UserJson(u), ["requestTo"] = target != null ? UserJson(target) : null, ["time"] = 30 };
			if (ok) { target.challengeFrom = u.id; Send(target, 1021, "challengeRequest", (JsonObject)request.DeepClone()); }
			Send(u, 1021, "challengeRequest", request, ok ? 0 : 1);
		}

		void ChallengeResponse(User u, int answer)
		{
			User from = Find(u.challengeFrom);
			u.challengeFrom = null;
			if (from == null || !from.online) return;
			JsonObject response = new JsonObject { ["answer"] = answer, ["requestTo"] = UserJson(u), ["requestFrom"] = UserJson(from) };
			Send(from, 1022, "challengeResponse", response); Send(u, 1022, "challengeResponse", (JsonObject)response.DeepClone());
			if (answer == 1 && from.table == null && u.table == null) MakeTable(from, u, -1, 0, RULE_NORMAL);
		}
	}
}
