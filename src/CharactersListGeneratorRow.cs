/*
 * Shows one row of character icons inside an infinite scroll. On Awake the row registers with its
 * generator and builds one icon per column. UpdateItem then fills the icons from the generator's
 * characters for a given row index, one icon per frame, and hides any icons left over. Clicks and
 * long presses on an icon are passed back to the generator.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Saga.InfiniteScrolls;

namespace Saga
{
	public class CharactersListGeneratorRow : UIBehaviour, InfiniteScrolls.Item
	{
		[SerializeField]
		private CharactersListGenerator	generator;

		[SerializeField]
		private CharacterRawIcon.DefineParts	defineParts	= CharacterRawIcon.DefineParts.BASIC_ICON;

		/// <summary>
		/// One icon per column; icon i shows characters[i] after UpdateItem.
		/// </summary>
		private List<CharacterIcon>	children	= new List<CharacterIcon>();
		private List<Character>		characters	= new List<Character>();

		protected override void Awake()
		{
			base.Awake();
			
			// The generator is a serialized reference and must be assigned, because Initialize
			// reads its column count straight away.
			this.generator.AddRows( this );
			
			// 初期化
			this.Initialize();
		}

		// 初期化（ジェネレーターが持つ列数に調整する）
		public void Initialize()
		{
			int	colCount	= this.generator.GetColumnCount();
			// The loop covers whichever count is larger. With 3 columns and 5 icons, indices 3 and
			// 4 are destroyed. With 5 columns and 3 icons, indices 3 and 4 are created.
			int	count		= Mathf.Max( colCount, this.children.Count );
			for ( int i = 0; i < count; i++ )
			{
				// 余分なら削除する
				if ( colCount <= i && colCount < this.children.Count )
				{
					Object.Destroy( this.children[i].gameObject );
					// Destroy only takes effect later, so the slot is nulled instead of removed.
					// This keeps indices stable during the loop, and the RemoveAll after the loop
					// compacts the list.
					this.children[i]	= null;
					continue;
				}

				if ( i < this.children.Count )
				{
					continue;
				}

				// The prefab is loaded from Resources for each new icon. If it has no
				// CharacterIcon, one is added, so every slot holds one.
				var	go		= Object.Instantiate<GameObject>( Resources.Load<GameObject>( "Common/IconChara" ) );
				var icon	= go.GetComponent<CharacterIcon>();
				if ( icon == null )
				{
					icon	= go.AddComponent<CharacterIcon>();
				}
				// Passing false keeps the icon's local layout instead of its world position.
				icon.transform.SetParent( this.transform, false );	// 親を設定
				icon.notifyClicked	= _chara => this.generator.CallOnClickIcon( _chara );
				icon.longPressedAction	= ( CharacterIcon _charaIcon ) => this.generator.CallOnLongPressIcon( _charaIcon.character );
				icon.ChangeScale( 1.2f );
				this.children.Add( icon );
			}

			this.children.RemoveAll( x => x == null );
		}

		public void UpdateItem( int count )
		{
			this.StartCoroutine( this.UpdateItemCoroutine( count ) );
		}

		private IEnumerator<YieldInstruction> UpdateItemCoroutine( int count )
		{
			// Returns the characters for row index count. This can be fewer than the column count,
			// for example on the last row.
			this.characters	= this.generator.GetsCharacter( count );
			for ( int i = 0; i < this.children.Count; i++ )
			{
				var	child	= this.children[i];
				if ( i < this.characters.Count )
				{
					child.Initialize( this.characters[i], this.defineParts );
					child.gameObject.SetActive( true );
					this.generator.CallOnPostUpdateItem( child, this.characters[i] );
				}
				else
				{
					child.gameObject.SetActive( false );
				}

				// The coroutine runs up to the first yield as soon as it starts. Icon 0 therefore
				// updates in the same frame, icon 1 in the next frame, and so on.
				yield return null;
			}
		}
		
		public CharacterIcon GetItemByCharacterId( int _characterId )
		{
			// Searches every icon in the row, including icons hidden by UpdateItem, and returns
			// null when none matches.
			return this.children.Find( x => x.character.characterId == _characterId );
		}

		public CharacterIcon GetItemByCharacterId( Character _character )
		{
			return this.children.Find( x => x.character.characterId == _character.characterId );
		}
	}
}
