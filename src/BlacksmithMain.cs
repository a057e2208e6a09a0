/*
 * Keeps the picked equipment in two parallel lists, the Equipment and its icon at the same index,
 * with index 0 as the piece worked on and the rest as materials. Each server step runs as a
 * coroutine that polls requester.waiting and then reads its state or tempEquipment. After each
 * enhance, evolve or sell, Generate rebuilds the list and clears both lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The blacksmith scene's main: the held equipment's list, whose first tap picks the equipment to work on and
	/// the next ones its materials (up to BlacksmithConst's limits, then BlacksmithAlertPopup); enhance and evolve
	/// ask the server for the result, then do it and show the level up view; sell sells the picked pieces for
	/// crystals after EquipmentSellPopup.
	/// </summary>
	public class BlacksmithMain : SceneMainBase
	{
		[SerializeField] private EquipmentsListGenerator listGenerator;
		[SerializeField] private EquipmentLevelUpUIView levelUpUIView;

		/// <summary>
		/// Made in Initialize, so the Press methods rely on Initialize having finished.
		/// </summary>
		private EquipmentRequester requester;
		private List<Equipment> selected = new List<Equipment>();
		private List<EquipmentIcon> selectedIcons = new List<EquipmentIcon>();

		protected override void Awake()
		{
			base.Awake();
			StartCoroutine(Initialize());
		}

		private IEnumerator Initialize()
		{
			// Waits for the scene base to be ready, then for the blacksmith top reply, and
			// subscribes to taps only after that so no tap reaches an unbuilt list.
			while (!readyForStart)
			{
				yield return null;
			}
			requester = new EquipmentRequester();
			requester.GetBlacksmithTop();
			while (requester.waiting)
			{
				yield return null;
			}
			listGenerator.onClick += OnClickIcon;
			Generate();
			LoadingManager.Instance.FadeIn(0.2f, false);
		}

		private void Generate()
		{
			// Both lists are cleared with the rebuild, because the icons they held belong to the
			// old list.
			selected.Clear();
			selectedIcons.Clear();
			listGenerator.Initialize(EquipmentIcon.DefineParts.BASIC_ICON);
			listGenerator.Generate(4);
		}

		/// <summary>The first tapped is the equipment worked on; a tapped one picked already is put back.</summary>
		public void OnClickIcon(EquipmentIcon _icon, Equipment _equipment)
		{
			// Removing at the same index from both lists keeps each Equipment paired with its
			// icon.
			int index = selected.IndexOf(_equipment);
			if (index >= 0)
			{
				selected.RemoveAt(index);
				selectedIcons.RemoveAt(index);
				_icon.HideSelectIcon();
				_icon.SetStateEnhanceTarget(false);
				return;
			}
			// The check runs before the add, so with a limit of 5 the list can reach 6 entries:
			// the worked piece and 5 materials.
			if (selected.Count > BlacksmithConst.LIMIT_ENHANCE_MATERIAL)
			{
				BlacksmithAlertPopup.Show(BlacksmithAlertPopup.AlertType.CHOOSE_LIMIT, new Dictionary<string, object>() { { "limit_num", BlacksmithConst.LIMIT_ENHANCE_MATERIAL } });
				return;
			}
			selected.Add(_equipment);
			selectedIcons.Add(_icon);
			if (selected.Count == 1)
			{
				_icon.SetStateEnhanceTarget(true);
			}
			else
			{
				// Materials are numbered from 1: the second pick shows 1, the third 2.
				_icon.ShowSelectIcon(selected.Count - 1);
			}
			SoundPlayer.Instance.PlayButtonOK();
		}

		private List<long> MaterialIds()
		{
			List<long> ids = new List<long>();
			// Starts at 1 to skip the worked piece at index 0.
			for (int i = 1; i < selected.Count; i++)
			{
				ids.Add(selected[i].id);
			}
			return ids;
		}

		public void PressEnhance()
		{
			if (selected.Count > 0)
			{
				StartCoroutine(Enhance(selected[0], MaterialIds()));
			}
		}

		private IEnumerator Enhance(Equipment _equipment, List<long> _materialIds)
		{
			requester.GetEnhancementInfo(_equipment.id, _materialIds);
			while (requester.waiting)
			{
				yield return null;
			}
			// A null tempEquipment means the info request gave no result, so the enhance is not
			// sent.
			if (requester.tempEquipment == null)
			{
				yield break;
			}
			// Cloned before the enhance request so the result view can compare the old values with
			// the holder's updated piece.
			Equipment before = _equipment.GetClone();
			requester.EnhanceEquipment(_equipment.id, _materialIds);
			while (requester.waiting)
			{
				yield return null;
			}
			if (requester.state == StateConst.STATE_OK)
			{
				ShowResult(before, _equipment.id, BlacksmithEffectUIView.TYPE.ENHANCE);
			}
		}

		public void PressEvolution()
		{
			if (selected.Count > 0)
			{
				StartCoroutine(Evolve(selected[0], MaterialIds()));
			}
		}

		private IEnumerator Evolve(Equipment _equipment, List<long> _materialIds)
		{
			// Unlike enhance, the info request takes only the piece's id; the materials go with
			// the evolve request.
			requester.GetEvolutionInfo(_equipment.id);
			while (requester.waiting)
			{
				yield return null;
			}
			if (requester.tempEquipment == null)
			{
				yield break;
			}
			Equipment before = _equipment.GetClone();
			requester.EvolutionEquipment(_equipment.id, _materialIds);
			while (requester.waiting)
			{
				yield return null;
			}
			if (requester.state == StateConst.STATE_OK)
			{
				ShowResult(before, _equipment.id, BlacksmithEffectUIView.TYPE.EVOLUTION);
			}
		}

		private void ShowResult(Equipment _before, long _id, BlacksmithEffectUIView.TYPE _type)
		{
			levelUpUIView.Initialize(_before, GameManager.Instance.equipmentHolder.Get(_id), _type);
			levelUpUIView.Show();
			// Rebuilding clears the picks, so the next tap starts a new worked piece.
			Generate();
		}

		/// <summary>Every picked piece sold, after the popup that shows their price.</summary>
		public void PressSell()
		{
			int price = 0;
			List<long> ids = new List<long>();
			List<GameObject> icons = new List<GameObject>();
			for (int i = 0; i < selected.Count; i++)
			{
				// The price is the sum of every picked piece, the worked one included: pieces of
				// 30 and 50 give 80.
				price += selected[i].convertTokenAmount;
				ids.Add(selected[i].id);
				// The popup gets copies of the icons, not the list's own objects.
				icons.Add(Instantiate(selectedIcons[i].gameObject));
			}
			if (ids.Count == 0)
			{
				return;
			}
			EquipmentSellPopup popup = EquipmentSellPopup.Show();
			popup.SetContents(GameManager.Instance.tokenHolder, price, icons, () => StartCoroutine(Sell(popup, ids)));
		}

		private IEnumerator Sell(EquipmentSellPopup _popup, List<long> _ids)
		{
			requester.SellEquipments(_ids);
			while (requester.waiting)
			{
				yield return null;
			}
			_popup.Hide();
			Generate();
		}
	}
}
