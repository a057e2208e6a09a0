/*
 * Static lookups for ultra-burst gauge values: the charge time comes from common master data, the
 * per-battle starting gauge from battle master data (0 when no entry matches), and the per-skill
 * charge is a fixed 5.
 */
using UnityEngine;

namespace Saga
{
    public class CalculateBattle
    {

        // ウルトラバーストチャージ時間取得
        public static float UltimateburstChageTime () {
            
            return GameManager.Instance.master.CommonMaster.Data.LIMIT_MAX_SEC;
		}
		
		
		// ウルトラバースト初期ゲージ量取得
		public static int UltimateburstStartPoint (int _battleId) {
			
			LimitStart data = GameManager.Instance.master.BattleMaster.Data.limitStart.Find(x => x.battleId == _battleId);
			
			if (data != null) {
				
				return data.limitStart;
			}
			
			return 0;
		}
	
	
		// ウルトラバーストゲージ増加量取得
		public static float UltimateburstSkillCharge () {
			
			return 5.0f;
		}
    }
}
