/*
 * Base for achievement list views. It keeps a protected list of achievement data and virtual hooks
 * that do nothing here: the coroutine ends at once and the lookup returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class AchievementBaseView : MonoBehaviour
    {
        protected List<AchievementData> achievementData = new List<AchievementData>();

        public virtual System.Collections.IEnumerator UpdateListCoroutine()
        {
            yield break;
        }

        public virtual void AchievedUpdateList(AchievementData _achievementData)
        {
        }

        public virtual AchievementData GetAchievementData(int _index)
        {
            return null;
        }
    }
}
