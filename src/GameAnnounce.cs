/*
 * Holds the badge and headline state for menu entries and broadcasts changes through
 * NotificationCenter. Most setters post a global notification carrying the new value, then store
 * it. NextFreeGachaTime and the shop time dictionaries are stored without notifying. OnUpdate
 * compares those stored times with whole seconds since startup and turns on the gacha or shop
 * headline once a time has passed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
public class GameAnnounce
{
	#region Object
	/// <summary>
	/// -1 marks that no free gacha time is pending; OnUpdate acts only on values above zero.
	/// </summary>
	static public int INVALID_NEXT_TIME = -1;
	/// <summary>
	/// キャラ成長の見出し
	/// </summary>
	private bool enableOperationCharacter = false;

	/// <summary>
	/// 召喚の見出し
	/// </summary>
	private bool enableOperationGacha = false;

	/// <summary>
	/// 召喚無料の見出し
	/// </summary>
	private int nextFreeGachaTime = INVALID_NEXT_TIME;
	
	/// <summary>
	/// ミッション(お知らせ)
	/// </summary>
	private int missionCount = 0;

	/// <summary>
	/// プレゼントBOX(ギフト)
	/// </summary>
	private int presentBoxCount = 0;

	/// <summary>
	/// 前回更新日時
	/// </summary>
	private long readTime = 0;

	/// <summary>
	/// 最終更新日時
	/// </summary>
	private long latestTime = 0;

	/// <summary>
	/// レンタル報酬の見出し
	/// </summary>
	private bool enableOperationRentalReward = false;

	/// <summary>
	/// アリーナ報酬の見出し
	/// </summary>
	private bool enableOperationArenaReward = false;

	/// <summary>
	/// ショップの見出し
	/// </summary>
	private bool enableOperationShop = false;

	/// <summary>
	/// ショップ無料の見出し
	/// </summary>
	private Dictionary<int, int> nextShopTimeList = new Dictionary<int, int>();

	/// <summary>
	/// 限定ショップの残り時間
	/// </summary>
	private Dictionary<int, int> limitShopCloseTimeList = new Dictionary<int, int>();

	#endregion Object

	/// <summary>
	/// キャラ強化情報をチェック
	/// </summary>
	public bool CheckEnableCharacterGrow()
	{
		var dictionary = GameManager.Instance.charactersHolder.Gets(false);

		// Assigning through the property posts the notification even when the value has not
		// changed.
		return this.EnableOperationCharacter = dictionary.Any(t => t.Value.IsNotifyBadge ());
	}
	/// <summary>
	/// キャラ成長の見出し
	/// </summary>
	public bool EnableOperationCharacter
	{
		get
		{
			return enableOperationCharacter;
		}
		set
		{
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyEnableOperationCharacter", new object[] { value });
			enableOperationCharacter = value;
		}
	}

	/// <summary>
	/// 召喚の見出し
	/// </summary>
	public bool EnableOperationGacha
	{
		get
		{
			return enableOperationGacha;
		}
		set
		{
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyEnableOperationGacha", new object[] { value });
			enableOperationGacha = value;
		}
	}

	/// <summary>
	/// 召喚無料の見出し
	/// </summary>
	public int NextFreeGachaTime
	{
		get
		{
			return nextFreeGachaTime;
		}
		set
		{
			nextFreeGachaTime = value;
		}
	}

	/// <summary>
	/// ミッション(お知らせ)
	/// </summary>
	public int MissionCount
	{
		get
		{
			return missionCount;
		}
		set
		{
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyEnableOperationMission", new object[] { value });
			missionCount = value;
		}
	}

	/// <summary>
	/// プレゼントBOX(ギフト)
	/// </summary>
	public int PresentBoxCount
	{
		get
		{
			return presentBoxCount;
		}
		set
		{
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyEnableOperationPresentBox", new object[] { value });
			presentBoxCount = value;
		}
	}

	/// <summary>
	/// 前回開封日時と最新通知日時をセットする
	/// </summary>
	public void SetInfoTimestamp(long _read, long _latest = -1)
	{
		readTime = _read;
		// A zero or negative _latest, including the default -1, leaves latestTime as it is.
		// Example: read 100 and latest 150 give IsNewInfo true; a later SetInfoTimestamp(150)
		// makes it false.
		if(0 < _latest ) { latestTime = _latest; }
		Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyEnableOperationInfo", new object[] { IsNewInfo });
	}

	/// <summary>
	/// 新着情報有無
	/// </summary>
	public bool IsNewInfo
	{
		get
		{
			return readTime < latestTime;
		}
	}

	/// <summary>
	/// レンタル報酬の見出し
	/// </summary>
	public bool EnableOperationRentalReward
	{
		get
		{
			return enableOperationRentalReward;
		}
		set
		{
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyEnableOperationRentalReward", new object[] { value });
			enableOperationRentalReward = value;
		}
	}

	/// <summary>
	/// アリーナ報酬の見出し
	/// </summary>
	public bool EnableOperationArenaReward
	{
		get
		{
			return enableOperationArenaReward;
		}
		set
		{
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyEnableOperationArenaReward", new object[] { value });
			enableOperationArenaReward = value;
		}
	}

	/// <summary>
	/// ショップの見出し
	/// </summary>
	public bool EnableOperationShop
	{
		get
		{
			return enableOperationShop;
		}
		set
		{
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyEnableOperationShop", new object[] { value });
			enableOperationShop = value;
		}
	}
	/// <summary>
	/// 無料アイテムが復活する時間リスト
	/// </summary>
	public Dictionary<int,int> NextShopTimeList{
		get{
			return nextShopTimeList;
		}
		set{
			nextShopTimeList = value;
		}
	}
	/// <summary>
	/// 限定ショップが閉まるまでの時間リスト
	/// </summary>
	public Dictionary<int,int> LimitShopCloseTimeList{
		get{
			return limitShopCloseTimeList;
		}
		set{
			limitShopCloseTimeList = value;
		}
	}

	public void OnUpdate()
	{
		// Truncated to whole seconds; the stored free times are compared on this same scale.
		int realtime = (int)Time.realtimeSinceStartup;
		// Example: with nextFreeGachaTime at 300, the headline turns on at realtime 301 and the
		// time is reset to -1, so it fires only once.
		if ( !this.enableOperationGacha
			&& 0 < nextFreeGachaTime 
			&& nextFreeGachaTime < realtime ) {
			EnableOperationGacha = true;
			nextFreeGachaTime = INVALID_NEXT_TIME;
		}

		if(!this.enableOperationShop){
			// Any entry whose time has passed turns the headline on, and its setter posts once for
			// each such entry in that frame. Entries stay in the dictionary.
			foreach(KeyValuePair<int,int> NextShopTime in nextShopTimeList){
				if( NextShopTime.Value < realtime){
					EnableOperationShop = true;
				}
			}
		}
	}
}
}
