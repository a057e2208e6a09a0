/*
 * Turns a list of characters into rows of an InfiniteScroll, colCount characters per row.
 * Initialize copies the master list, taken from the game's character holder when none is given,
 * and sizes this rect to its parent. Generate stores the column count and starts a coroutine that
 * resets existing rows, sets the scroll's row count and scrolls to the start once it is ready.
 * Rows register through AddRows and pull their characters with GetsCharacter. Icon clicks, long
 * presses and updates are forwarded to this class's events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;


namespace Saga
{
	public class CharactersListGenerator : MonoBehaviour
	{
		private List<CharactersListGeneratorRow> rowsList = new List<CharactersListGeneratorRow>();

		[SerializeField] private InfiniteScroll infiniteScroll;
		private RectTransform rectTransform;
		/// <summary>
		/// The list handed to Initialize; characters is rebuilt from it by InitializeList.
		/// </summary>
		private List<Character> __charactersMaster__;
		private List<Character> characters;
		private int colCount;
		private bool isInitialized = false;


		public bool isDoneInitializeCoroutine()
		{
			return infiniteScroll.isDoneInitializeCoroutine;
		}

		public void Initialize(List<Character> _characters = null)
		{
			rectTransform = transform as RectTransform;

			if (_characters == null)
			{
				_characters = new List<Character>();

				var source = GameManager.Instance.charactersHolder.Gets();
				foreach (var c in source)
				{
					_characters.Add(c.Value);
				}
			}
			// masterを保持
			SetMaster(_characters);

			// このInitialize()を呼ぶ前からListを保持しているかもしれないし、そうじゃないかもしれないから、ListをInitializeする。
			// characters自体の参照を変えたくないので、次の行では使わない
			InitializeList();

			// Parentに合わせる
			FitParent();

			isInitialized = true;
		}

		/// <summary>
		/// colCount is stored before StartCoroutine, because the coroutine runs up to its first
		/// yield at once and divides by it.
		/// </summary>
		public void Generate(int _colCount)
		{
			if (isInitialized)
			{
				FitParent();
			}
			else
			{
				Initialize();
			}

			colCount = _colCount;
			StartCoroutine(GenerateCroutine());
		}

		/// <summary>
		/// With 23 characters and 5 columns, 23 / 5 = 4.6 rounds up to 5 rows.
		/// </summary>
		private IEnumerator GenerateCroutine()
		{
			// 以前のデータがあるなら
			if (infiniteScroll.isInitialized)
			{
				RowsInitialize();

				// 初期化
				infiniteScroll.ResetData();
			}
			// rowは(データのCount / 列の数)行で、Mathf.CeilToIntで切り上げる
			infiniteScroll.Initialize(Mathf.CeilToInt((float) characters.Count / (float) colCount), 0);

			while (!infiniteScroll.isDoneInitializeCoroutine)
			{
				yield return null;
			}
			infiniteScroll.ShowLatestItem(0, 1);
		}

		private void RowsInitialize()
		{
			foreach (var item in rowsList)
			{
				item.Initialize();
			}
		}

		private void SetMaster(List<Character> _characters)
		{
			__charactersMaster__ = _characters;
		}

		private void FitParent()
		{
			var parentRT = transform.parent.transform as RectTransform;
			// Needs a RectTransform parent; this rect takes the parent's current width and height.
			rectTransform.sizeDelta = new Vector2(parentRT.rect.width, parentRT.rect.height);
		}

		// キャラクター固有IDでIcon取得
		public CharacterIcon GetListItemByUniqueId(int _characterId)
		{
			CharacterIcon icon = null;

			for (int i = 0; i < rowsList.Count; i++)
			{
				icon = rowsList[i].GetItemByCharacterId(_characterId);

				if (icon != null)
					break;
			}

			return icon;
		}

		// CharacterでIcon取得
		public CharacterIcon GetListItemByEquipment(Character _character)
		{
			CharacterIcon icon = null;

			for (int i = 0; i < rowsList.Count; i++)
			{
				icon = rowsList[i].GetItemByCharacterId(_character);

				if (icon != null)
					break;
			}

			return icon;
		}

		public event Action<Character> onClick;
		public event Action<Character> onLongPress;
		public event Action<Character> onPostUpdateItem;

		public void AddRows(CharactersListGeneratorRow _row)
		{
			// 行が重複しない為のチェック
			if (rowsList.IndexOf(_row) != -1)
				return;

			rowsList.Add(_row);
		}

		public int GetColumnCount()
		{
			return colCount;
		}

		public void CallOnClickIcon(Character _character)
		{
			if (onClick == null)
				return;

			onClick.Invoke(_character);
		}

		public void CallOnLongPressIcon(Character _character)
		{
			if (onLongPress == null)
				return;

			onLongPress.Invoke(_character);
		}

		/// <summary>
		/// The icon argument is not forwarded; handlers receive only the character.
		/// </summary>
		public void CallOnPostUpdateItem(CharacterIcon _icon, Character _character)
		{
			if (onPostUpdateItem == null)
				return;

			onPostUpdateItem.Invoke(_character);
		}

		// indexから始まる列数分のCharacterを返す。nullは**含まない**
		public List<Character> GetsCharacter(int _rowCount)
		{
			var result = new List<Character>();

			// 指定の行からcolCount(列数)分ずらして開始し、配列数＜要素数(characterCount)までループ
			for (int i = _rowCount * colCount; i < (_rowCount * colCount) + colCount; i++)
			{
				// characterが途中で足りなくなった時の為の処理
				if (i < characters.Count)
					result.Add(characters[i]);
			}
			return result;
		}

		public void InitializeList()
		{
			// A new list with the same elements, so changes to characters do not alter the master
			// list.
			characters = new List<Character>(__charactersMaster__);
		}

		public Transform GetScrollContens()
		{
			return infiniteScroll.transform;
		}
	}
}
