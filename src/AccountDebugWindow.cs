/*
 * Debug panel that shows the account held in volatile and non-volatile storage and lets a tester
 * clear the resource cache, wipe PlayerPrefs, reset the account or overwrite its player ID. Awake
 * and OnEnable fill the ID field from volatile storage. Each handler that changes stored data then
 * redraws the info text, so the two stored copies can be compared side by side.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
    public class AccountDebugWindow : MonoBehaviour
    {
        [SerializeField] private InputField playerIDText; // プレイヤーID
        [SerializeField] private Text infoText;         // 情報テキスト

        void Awake()
        {
            LoadPID();
        }

        void OnEnable()
        {
            LoadPID();
            RefreshInfoText(); 
        }

        void OnDisable()
        { }

		void LoadPID()
		{
			var savedAccount = Account.LoadFromVolatileStorage();
			playerIDText.text = savedAccount.playerId.ToString();
		}


		/// <summary>
		/// 情報テキストを更新
		/// </summary>
		void RefreshInfoText()
		{
			var volaAccount = Account.LoadFromVolatileStorage();
			var involaAccount = Account.LoadFromInvolatileStorage();

			// Builds two blocks, volatile (揮発) first and then non-volatile (不揮発), joined by a
			// newline. Each block lists the player ID, account ID, hash and time zone loaded fresh
			// from its storage.
			infoText.text = string.Format("[揮発] PID:{0}\nAccount:{1}\nhash:{2}, tz:{3}", volaAccount.playerId, volaAccount.accountId, volaAccount.hash, volaAccount.timeZone);
			infoText.text += "\n";
			infoText.text += string.Format("[不揮発] PID:{0}\nAccount:{1}\nhash:{2}, tz:{3}", involaAccount.playerId, involaAccount.accountId, involaAccount.hash, involaAccount.timeZone);
		}

		public void OnCacheClearButton()
        {
            StartCoroutine(CacheClearCoroutine());
        }

        IEnumerator CacheClearCoroutine()
        {
            // ShowLoading is shown before the wait, so the indicator covers the whole cache clear.
            LoadingManager.Instance.ShowLoading(1);

            // キャッシュをクリア。
            yield return StartCoroutine(Singleton<ResourceManager>.Instance.CacheClear());

            // ResetState runs only after the CacheClear coroutine has finished, because the yield
            // above waits for it.
            Singleton<ResourceManager>.Instance.ResetState();

            LoadingManager.Instance.HideLoading();
        }

        public void OnSettingClearButton()
        { 
            // Removes every PlayerPrefs key, so the refresh below shows whatever the two storages
            // load afterwards.
            PlayerPrefs.DeleteAll();

            RefreshInfoText();
        }

		public void OnAccountClearButton()
		{
			// A default Account is written to both storages, so both info blocks show the same
			// reset values.
			var initAccount = new Account();
			initAccount.SaveForVolatileStorage(true);
			
			initAccount.SaveForInvolatileStorage(true);

            RefreshInfoText();
        }

        public void OnPIDChangeButton()
        {
            Account saveAccount = Account.LoadFromVolatileStorage();
            // Convert.ToInt32 throws on empty, non-numeric or out-of-int-range text, and in that
            // case nothing below is saved.
            saveAccount.playerId = System.Convert.ToInt32(playerIDText.text);
            // The account ID is replaced with a fixed marker, and the same edited account is then
            // saved to both storages.
            saveAccount.accountId = "changed-player-id";
            saveAccount.SaveForVolatileStorage(true);
            saveAccount.SaveForInvolatileStorage(true);

            RefreshInfoText();
        }
	}
}
