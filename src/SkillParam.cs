using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The asset of one skill: its rate and motion, and its sequences kept in one list per kind
	/// (a serialized list holds one kind only). sequences joins the timeline kinds in one list;
	/// the charge stages stay apart, since they run before the timeline starts.
	/// </summary>
	public class SkillParam : ScriptableObject
	{
		/// <summary>発動率(%)</summary>
		public float rate;
		/// <summary>オートスキルのモーション</summary>
		public SkillConst.AnimType animType = SkillConst.AnimType.ACTION;
		/// <summary>キングスキルで発動するオートスキル</summary>
		public bool isKingAutoSkill;

		public List<SkillSeqActivate> seqActivate = new List<SkillSeqActivate>();
		public List<SkillSeqEffect> seqEffect = new List<SkillSeqEffect>();
		public List<SkillSeqObject> seqObject = new List<SkillSeqObject>();
		public List<SkillSeqMove> seqMove = new List<SkillSeqMove>();
		public List<SkillSeqSound> seqSound = new List<SkillSeqSound>();
		public List<SkillSeqHeavyIgnore> seqHeavy = new List<SkillSeqHeavyIgnore>();
		/// <summary>チャージスキルの段階</summary>
		public List<SkillSeqCharge> seqCharge = new List<SkillSeqCharge>();

		[NonSerialized]
		List<SkillSequence> allSequences;

		/// <summary>
		/// Every timeline sequence, built once from the lists above.
		/// </summary>
		public List<SkillSequence> sequences
		{
			get
			{
				if (allSequences == null) {
					allSequences = new List<SkillSequence>();
					allSequences.AddRange(seqActivate);
					allSequences.AddRange(seqEffect);
					allSequences.AddRange(seqObject);
					allSequences.AddRange(seqMove);
					allSequences.AddRange(seqSound);
					allSequences.AddRange(seqHeavy);
					allSequences.RemoveAll(x => x == null);
				}
				return allSequences;
			}
		}

		/// <summary>
		/// A copy of this asset with copies of its sequences (made by each kind's Copy), for one
		/// skill to play and change.
		/// </summary>
		public SkillParam Clone()
		{
			SkillParam copy = (SkillParam)ScriptableObject.CreateInstance(typeof(SkillParam));
			copy.name = name;
			copy.rate = rate;
			copy.animType = animType;
			copy.isKingAutoSkill = isKingAutoSkill;
			copy.seqActivate = CopyList(seqActivate);
			copy.seqEffect = CopyList(seqEffect);
			copy.seqObject = CopyList(seqObject);
			copy.seqMove = CopyList(seqMove);
			copy.seqSound = CopyList(seqSound);
			copy.seqHeavy = CopyList(seqHeavy);
			copy.seqCharge = CopyList(seqCharge);
			return copy;
		}

		static List<T> CopyList<T>(List<T> _list) where T : SkillSequence, new()
		{
			List<T> list = new List<T>();
			if (_list == null) {
				return list;
			}
			foreach (T seq in _list) {
				if (seq == null) {
					continue;
				}
				T item = new T();
				item.Copy(seq);
				list.Add(item);
			}
			return list;
		}
	}
}
