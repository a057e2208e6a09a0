using UnityEngine;

namespace Saga
{
	//-----------------------------------------------------------------------------
	/// <summary>
	/// The inventory list: the held items of one tab in a grid; tapping one opens its sell popup.
	/// </summary>
	public class InventoryUIView : MonoBehaviour
	//-----------------------------------------------------------------------------
	{
		public enum TYPE
		{
			SOUL_CRYSTAL,
			ORB,
			ORB_FRAGMENT,
			ITEM,
		}

		[SerializeField]
		private ItemsListGenerator generator;
		[SerializeField]
		private Transform trnUIRoot;
		/// <summary>
		/// Shown when the tab holds no item.
		/// </summary>
		[SerializeField]
		private GameObject goNoItem;

		/// <summary>
		/// Where popups opened from this view are put.
		/// </summary>
		public Transform UIRoot
		{
			get { return trnUIRoot; }
		}

		private TYPE type;
		private bool isInitialized = false;

		//---------------------------------------------------------------------
		/// <summary>
		/// Shows the held items of _type. With _isUpdate the rows are refilled where they stand
		/// instead of the list being built again from the top.
		/// </summary>
		public void Initialize( TYPE _type, bool _isUpdate )
		//---------------------------------------------------------------------
		{
			type = _type;

			if( !isInitialized )
			{
				generator.onClick += OnClickIcon;
				isInitialized = true;
			}

			// Rebuilt from the item holder each time, so sold out items drop from the list.
			generator.Initialize();
			switch( _type )
			{
			case TYPE.SOUL_CRYSTAL:
				generator.SelectSoulCrystal();
				break;
			case TYPE.ORB:
				generator.SelectOrb();
				break;
			case TYPE.ORB_FRAGMENT:
				generator.SelectOrbFragment();
				break;
			case TYPE.ITEM:
				generator.SelectItem();
				break;
			}
			generator.Sort();

			if( _isUpdate )
			{
				generator.UpdateItems();
			}
			else
			{
				generator.Generate();
			}

			goNoItem.SetActive( generator.isNoItem() );
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// Refreshes the current tab after the held amounts changed.
		/// </summary>
		public void UpdateItemData()
		//---------------------------------------------------------------------
		{
			Initialize( type, true );
		}

		//---------------------------------------------------------------------
		private void OnClickIcon( ItemIcon _itemIcon )
		//---------------------------------------------------------------------
		{
			var popup = InventoryDetailPopup.Show();
			popup.SetContents( _itemIcon.item, this );
			popup.transform.SetParent( trnUIRoot, false );
		}
	}
}
