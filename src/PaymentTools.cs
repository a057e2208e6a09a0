/*
 * Reads and prunes purchase receipts stored under "transaction_list" in EncryptedPlayerPrefs, so
 * RestoreInternal can retry receipts that were not consumed.
 */
using MiniJSON;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// 課金処理用便利クラス
    /// </summary>
    public static class PaymentTools
    {
        /// <summary>
        /// 配布処理に失敗して未配布のレシートの一覧を返す
        /// </summary>
        /// <returns>The saved recipts.</returns>
        public static List<PaymentResult> GetSavedRecipts()
        {
            var prlist = new List<PaymentResult>();
            // A missing or empty entry yields an empty list.
            var recipets = EncryptedPlayerPrefs.GetString("transaction_list", string.Empty);
            if (string.IsNullOrEmpty(recipets))
            {
                return prlist;
            }

            // The stored value is a JSON object whose values are themselves JSON strings holding
            // RawPurchaseData, TransactionReceipt and TransactionIdentifier.
            var jsonDictionary = Json.Deserialize(recipets) as Dictionary<string, object>;
            foreach (var recipet in jsonDictionary)
            {
                var detailDictionary = Json.Deserialize((string)recipet.Value) as Dictionary<string, object>;
                // Every saved receipt is marked isValidate, so RestoreInternal sends each one to
                // server validation.
                var paymentResult = new PaymentResult(
                    (string)detailDictionary["RawPurchaseData"],
                    (string)detailDictionary["TransactionReceipt"],
                    (string)detailDictionary["TransactionIdentifier"],
                    true);
                prlist.Add(paymentResult);
            }

            return prlist;
        }


        /// <summary>
        /// 消費に成功した購入証拠情報を消す
        /// </summary>
        /// <param name="transaction">TransactionIdentifer</param>
        public static void RemoveSavedRecipt(string transaction)
        {
            var recipets = EncryptedPlayerPrefs.GetString("transaction_list", string.Empty);
            if (string.IsNullOrEmpty(recipets))
            {
                return;
            }

            var jsonDictionary = Json.Deserialize(recipets) as Dictionary<string, object>;
            // Removes the entry whose key equals the given transaction id; an unknown id leaves
            // the contents unchanged, but the list is still rewritten and saved.
            jsonDictionary.Remove(transaction);
            string json = Json.Serialize(jsonDictionary);

            EncryptedPlayerPrefs.SetString("transaction_list", json);
            EncryptedPlayerPrefs.Save();
        }
    }
}
