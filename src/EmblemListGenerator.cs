/*
 * Drives an infinite scroll of emblem rows that holds either equipment ids or skill ids, depending
 * on type. Initialize stores the ids in the master list for the current type, copies them into a
 * working list and can size the list to its parent. Generate sets the column count and starts a
 * coroutine. If the scroll already ran, the coroutine re-initializes the registered rows and
 * resets the data. It then initializes the scroll with one row per colCount ids, waits for that to
 * finish and shows the latest item. Rows register through AddRows, pull their ids through
 * GetsEquipment or GetsSkill, and report clicks through the CallOn methods. type must be set
 * before Initialize and kept afterwards, because only that type's lists are filled.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Saga;
using UnityEngine.UI;
using Saga.InfiniteScrolls;

namespace Saga
{
	public class EmblemListGenerator : MonoBehaviour
	{
		/// <summary>
		/// These events are raised through the CallOn methods, which do nothing when there is no
		/// subscriber.
		/// </summary>
		public event Action<GuildIcon> onClick;
		public event Action<GuildIcon> onLongPress;
		public event Action<GuildIcon> onPostUpdateItem;

		public enum Type
		{
			EQUIPMENT,
			SKILL,
		}

		[SerializeField]
		private InfiniteScroll		infiniteScroll;
		[SerializeField]
		private bool fitParent = true;
	    private RectTransform rectTransform;

	    private List<EmblemListGeneratorRow> rowsList = new List<EmblemListGeneratorRow>();

		/// <summary>
		/// Master lists keep the ids passed to Initialize; equipments and skills are the copies
		/// that are paged.
		/// </summary>
		private List<int> __masterEquipment__;		//!< 全てのエンブレムList
		private List<int> equipments;
		private List<int> __masterSkill__;		//!< 全てのエンブレムList
		private List<int> skills;

		/// <summary>
		/// Stays 0 until Generate runs. Rows that initialize before then read 0 and build no icons
		/// until Initialize runs again.
		/// </summary>
		private int colCount;

		private bool isInitialized;

		public Type type;

		public bool isDoneInitializeCoroutine()
		{
			return this.infiniteScroll.isDoneInitializeCoroutine;
		}

		public void Initialize(List<int> _ids)
		{
	        this.rectTransform = this.transform as RectTransform;
	        this.SetMaster(_ids);
			this.InitializeList();

	        if (fitParent)
	        {
	            this.FitParent();
	        }


			this.isInitialized = true;
		}

		public void Generate(int _colCount)
		{
	        // rectTransform is assigned in Initialize, so fitting again on a later Generate waits
	        // until Initialize has run.
	        if (this.isInitialized && fitParent)
	        {
	            this.FitParent();

	        }
			this.colCount	= _colCount;
			this.StartCoroutine(this.GenerateCroutine());
		}

		private IEnumerator<YieldInstruction> GenerateCroutine()
		{
	        // On a regeneration, rows are resized to the new column count before the scroll is
	        // rebuilt.
	        if (this.infiniteScroll.isInitialized)
	        {
	            this.RowsInitialize();
	            this.infiniteScroll.ResetData();
	        }
	        var itemCount = this.type == Type.EQUIPMENT ? this.equipments.Count : this.skills.Count; 
	        // Row count is the id count divided by the column count, rounded up. 10 ids over 4
	        // columns gives 2.5, so 3 rows, and the last row holds 2 ids.
	        this.infiniteScroll.Initialize(Mathf.CeilToInt((float)itemCount / (float)this.colCount), 0);
	        while (!this.infiniteScroll.isDoneInitializeCoroutine)
	        {
	            yield return null;
	        }

	        this.infiniteScroll.ShowLatestItem();
	    }

	    private void RowsInitialize()
	    {
	        foreach (var targetRow in rowsList)
	        {
	            targetRow.Initialize();
	        }
	    }

		private void SetMaster(List<int> _ids)
		{
			if (this.type == Type.EQUIPMENT)
	        {
				__masterEquipment__	= _ids;
			}
	        else
	        {
				__masterSkill__	= _ids;
			}
		}

	    private void FitParent()
	    {
	        RectTransform rect = (RectTransform)this.transform.parent.transform;
	        // Copies the parent's rect size into sizeDelta. This equals the actual size only when
	        // this transform's anchors coincide.
	        this.rectTransform.sizeDelta = new Vector2(rect.rect.width , rect.rect.height);
	    }

		public void AddRows( EmblemListGeneratorRow _row )
		{
			var	index	= this.rowsList.IndexOf( _row );
			// A row is registered at most once, so RowsInitialize visits each row once.
			if ( index != -1 )
			{
				return;
			}
			this.rowsList.Add( _row );
		}

		public int GetColumnCount()
		{
			return this.colCount;
		}

		public void CallOnClickIcon( GuildIcon _icon )
		{
			if ( this.onClick == null )
			{
				return;
			}
			this.onClick( _icon );
		}

		public void CallOnLongPressIcon( GuildIcon _icon )
		{
			if ( this.onLongPress == null )
			{
				return;
			}
			this.onLongPress( _icon );
		}

		public void CallOnPostUpdateItem( GuildIcon _icon )
		{
			if ( this.onPostUpdateItem == null )
			{
				return;
			}
			this.onPostUpdateItem( _icon );
		}

		public List<int> GetsEquipment( int _rowCount )
		{
			var	list	= new List<int>();
			// Row 2 with 4 columns covers indices 8 to 11, keeping only those below Count; with 10
			// ids that gives 8 and 9.
			int	startIndex	= _rowCount * this.colCount;
			for ( int i = startIndex; i < startIndex + this.colCount; i++ )
			{
				if ( i < this.equipments.Count )
				{
					list.Add( this.equipments[i] );
				}
			}
			return list;
		}

		public List<int> GetsSkill( int _rowCount )
		{
			var	list	= new List<int>();
			int	startIndex	= _rowCount * this.colCount;
			for ( int i = startIndex; i < startIndex + this.colCount; i++ )
			{
				if ( i < this.skills.Count )
				{
					list.Add( this.skills[i] );
				}
			}
			return list;
		}

		public void InitializeList()
		{
			if ( this.type == Type.EQUIPMENT )
			{
				// Copying leaves the master list untouched by later changes to the working list.
				this.equipments	= new List<int>( this.__masterEquipment__ );
			}
			else
			{
				this.skills	= new List<int>( this.__masterSkill__ );
			}
		}
	}
}
