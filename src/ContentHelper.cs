/*
 * Turns a ContentData reward entry into either a UI icon Transform or a display name by switching
 * on its content type. The two CreateIcon overloads share the same branches. Items use
 * Item.Create. Mana, gems, tokens, stamina and select tickets use ItemHelper's type-and-id
 * overload. Equipment and character pieces use model objects built from dictionaries, and
 * achievement exp uses a prefab from Resources. CreateImage picks a NONE parts value that matches
 * each type's icon class and passes it, boxed as object, to the two-argument CreateIcon, which
 * casts it back. Content types that match no case give null or an empty string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Content.
	/// </summary>
	public static class ContentHelper
	{
		/// <summary>
		/// The content types under the names this helper uses; the values are CommonConst's.
		/// </summary>
		private static class CONTENT_TYPE
		{
			/// <summary>
			/// GOLD carries the mana content type, which is why GetName uses the "mana" key for it.
			/// </summary>
			public const int GOLD = CommonConst.CONTENT_TYPE_MANA;
			public const int GEM = CommonConst.CONTENT_TYPE_GEM;
			public const int ITEM = CommonConst.CONTENT_TYPE_ITEM;
			public const int CHARACTER_PIECE = CommonConst.CONTENT_TYPE_CHARACTER;
			public const int TOKEN = CommonConst.CONTENT_TYPE_TOKEN;
			public const int STAMINA = CommonConst.CONTENT_TYPE_STAMINA;
			public const int ACHIEVEMENT_EXP = CommonConst.CONTENT_TYPE_PLAYER_EXP;
			public const int EQUIPMENT = CommonConst.CONTENT_TYPE_EQUIPMENT;
			public const int SELECTTICKET = CommonConst.CONTENT_TYPE_SELECT_TICKET;
		}

		/// <summary>
		/// Uses fixed parts: FRAME for items, currencies and exp, SIMPLE_ICON for equipment, and
		/// SIMPLE_STAR_ICON for character pieces.
		/// </summary>
		public static Transform CreateIcon( ContentData data )
		{
			Transform	icon	= null;
			switch ( data.contentType )
			{
				case CONTENT_TYPE.ITEM:
					// The amount is 0 here, whereas GetName passes data.contentAmount.
					Item	item	= Item.Create( data.contentId, 0 );
					ItemIcon	itemIcon	= ItemHelper.CreateIcon( item, ItemIcon.DefineParts.FRAME, false, false );
					icon	= itemIcon.transform;
					break;
			
				case CONTENT_TYPE.GEM:
				case CONTENT_TYPE.GOLD:
				case CONTENT_TYPE.TOKEN:
				case CONTENT_TYPE.STAMINA:
				case CONTENT_TYPE.SELECTTICKET:
					ItemIcon	rawIcon	= ItemHelper.CreateIcon( data.contentType, data.contentId, 0, ItemIcon.DefineParts.FRAME, false, null );
					icon	= rawIcon.transform;
					break;
			
				case CONTENT_TYPE.EQUIPMENT:
					// The equipment model is built from a dictionary whose id, type and star
					// fields all come from data.
					Equipment	equipment	= Equipment.Create( new Dictionary<string, object>
					{
						{ "equipment_id", data.contentId },
						{ "equipment_type", data.equipmentType },
						{ "star", data.star }
					} );
					EquipmentIcon	equipmentIcon	= EquipmentHelper.CreateIcon( equipment, EquipmentIcon.DefineParts.SIMPLE_ICON );
					// Only equipment icons are resized, to a fixed 100 by 100.
					equipmentIcon.ChangeSize( new Vector2( 100, 100 ) );
					icon	= equipmentIcon.transform;
					break;

				case CONTENT_TYPE.CHARACTER_PIECE:
					Character	character	= Character.Create( new Dictionary<string, object>
					{
						{ "character_id", data.contentId },
						{ "star", data.star }
					} );
					CharacterRawIcon	characterIcon	= CharacterHelper.CreateIcon( character, CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON );
					icon	= characterIcon.transform;
					break;

				case CONTENT_TYPE.ACHIEVEMENT_EXP:
					// The prefab is loaded and instantiated on each call. If it has no
					// AchievementExpIcon component, icon stays null and the method returns null.
					var prefab = Resources.Load<GameObject>("UI/Common/ExpIcon");
					var expIconObject = GameObject.Instantiate(prefab);
					AchievementExpIcon expIcon = expIconObject.GetComponent<AchievementExpIcon>();
					if(expIcon != null)
					{
						expIcon.Initialize(0, AchievementExpIcon.DefineParts.FRAME);
						icon = expIcon.transform;
					}
					break;
			}
			return icon;
		}

		/// <summary>
		/// Item and character-piece names come from model objects, and the other types come from
		/// I18n keys. A select ticket with id 3 looks up "select_ticket_3" in the "item" table.
		/// Equipment with id 3 looks up "name_3" in "equipment". An unmatched type returns
		/// string.Empty.
		/// </summary>
		public static string GetName( ContentData data )
		{
			string	contentName = string.Empty;
			switch ( data.contentType )
			{
				case CONTENT_TYPE.ITEM:
					Item	item	= Item.Create( data.contentId, data.contentAmount );
					contentName	= item.itemName;
					break;
			
				case CONTENT_TYPE.TOKEN:
					contentName	= Token.GetTokenName( data.contentId );
					break;
			
				case CONTENT_TYPE.GEM:
					contentName	= I18n.Instance.t( "gem" );
					break;
			
				case CONTENT_TYPE.GOLD:
					contentName	= I18n.Instance.t( "mana" );
					break;
			
				case CONTENT_TYPE.STAMINA:
					contentName	= I18n.Instance.t( "stamina" );
					break;
			
				case CONTENT_TYPE.SELECTTICKET:
					contentName	= I18n.Instance.t( "select_ticket_" + data.contentId, "item" );
					break;
			
				case CONTENT_TYPE.EQUIPMENT:
					contentName = I18n.Instance.t( "name_" + data.contentId, "equipment" );
					break;

				case CONTENT_TYPE.CHARACTER_PIECE:
					Character	character	= Character.Create( new Dictionary<string, object>
					{
						{ "character_id", data.contentId },
						{ "star", data.star }
					} );
					contentName	= character.characterName;
					break;

				case CONTENT_TYPE.ACHIEVEMENT_EXP:
					contentName = I18n.Instance.t("exp");
					break;
			}
			return contentName;
		}

		/// <summary>
		/// Builds the same icons as CreateIcon but with each type's NONE parts. The object variable
		/// lets one parameter carry the different enum types.
		/// </summary>
		public static Transform CreateImage(ContentData data)
		{
			Transform icon = null;

			object itemParts = null;

			switch (data.contentType)
			{
				case CONTENT_TYPE.ITEM:
					// Items and currencies both end up as ItemIcon, so both take ItemIcon's NONE
					// value.
					itemParts = ItemIcon.DefineParts.NONE;
					break;

				case CONTENT_TYPE.GEM:
				case CONTENT_TYPE.GOLD:
				case CONTENT_TYPE.TOKEN:
				case CONTENT_TYPE.STAMINA:
				case CONTENT_TYPE.SELECTTICKET:
					itemParts = ItemIcon.DefineParts.NONE;
					break;

				case CONTENT_TYPE.EQUIPMENT:
					itemParts = EquipmentIcon.DefineParts.NONE;
					break;

				case CONTENT_TYPE.CHARACTER_PIECE:
					itemParts = CharacterRawIcon.DefineParts.NONE;
					break;

				case CONTENT_TYPE.ACHIEVEMENT_EXP:
					itemParts = AchievementExpIcon.DefineParts.NONE;
					break;

			}

			// For an unmatched type itemParts stays null. CreateIcon then matches no case, does no
			// cast and returns null.
			icon = CreateIcon(data, itemParts);

			return icon;
		}


		/// <summary>
		/// defineParts must be the enum of the icon class for data's type: ItemIcon for items and
		/// currencies, EquipmentIcon for equipment, CharacterRawIcon for character pieces and
		/// AchievementExpIcon for exp. Unboxing any other type throws InvalidCastException, and
		/// unboxing null throws NullReferenceException.
		/// </summary>
		public static Transform CreateIcon( ContentData data, object defineParts )
		{
			Transform	icon	= null;
			switch ( data.contentType )
			{
				case CONTENT_TYPE.ITEM:
					Item	item	= Item.Create( data.contentId, 0 );
					ItemIcon	itemIcon	= ItemHelper.CreateIcon( item, (ItemIcon.DefineParts)defineParts, false, false );
					icon	= itemIcon.transform;
					break;
			
				case CONTENT_TYPE.GEM:
				case CONTENT_TYPE.GOLD:
				case CONTENT_TYPE.TOKEN:
				case CONTENT_TYPE.STAMINA:
				case CONTENT_TYPE.SELECTTICKET:
					ItemIcon	rawIcon	= ItemHelper.CreateIcon( data.contentType, data.contentId, 0, (ItemIcon.DefineParts)defineParts, false, null );
					icon	= rawIcon.transform;
					break;
			
				case CONTENT_TYPE.EQUIPMENT:
					Equipment	equipment	= Equipment.Create( new Dictionary<string, object>
					{
						{ "equipment_id", data.contentId },
						{ "equipment_type", data.equipmentType },
						{ "star", data.star }
					} );
					EquipmentIcon	equipmentIcon	= EquipmentHelper.CreateIcon( equipment, (EquipmentIcon.DefineParts)defineParts );
					equipmentIcon.ChangeSize( new Vector2( 100, 100 ) );
					icon	= equipmentIcon.transform;
					break;

				case CONTENT_TYPE.CHARACTER_PIECE:
					Character	character	= Character.Create( new Dictionary<string, object>
					{
						{ "character_id", data.contentId },
						{ "star", data.star }
					} );
					CharacterRawIcon	characterIcon	= CharacterHelper.CreateIcon( character, (CharacterRawIcon.DefineParts)defineParts );
					icon	= characterIcon.transform;
					break;

				case CONTENT_TYPE.ACHIEVEMENT_EXP:
					var prefab = Resources.Load<GameObject>("UI/Common/ExpIcon");
					var expIconObject = GameObject.Instantiate(prefab);
					AchievementExpIcon expIcon = expIconObject.GetComponent<AchievementExpIcon>();
					if(expIcon != null)
					{
						expIcon.Initialize(0, (AchievementExpIcon.DefineParts)defineParts);
						icon = expIcon.transform;
					}
					break;
			}
			return icon;
		}
	}
}
