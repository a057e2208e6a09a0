/*
 * Lists guilds the player can apply to. Both the recommended list and a name search return through
 * ShowList. ShowList marks a guild as enrolled when main.enrollGuildIds holds its id, rebuilds the
 * list and hides the loading overlay that the caller showed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// ギルド検索。開いたときはおすすめのギルドを並べ、名前で検索し直せる。
	/// </summary>
	public class GuildSearchUIView : MonoBehaviour
	{
		[SerializeField] private GuildMain main;
		[SerializeField] private GuildsListGenerator generator;
		[SerializeField] private InputField inputGuildName;
		[SerializeField] private GameObject goNoGuild;

		/// <summary>おすすめのギルドで一覧を作る</summary>
		public void Initialize()
		{
			LoadingManager.Instance.ShowLoading(1);
			GameManager.GetGuild().GetRecommend(ShowList);
		}

		/// <summary>入力したギルド名で検索する</summary>
		public void OnSearch()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading(1);
			// The search request carries only the typed name, under the key "name".
			var datas = new Dictionary<string, object>() { { "name", inputGuildName.text } };
			GameManager.GetGuild().SearchGuild(datas, ShowList);
		}

		private void ShowList(List<GuildData> _datas)
		{
			// 申請済みのギルドには申請済みの印を付ける
			foreach (var data in _datas)
			{
				data.SetHasEnrolled(main.enrollGuildIds.Contains(data.guildId));
			}
			goNoGuild.SetActive(_datas.Count == 0);
			generator.Initialize(_datas);
			generator.Generate();
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>一覧に出ているギルドの申請済みの印を付け直す</summary>
		public void SetHasEnrollForView(GuildData _data, bool _hasEnrolled)
		{
			// Changes the mark on the entry already shown, without fetching again.
			generator.SetHasEnrolled(_data, _hasEnrolled);
		}
	}
}
