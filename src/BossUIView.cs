/*
 * Keeps a life gauge, a Bar component on the same GameObject, in step with a character's HP
 * notifications. Initialize must run before SetStep or NotifyChangeHp, since both use the life
 * field it fills. Dispose releases that Bar and removes a child named "Ailment". The other
 * notification handlers are empty, so those events do not change this view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Saga
{
    /// <summary>
    /// エネミーの頭上に乗ってるバーとかそういうの.
    /// </summary>
    public class BossUIView : MonoBehaviour, System.IDisposable,
	CharacterBaseModel.IChangeParamListener, NotifyHandler.INotifyListener
    {
        //ライフバー
		Bar life;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="_max">ゲージの最大値</param>
		/// <param name="_first">ゲージの1つ目の値</param>
		/// <param name="_second">ゲージの2つ目の値</param>
		public void Initialize(int _max, int _first, int _second)
		{
			// GetComponent looks only on this GameObject. If no Bar is attached, life is null and
			// the next line throws.
			life = GetComponent<Bar>(); // GetBar メソッドだと難しいので、仮でGetComponentを使ってぶっこむ。

			life.SetGaugeParams(_max, _first, _second);
		}

		/// <summary>
		/// Dispose can be called twice without error: the Bar is released only while life is set,
		/// and the Ailment child is destroyed only if Find still finds it.
		/// </summary>
		public void Dispose() // ゲームシーン移動の際の処理を追加しておく。
		{
			if( life != null )
			{
				life.Dispose();
				// Clearing the field makes any later SetStep or NotifyChangeHp throw until
				// Initialize runs again.
				life = null;
			}

			// Ailmentも名前消しで削除する
			var ailment = transform.Find( "Ailment" );
			if( ailment != null )
			{
				// DestroyImmediate removes the child at once, not at the end of the frame, so a
				// Find later in the same frame no longer returns it.
				DestroyImmediate( ailment.gameObject );
			}
		}
		
		/// <summary>
		/// ゲージの段階を設定する.
		/// </summary>
		public void SetStep(int _step)
		{
			// The step value goes straight to the Bar's SetIndex, with no range check here.
			life.SetIndex(_step);
		}

        //=================================================================
        //					ここから下はMessage通知
        //=================================================================
        //HP変化前の数値と変化後の数値を送る
        public void NotifyChangeHp(int _max, int _current, int _result, bool _isInstantly)
        {
			// An instant change ignores _current. It sets both the index and the value to _result,
			// so 100 then 40 just shows 40.
			if (_isInstantly) {	// 即時減少(初期化とか)
				life.SetIndex(_result);
				life.SetValue (_result);
			} else if (_current > _result) { // 減少
				// The Bar gets only the difference. For example, _current 80 and _result 50 gives
				// ReduceFrom(30).
				life.ReduceFrom(_current - _result);
			} else if (_current < _result) { // 増加
				// For example, _current 50 and _result 70 gives GainFrom(20).
				life.GainFrom(_result - _current);
			} else { // 数値変化なし(データ不整合時)
				// Equal values still call SetValue, so the gauge is set to _result again even when
				// nothing changed.
				life.SetValue(_result);
			}
        }

        /// <summary>
        /// This handler and the ones below it are empty, so these events are ignored by this view.
        /// </summary>
        public void NotifyPartyType(CharacterConst.PartyType type)
        {

        }

        public void NotifyUpdatePosition(Vector3 _position)
        {

        }

        //向き変更の値を送る
        public void NotifyLookAt(Vector3 _position)
        {

        }

        //向き変更の値を送る
        public void NotifySlerpLookAt(Vector3 _position)
        {

        }

        //移動開始地点
        public void NotifyStartMove(Vector3 _position, bool _isDust)
        {

        }

        //アニメーション
        public void NotifyStartAnimation()
        {

        }

        public void NotifyStartAnimationIdle()
        {

        }

        //エフェクト読み込み
        public void NotifyShowEffectEmitter(string _effectPath)
        {

        }
        //エフェクト読み込み
        public void NotifyShowEffectRoot(string _effectPath)
        {

        }

        //攻撃座標
        public void NotifyAttack(Vector3 _position)
        {

        }

        //ダメージポッポ
        public void NotifyDamage(string _effectPath, int _value, BattleConst.AttackType _attackType, bool _isCritical, 
                                 BattleConst.Element _element, BattleConst.Bonus _bonus, BattleConst.COUNTER _counter)
        {
        }

        //エネミーだけダメージ表示消した方がいいと思った.
        public void NotifyShowText(BattleConst.DamageTextType _type, string _text)
        {
        }

        //回復
        public void NotifyHeal(HealInformation _heal)
        {
        }

        //死亡モーション
        public void NotifyDefeat()
        {

        }

        //死亡処理
        public void NotifyInitDefeat()
        {

        }

        //復活
        public void NotifyRevive()
        {

        }

        //大きさ
        public void NotifyScale(float _scale)
        {

        }

        //SP
        public void NotifyChangeSkillPoint(int _max, int _current)
        {
        }

        //敵をまとめて倒し切った際の処理
        public void NotifyDefeatEnemy()
        {
        }

        //状態異常処理
        public void NotifyStatusEffect()
        {

        }

        //状態異常追加
        public void NotifyAddStatusAilment(Ailment _ailment)
        {

        }

        //状態異常削除
        public void NotifyRemoveStatusAilment(Ailment _ailment)
        { 
        }

		//スキルの有効化とスキルゲージの最大化の状態を取得
		public void NotifyEnableSkill (bool isEnable, bool isSkillGuageMax)
		{
		}

		//スキルゲージの有効化の状態を取得
		public void NotifyEnableSkillGuage (bool isEnable)
		{
		}

		//スキルゲージの溜まり具合を更新
		public void NotifyUpdateChargeSkillGuage (float _rate)
		{
		}

		//戦闘中に取得したパラメーターにより増加したステータスを通知
		public void NotifyAddStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type)
		{
		}

		//戦闘中に取得したパラメーターにより増加したステータスを通知
		public void NotifyRemoveStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type)
		{
		}
    }
}
