/*
 * Runs the inventory scene. It loads the shared background, waits for the scene and the item
 * holder to be ready, then opens the soul crystal tab. Each of the four tab handlers calls
 * InitializeView, which marks the chosen tab, rebuilds the InventoryUIView for that type and
 * manages the loading cover. isInitialized keeps the first, automatic tab opening silent. isFadeIn
 * makes the first view build fade the screen in, while later builds show a loading overlay
 * instead.
 */
using UnityEngine;
using Saga;
using System.Collections;

namespace Saga
{
	//-----------------------------------------------------------------------------
	public class InventoryMain : SceneMainBase
	//-----------------------------------------------------------------------------
	{
		[SerializeField]
		private GameObject goButtonSoulCrystalOff;
		[SerializeField]
		private GameObject goButtonOrbOff;
		[SerializeField]
		private GameObject goButtonOrbFragmentOff;
		[SerializeField]
		private GameObject goButtonItemOff;
		[SerializeField]
		private InventoryUIView view;
		[SerializeField]
		private UnityEngine.UI.Image background;

		private bool isFadeIn = false;
		private bool isInitialized = false;

		//------------------------------------------
		public override string GetTutorialName()
		//------------------------------------------
		{
			return "inventory";
		}

		//------------------------------------------
		protected override void Awake()
		//------------------------------------------
		{
			// 背景を先に決め打ちで表示しておく
			base.Awake();

			// Load background image.
			var bgPath = "Additional/Images/Backgrounds/bg_common";
			// The load runs asynchronously. In the callback, the null check skips the update when
			// the Image reference is missing or destroyed; otherwise the loaded sprite is fetched
			// by the same path and made fully opaque.
			Singleton<ResourceManager>.Instance.GetAssetBundle(
				bgPath,
				AssetType.SPRITE,
				false,
				(UnityEngine.Object _res) =>
				{
					if (background != null)
					{
						// Set background image.
						background.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgPath);
						background.color = new Color(1f, 1f, 1f, 1f);
					}
				},
				false);


			// Initialize runs as a coroutine so it can wait across frames for the base scene and
			// the item data.
			StartCoroutine(Initialize());
		}

		/// <summary>
		/// 端末の戻るボタンを押した処理
		/// </summary>
		public override void PressBackButton()
		{
			SoundPlayer.Instance.PlayButtonCancel();
			// 普通にバックボタン処理
			base.PressBackButton();
		}

		//---------------------------------------------------------------------
		private IEnumerator Initialize()
		//---------------------------------------------------------------------
		{
			// readyForStart comes from SceneMainBase, and nothing below runs until it is true.
			while(!readyForStart)
			{
				yield return null;
			}

			// Item data is requested and then polled every frame, so the first tab is built only
			// after the holder reports that it is initialized.
			GameManager.Instance.itemHolder.Initialize();
			while( !GameManager.Instance.itemHolder.IsInitialized() )
			{
				yield return null;
			}
			
			// isInitialized is still false at this point, so opening the default tab plays no
			// button sound.
			OnSoulCrystal();

			isInitialized = true;

			LoadingManager.Instance.FadeIn(0.2f,false);
		}

		//---------------------------------------------------------------------
		public void OnSoulCrystal()
		//---------------------------------------------------------------------
		{
			// Sounds play only for taps made after setup; the other three tab handlers use the
			// same check.
			if( isInitialized )
			{
				SoundPlayer.Instance.PlayButtonOK();
			}

			InitializeView( InventoryUIView.TYPE.SOUL_CRYSTAL );
		}

		//---------------------------------------------------------------------
		public void OnOrb()
		//---------------------------------------------------------------------
		{
			if( isInitialized )
			{
				SoundPlayer.Instance.PlayButtonOK();
			}

			InitializeView( InventoryUIView.TYPE.ORB );
		}

		//---------------------------------------------------------------------
		public void OnOrbFragment()
		//---------------------------------------------------------------------
		{
			if( isInitialized )
			{
				SoundPlayer.Instance.PlayButtonOK();
			}

			InitializeView( InventoryUIView.TYPE.ORB_FRAGMENT );
		}

		//---------------------------------------------------------------------
		public void OnItem()
		//---------------------------------------------------------------------
		{
			if( isInitialized )
			{
				SoundPlayer.Instance.PlayButtonOK();
			}

			InitializeView( InventoryUIView.TYPE.ITEM );
		}

		//---------------------------------------------------------------------
		private void InitializeView( InventoryUIView.TYPE _type )
		//---------------------------------------------------------------------
		{
			// All four off objects are shown first and then the chosen tab's one is hidden, so for
			// any of the four types exactly one off object is hidden. For example, ORB hides only
			// goButtonOrbOff.
			goButtonSoulCrystalOff.SetActive(true);
			goButtonOrbOff.SetActive(true);
			goButtonOrbFragmentOff.SetActive(true);
			goButtonItemOff.SetActive(true);

			switch( _type )
			{
			case InventoryUIView.TYPE.SOUL_CRYSTAL:
				goButtonSoulCrystalOff.SetActive(false);
				break;
			case InventoryUIView.TYPE.ORB:
				goButtonOrbOff.SetActive(false);
				break;
			case InventoryUIView.TYPE.ORB_FRAGMENT:
				goButtonOrbFragmentOff.SetActive(false);
				break;
			case InventoryUIView.TYPE.ITEM:
				goButtonItemOff.SetActive(false);
				break;
			}

			// After the first build the screen is already visible, so later tab switches cover the
			// rebuild with the loading overlay.
			if( isFadeIn )
			{
				LoadingManager.Instance.ShowLoading(1.0f);
			}
		
			view.Initialize( _type , false );

			if( isFadeIn )
			{
				LoadingManager.Instance.HideLoading();
			}
			else
			{
				// The first build, made from Initialize, sets the flag and fades the scene in
				// instead of showing the overlay.
				isFadeIn = true;
				LoadingManager.Instance.FadeIn(0.2f,false);
			}
		}
	}
}
