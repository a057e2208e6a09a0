/*
 * Feeds a horizontally scrolling character list. When CharactersMain reports ready, it collects
 * characters that are owned or whose evolution item is held, sorts them, and hands them to
 * sortCharacterIcon with infiniteScroll. It then selects a first character. The selection itself
 * is stored on CharactersMain. Refresh notifications from the view model are forwarded to
 * subscribers. The nested CharacterSort class supplies comparisons; most put owned characters
 * first and break ties with Standard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga.Characters
{
	public class HorizonScrollCharacters : MonoBehaviour, CharactersMain.IReadyListener, CharactersUIViewModel.IRefreshListener
	{
		private CharactersMain mainScript;
		/// <summary>
		/// Reports UNKNOWN until OnReady has supplied mainScript.
		/// </summary>
		public CharactersViewState.ViewState viewState { get { return (mainScript == null) ? CharactersViewState.ViewState.UNKNOWN : mainScript.viewState; } }
		[SerializeField]
		private InfiniteScroll infiniteScroll;
		[SerializeField]
		private Image imageCover;
		[SerializeField]
		private Image imageBase;

		public UISortCharacterIcon sortCharacterIcon;

		public event Action OnSelectedDeleg;
		public event Action OnRefreshDeleg;
		public event Action OnUpdateNotifyBadges;

		/// <summary>
		/// Null until OnReady builds it; the Initialize coroutine waits on this.
		/// </summary>
		private List<Character> selectedCharacters;
		/// <summary>
		/// Reads 0 before OnReady.
		/// </summary>
		public int currentCharacterId { get {return mainScript == null ? 0 : mainScript.currentCharacterId; } }

		/// <summary>
		/// Becomes true once the first selection is settled: at once when no id was saved,
		/// otherwise after restoredAction has scrolled to it. It stays false when the list is
		/// empty.
		/// </summary>
		public bool isDidReady { get; private set; }

		private void Awake()
		{
			StartCoroutine(Initialize());

			isDidReady = false;
		}

		/// <summary>
		/// Cover and base start fully transparent until the detail sprite sheet arrives; the loaded
		/// sprites then come in at full alpha. The loop afterwards only keeps the coroutine alive
		/// until OnReady has built the list.
		/// </summary>
		private IEnumerator Initialize()
		{
			imageCover.color = new Color(1f, 1f, 1f, 0f);
			imageBase.color = new Color(1f, 1f, 1f, 0f);

			string assetPath = ResourceManager.GetCharacterDetailAssetPath();
			ResourceManager.Instance.GetAssetBundle(assetPath, AssetType.SPRITESHEET, false, _pathes =>
			{
				// The bundle may arrive after this component or its images are destroyed; Unity's
				// == reports destroyed objects as null, so they are skipped.
				if (this == null || imageCover == null || imageBase == null)
				{
					return;
				}

				imageCover.sprite = ResourceManager.Instance.FetchCharacterDetailSprite("img_chara_frame_01");
				imageBase.sprite = ResourceManager.Instance.FetchCharacterDetailSprite("btn_detail");
				imageCover.color = new Color(1f, 1f, 1f, 1f);
				imageBase.color = new Color(1f, 1f, 1f, 1f);
			});

			while (this.selectedCharacters == null)
			{
				yield return null;
			}
		}

		/// <summary>
		/// sortCharacterIcon is initialized before OnSelect because OnSelect may initialize
		/// infiniteScroll with the list count.
		/// </summary>
		void CharactersMain.IReadyListener.OnReady(CharactersMain _mainScript)
		{
			mainScript = _mainScript;

			selectedCharacters = SelectShowCharactersList();
			sortCharacterIcon.Initialize(this, infiniteScroll, selectedCharacters);

			// With an empty list nothing is selected, the scroll is left uninitialized and
			// isDidReady stays false.
			if (0 < selectedCharacters.Count)
			{
				// An id of 0 means nothing was chosen yet, so the first character in sorted order
				// is taken.
				if (mainScript.currentCharacterId == 0)
				{
					OnSelect(selectedCharacters[0].characterId);
					sortCharacterIcon.ActSort();
					isDidReady = true;
				}
				else
				{
					OnSelect(mainScript.currentCharacterId);
					sortCharacterIcon.ActSort();

					mainScript.restoredAction += () =>
					{
						var characeter = GameManager.Instance.charactersHolder.Get(mainScript.currentCharacterId, false);
						// The negated list index is passed, e.g. index 3 gives -3. A character
						// missing from the list has IndexOf -1 and gives 1.
						infiniteScroll.ShowLatestItem(-selectedCharacters.IndexOf(characeter));
						isDidReady = true;
					};
				}
			}
		}

		/// <summary>
		/// Keeps characters that are owned, or whose evolution item is held with an amount above 0.
		/// The result is sorted with DefaultEvent.
		/// </summary>
		private List<Character> SelectShowCharactersList()
		{
			var dic = GameManager.Instance.charactersHolder.Gets(false, Character.STATIC_EVENT_ID);
			var selectedCharacters = new List<Character>(dic.Values);

			selectedCharacters = selectedCharacters.FindAll(_chara =>
			{
				var evoItemId = _chara.GetEvolutionItemId();
				// Has is checked before Get, so an item is read only when the holder has it; owned
				// characters skip the item check entirely.
				return _chara.Has || (GameManager.Instance.itemHolder.Has(evoItemId) && GameManager.Instance.itemHolder.Get(evoItemId).amount > 0);
			});

			selectedCharacters.Sort(CharacterSort.DefaultEvent);

			return selectedCharacters;
		}

		/// <summary>
		/// Does no range check: count must be within 0 to selectedCharacters.Count - 1.
		/// </summary>
		public Character GetCharacterAt(int count)
		{
			return selectedCharacters[count];
		}

		/// <summary>
		/// Every selection drops all OnRefreshDeleg subscribers, so they must subscribe again
		/// afterwards. The first call initializes the scroll; later calls fire OnSelectedDeleg once
		/// and then clear it.
		/// </summary>
		public void OnSelect(int _characterId)
		{
			OnRefreshDeleg = null;
			mainScript.SetCharacterId(_characterId);

			if (!infiniteScroll.isInitialized)
			{
				infiniteScroll.Initialize(selectedCharacters.Count);
			}
			else
			{
				if (OnSelectedDeleg != null)
				{
					OnSelectedDeleg();
					OnSelectedDeleg = null;
				}
			}
		}

		/// <summary>
		/// Both arguments are ignored. Unlike OnSelectedDeleg, subscribers here are kept after
		/// firing.
		/// </summary>
		public void OnRefresh(int _characterId, CharactersUIViewModel.RefreshOption _option)
		{
			if (OnRefreshDeleg != null)
			{
				OnRefreshDeleg();
			}

			if (OnUpdateNotifyBadges != null)
			{
				OnUpdateNotifyBadges();
			}
		}

		static public class CharacterSort
		{
			/// <summary>
			/// Owned pairs use Standard. CheckNotHas puts the owned one first, and a pair where
			/// neither is owned also falls back to Standard.
			/// </summary>
			static public int Default(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return Standard(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			/// <summary>
			/// Each key is _b minus _a, so the character with the larger ToInt value sorts first.
			/// E.g. if only _a is limited, 0 - 1 = -1 puts _a first. Limited characters come before
			/// disabled ones, and level decides the rest.
			/// </summary>
			static public int DefaultEvent(Character _a, Character _b)
			{
				int ret;

				ret = _b.IsLimitedCharacter(Character.STATIC_EVENT_ID).ToInt() - _a.IsLimitedCharacter(Character.STATIC_EVENT_ID).ToInt();
				if (ret != 0)
				{
					return ret;
				}

				ret = _b.IsDisabled.ToInt() - _a.IsDisabled.ToInt();
				if (ret != 0)
				{
					return ret;
				}

				return Level(_a, _b);
			}

			/// <summary>
			/// Owned pairs are ordered by level, highest first; other pairs go through CheckNotHas.
			/// </summary>
			static public int Level(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareLevel(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int Rarity(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareStar(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int Grade(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareGrade(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int TotalPower(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareTotalPower(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int PhysicalAttack(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return ComparePhysicalAttack(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int PhysicalDefence(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return ComparePhysicalDefence(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int MagicAttack(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareMagicAttack(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int MagicDefence(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareMagicDefence(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int Agility(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareAgility(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int Hp(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareHp(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int Hit(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareHit(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int Dodge(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareDodge(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int FormationType(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareFormationType(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			static public int UltimeteSkillId(Character _a, Character _b)
			{
				if (_a.Has && _b.Has)
				{
					return CompareUltimeteSkillId(_a, _b);
				}

				return CheckNotHas(_a, _b);
			}

			/// <summary>
			/// Only the sign matters: -1 when only _a is owned, 1 when only _b is. When neither is
			/// owned, it falls back to Standard.
			/// </summary>
			static private int CheckNotHas(Character _a, Character _b)
			{
				if (!_a.Has && !_b.Has)
				{
					return Standard(_a, _b);
				}

				if (_a.Has)
				{
					return -1;
				}

				return 1;
			}

			/// <summary>
			/// Orders by level, star and grade, each highest first, then by characterId lowest
			/// first. E.g. levels 40 and 35 give 35 - 40 = -5, putting the level-40 character
			/// first.
			/// </summary>
			static public int Standard(Character _a, Character _b)
			{
				if (_a.level != _b.level)
				{
					return _b.level - _a.level;
				}

				if (_a.star != _b.star)  //レアリティが高い
				{
					return _b.star - _a.star;
				}

				if (_a.grade != _b.grade)
				{
					return _b.grade - _a.grade;
				}

				return _a.characterId - _b.characterId;
			}

			static private int CompareId(Character _a, Character _b)
			{
				return _a.characterId - _b.characterId;
			}			

			/// <summary>
			/// Unlike the other keys, type sorts ascending by its integer value.
			/// </summary>
			static private int CompareFormationType(Character _a, Character _b)
			{
				if (_a.type != _b.type)
				{
					return (int)_a.type - (int)_b.type;
				}

				return Standard(_a, _b);
			}

			/// <summary>
			/// Higher ultimate skill ids come first.
			/// </summary>
			static private int CompareUltimeteSkillId(Character _a, Character _b)
			{
				if (_a.ultimeteSkillId != _b.ultimeteSkillId)
				{
					return _b.ultimeteSkillId - _a.ultimeteSkillId;
				}

				return Standard(_a, _b);
			}

			static private int CompareLevel(Character _a, Character _b)  //レベル
			{
				if (_a.level != _b.level)
				{
					return _b.level - _a.level;
				}

				return Standard(_a, _b);
			}

			static private int CompareStar(Character _a, Character _b)  //レアリティ
			{
				if (_a.star != _b.star)
				{
					return _b.star - _a.star;
				}

				return Standard(_a, _b);
			}

			static private int CompareGrade(Character _a, Character _b)  //グレード
			{
				if (_a.grade != _b.grade)
				{
					return _b.grade - _a.grade;
				}

				return Standard(_a, _b);
			}

			/// <summary>
			/// Each stat comparison from here on sorts highest first and defers ties to Standard.
			/// </summary>
			static private int CompareTotalPower(Character _a, Character _b)  //総合力
			{
				if (_a.totalPower != _b.totalPower)
				{
					return _b.totalPower - _a.totalPower;
				}

				return Standard(_a, _b);
			}

			static private int ComparePhysicalAttack(Character _a, Character _b)  //物理攻撃力
			{
				if (_a.physicalAttack != _b.physicalAttack)
				{
					return _b.physicalAttack - _a.physicalAttack;
				}

				return Standard(_a, _b);
			}

			static private int ComparePhysicalDefence(Character _a, Character _b)  //物理防御力
			{
				if (_a.physicalDefense != _b.physicalDefense)
				{
					return _b.physicalDefense - _a.physicalDefense;
				}

				return Standard(_a, _b);
			}

			static private int CompareMagicAttack(Character _a, Character _b)  //魔法攻撃力
			{
				if (_a.magicAttack != _b.magicAttack)
				{
					return _b.magicAttack - _a.magicAttack;
				}

				return Standard(_a, _b);
			}

			static private int CompareMagicDefence(Character _a, Character _b)  //魔法防御力
			{
				if (_a.magicDefense != _b.magicDefense)
				{
					return _b.magicDefense - _a.magicDefense;
				}

				return Standard(_a, _b);
			}

			static private int CompareAgility(Character _a, Character _b)  //素早さ
			{
				if (_a.agility != _b.agility)
				{
					return _b.agility - _a.agility;
				}

				return Standard(_a, _b);
			}

			static private int CompareHp(Character _a, Character _b)  //体力
			{
				if (_a.hp != _b.hp)
				{
					return _b.hp - _a.hp;
				}

				return Standard(_a, _b);
			}

			static private int CompareHit(Character _a, Character _b)  //命中
			{
				if (_a.hit != _b.hit)
				{
					return _b.hit - _a.hit;
				}

				return Standard(_a, _b);
			}

			/// <summary>
			/// Dodge follows the same pattern as the stat comparisons above.
			/// </summary>
			static private int CompareDodge(Character _a, Character _b)  //回避
			{
				if (_a.dodge != _b.dodge)
				{
					return _b.dodge - _a.dodge;
				}

				return Standard(_a, _b);
			}
		}
	}
}
