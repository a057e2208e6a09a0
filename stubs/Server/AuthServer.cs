// Stand-in for the game's servers: the auth server (version check, hello, RSA/RC4 key exchange, auth information).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;
using RC4 = Saga.RC4;

namespace StandIn.Server
{
	/// <summary>
	/// One auth connection, as Saga.AuthSession and Saga.Authentication talk to it: the version
	/// check answers the resource address and the web pages; hello is acknowledged; the key
	/// exchange makes a fresh RC4 key and returns it encrypted with the RSA public key the game
	/// sent (PKCS#1 v1.5, as RSAUtils.Decrypt expects); the auth information arrives RC4-encrypted
	/// under that key and is answered with the account (account id and hash RC4-encrypted and
	/// listed in "__enc__"), the player and the game and chat servers' addresses.
	/// </summary>
	public class AuthServer
	{
		private const int SHARED_KEY_SIZE = 16;

		private readonly StandInServers servers;
		private readonly PacketSocket socket;
		private byte[] sharedKey;

		public AuthServer(StandInServers _servers, PacketSocket _socket)
		{
			servers = _servers;
			socket = _socket;
		}

		public Task Run(CancellationToken _stop)
		{
			return socket.Run(Handle, _stop);
		}

		private Task Handle(Dictionary<string, object> _request)
		{
			int type = PacketSocket.PacketType(_request);
			Dictionary<string, object> reply;
			switch (type)
			{
				case PacketConst.PK_AUTH_VERSION_CHECK:
					reply = VersionCheck(_request);
					break;
				case PacketConst.PK_AUTH_HELLO:
					reply = PacketSocket.Reply(_request);
					break;
				case PacketConst.PK_AUTH_KEY_EXCHANGE:
					reply = KeyExchange(_request);
					break;
				case PacketConst.PK_AUTH_INFORMATION:
					reply = AuthInformation(_request);
					break;
				case PacketConst.PK_GENERAL_HEART_BEAT:
					return Task.CompletedTask;
				default:
					servers.Log("auth: packet " + type + " is not an auth request");
					reply = PacketSocket.Reply(_request, StateConst.STATE_PACKET_NOT_IMPLEMENTED);
					break;
			}
			servers.Log("auth: " + type + " -> state " + reply["state_code"]);
			return socket.Send(reply);
		}

		private Dictionary<string, object> VersionCheck(Dictionary<string, object> _request)
		{
			Dictionary<string, object> reply = PacketSocket.Reply(_request);
			reply["res_addr"] = servers.ResourceUrl;
			reply["res_hash"] = servers.Resources.VersionHash;
			AddWebPages(reply);
			return reply;
		}

		private void AddWebPages(Dictionary<string, object> _reply)
		{
			string web = servers.HttpUrl + "/web/saga";
			_reply["information_url"] = web + "/information/top";
			_reply["terms_url"] = web + "/terms/top";
			_reply["terms_ver_url"] = web + "/terms/version";
			_reply["support_url"] = web + "/support/top";
			_reply["help_top_url"] = web + "/help/top";
			_reply["help_detail_url"] = web + "/help/detail";
		}

		private Dictionary<string, object> KeyExchange(Dictionary<string, object> _request)
		{
			string pem = Wire.Str(Wire.Get(_request, "rsa_public_key"));
			if (string.IsNullOrEmpty(pem))
			{
				return PacketSocket.Reply(_request, StateConst.STATE_AUTH_HAS_NO_PUBLICKEY);
			}
			byte[] encrypted;
			try
			{
				using (RSA rsa = RSA.Create())
				{
					rsa.ImportFromPem(pem);
					byte[] key = RandomNumberGenerator.GetBytes(SHARED_KEY_SIZE);
					encrypted = rsa.Encrypt(key, RSAEncryptionPadding.Pkcs1);
					sharedKey = key;
					servers.SharedKey = key;
				}
			}
			catch (Exception ex)
			{
				servers.Log("auth: public key not usable (" + ex.Message + ")");
				return PacketSocket.Reply(_request, StateConst.STATE_AUTH_INVALID_PUBLICKEY);
			}
			Dictionary<string, object> reply = PacketSocket.Reply(_request);
			reply["shared_key"] = Convert.ToBase64String(encrypted);
			return reply;
		}

		private Dictionary<string, object> AuthInformation(Dictionary<string, object> _request)
		{
			if (sharedKey == null)
			{
				return PacketSocket.Reply(_request, StateConst.STATE_AUTH_HAS_NO_PUBLICKEY);
			}
			RC4 rc4 = new RC4();
			rc4.SetKey(sharedKey);

			Dictionary<string, object> info;
			try
			{
				info = Wire.FromJson(rc4.Decrypt(Convert.FromBase64String(Wire.Str(Wire.Get(_request, "__enc__"))))) as Dictionary<string, object>;
			}
			catch (Exception ex)
			{
				servers.Log("auth: auth information not readable (" + ex.Message + ")");
				info = null;
			}
			if (info == null)
			{
				return PacketSocket.Reply(_request, StateConst.STATE_AUTH_FAILED_DECRYPT);
			}

			PlayerState state = servers.State;
			// A device with no account yet (empty id) is given the one player this server keeps;
			// one that names an account must name this one, with its hash.
			string accountId = Wire.Str(Wire.Get(info, "account_id"));
			string hashcode = Wire.Str(Wire.Get(info, "hashcode"));
			if (!string.IsNullOrEmpty(accountId) && string.IsNullOrEmpty(Wire.Str(Wire.Get(info, "ticket_id"))))
			{
				if (accountId != state.AccountId)
				{
					return PacketSocket.Reply(_request, StateConst.STATE_AUTH_INVALID_ACCOUNT_ID);
				}
				if (hashcode != state.Hashcode)
				{
					return PacketSocket.Reply(_request, StateConst.STATE_AUTH_INVALID_HASHCODE);
				}
			}

			Dictionary<string, object> account = state.Section("account");
			Dictionary<string, object> player = state.Section("player");
			Dictionary<string, object> reply = PacketSocket.Reply(_request);

			string encAccountId = Convert.ToBase64String(rc4.Encrypt(state.AccountId));
			state.IssueAccountId(encAccountId);
			reply["account_id"] = encAccountId;
			reply["hashcode"] = Convert.ToBase64String(rc4.Encrypt(state.Hashcode));
			reply["__enc__"] = new List<object>() { "account_id", "hashcode" };
			reply["player_id"] = (long)state.PlayerId;
			reply["player_name"] = Wire.Str(Wire.Get(player, "name"));
			reply["player_level"] = Wire.Long(Wire.Get(player, "level"));
			reply["crystal_num"] = Wire.Long(Wire.Get(player, "gem_free")) + Wire.Long(Wire.Get(player, "gem_paid"));
			reply["create_time"] = Wire.Long(Wire.Get(account, "create_time"));
			reply["time_zone"] = Wire.Str(Wire.Get(account, "time_zone"), Wire.Str(Wire.Get(info, "time_zone")));
			reply["server_area"] = Wire.Str(Wire.Get(account, "server_area"));
			reply["server_addr"] = StandInServers.Host;
			reply["server_port"] = (long)servers.GamePort;
			reply["openfire_addr"] = StandInServers.Host;
			reply["openfire_port"] = (long)servers.ChatPort;
			AddWebPages(reply);
			return reply;
		}
	}
}
