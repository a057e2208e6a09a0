/*
 * Shows one row of GuildIcons in the emblem scroll. On Awake the row registers with its generator
 * and clones baseObject once per column. Initialize can run again to grow or shrink the row to the
 * current column count. UpdateItem fetches the ids for its row index from the generator, according
 * to the generator's type. It fills the icons with equipment or skill ids, hides the icons left
 * over, and reports each filled icon to the generator. Clicks on an icon go to the generator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Saga.InfiniteScrolls;

namespace Saga
{
	public class EmblemListGeneratorRow : UIBehaviour, InfiniteScrolls.Item
	{
		[SerializeField]
		private EmblemListGenerator	generator;

		[SerializeField]
		private GuildIcon				baseObject;

		/// <summary>
		/// One icon per column; icon i shows id i of the row's slice.
		/// </summary>
		private List<GuildIcon>		children	= new List<GuildIcon>();
		private List<int> equipments = new List<int>();
		private List<int> skills = new List<int>();

	    private RectTransform rectTransform;

		void Awake()
		{
	        this.rectTransform = this.transform as RectTransform;
			this.generator.AddRows( this );
			
			// 初期化
			this.Initialize();
		}

		// 初期化（ジェネレーターが持つ列数に調整する）
		public void Initialize()
		{
			int	colCount	= this.generator.GetColumnCount();
			// With 2 columns and 4 icons, indices 2 and 3 are destroyed. With 4 columns and 2
			// icons, indices 2 and 3 are cloned.
			int	count		= Mathf.Max( colCount, this.children.Count );
			for ( int i = 0; i < count; i++ )
			{
				// 余分なら削除する
				if ( colCount <= i && colCount < this.children.Count )
				{
					Object.Destroy( this.children[i].gameObject );
					// The slot is nulled instead of removed so indices stay valid in the loop, and
					// RemoveAll compacts the list afterwards.
					this.children[i]	= null;
					continue;
				}

				if ( i < this.children.Count )
				{
					continue;
				}
				
				// Each icon is a clone of the serialized template, and the template itself is left
				// as it is.
				var	icon	= Object.Instantiate<GuildIcon>( this.baseObject );
				icon.transform.SetParent( this.transform, false );	// 親を設定
				icon.notifyClickedIcon	= _icon => this.generator.CallOnClickIcon( _icon );
				this.children.Add( icon );
			}

			this.children.RemoveAll( x => x == null );
		}
		
		public void UpdateItem( int count )
		{
	        if( this.generator.type == EmblemListGenerator.Type.EQUIPMENT )
	        {
	            this.equipments = this.generator.GetsEquipment( count );
	            for ( int i = 0; i < this.children.Count; i++ )
	            {
	                var	child	= this.children[i];
	                if ( i < this.equipments.Count )
	                {
	                    // In equipment mode the id goes in the first argument and the skill slot
	                    // gets null.
	                    child.Initialize( this.equipments[i], null );
	                    child.transform.gameObject.SetActive( true );
	                    this.generator.CallOnPostUpdateItem( child );
	                }
	                else
	                {
	                    child.transform.gameObject.SetActive( false );
	                }
	            }
	            
	            // The row is made active after it is filled, so it shows even if it was inactive
	            // before.
	            this.gameObject.SetActive( true );

	        }
	        else
	        {
	            this.skills = this.generator.GetsSkill( count );
	            for ( int i = 0; i < this.children.Count; i++ )
	            {
	                var	child	= this.children[i];
	                if ( i < this.skills.Count )
	                {
	                    // In skill mode the equipment slot gets null and the id goes in the second
	                    // argument.
	                    child.Initialize( null, this.skills[i] );
	                    child.transform.gameObject.SetActive( true );
	                    this.generator.CallOnPostUpdateItem( child );
	                }
	                else
	                {
	                    child.transform.gameObject.SetActive( false );
	                }
	            }
	            this.gameObject.SetActive( true );

	        }
		}
	}
}
