/*
 * Drives the tower map scene. Awake reads event and tower ids, a pending battle result and the
 * previous floor layout from the TOWER scene data, builds a Tower and starts Initialize.
 * Initialize waits for the base scene to be ready and checks the ids. It then loads the tower
 * text, fetches tower, retry and recovery data in turn, and sets up the view before fading in and
 * playing treasure, clear and first-visit effects. Every server call goes through the Tower and is
 * awaited by polling its Waitinig flag, so the public methods return Coroutines that UI code can
 * yield on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class TowerMain : SceneMainBase
    {
        /// <summary>
        /// Static, like towerId, so the ids outlive the scene object: when the scene data lacks
        /// event_id or tower_id, the values from the previous load are used.
        /// </summary>
        private static int eventId = 0;
        public Tower tower;
        [SerializeField] private TowerUIView view;
        /// <summary>
        /// Battle outcome passed in on scene load; it keeps the enum's default when absent, and
        /// only WIN changes the startup path.
        /// </summary>
        private BattleConst.Judge judge;
        private static int towerId;
        private List<Tower.Floor> prevFloorList = new List<Tower.Floor>();

        public override string GetTutorialName()
        {
            return "tower";
        }

        override protected void Awake()
        {
            base.Awake();

            var data = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.TOWER) as Dictionary<string, object>;
            if (data != null)
            {
                if (data.ContainsKey("event_id")) eventId = data["event_id"].ToInt();
                if (data.ContainsKey("tower_id")) towerId = data["tower_id"].ToInt();
                // judge and prev_floor_list are removed before the data is stored back, so they
                // take effect on this load only and a later entry without a new battle result
                // starts the normal way.
                if (data.ContainsKey("judge"))
                {
                    judge = (BattleConst.Judge) data["judge"].ToInt();
                    data.Remove("judge");
                }
                if (data.ContainsKey("prev_floor_list"))
                {
                    prevFloorList = (List<Tower.Floor>) data["prev_floor_list"];
                    data.Remove("prev_floor_list");
                }
            }

            // Writes the trimmed dictionary back so event_id and tower_id remain for the next
            // load; when no data was found this stores null.
            SceneManager.Instance.StoreSceneData(SceneManager.SceneId.TOWER, data);

            tower = new Tower(eventId, towerId);

            StartCoroutine(Initialize());
        }

        override protected void Update()
        {
            base.Update();
        }

        private IEnumerator Initialize()
        {
            // readyForStart comes from SceneMainBase; nothing below runs until the base scene
            // reports it is ready.
            while (!readyForStart)
            {
                yield return null;
            }

            MultiTouchEnable = false;

            // A missing Tower or a non-positive id means there is no event to show, and the player
            // is sent to HOME once the message is dismissed.
            if (tower == null || tower.EventId <= 0 || tower.TowerId <= 0)
            {
                MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty,
                    delegate { SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME); }, TextAnchor.UpperCenter);
                yield break;
            }

            I18n.Instance.Load("towerDatas");
            // Tower strings must finish loading before the view builds text from them.
            while (!I18n.Instance.IsLoaded("towerDatas"))
            {
                yield return null;
            }

            yield return StartCoroutine(InitializeProcess());

            // After a win the view is first laid out from the floor list held before the battle,
            // with false as the second argument, so the cleared state can be shown as a change
            // later; otherwise it builds straight from the current data with true.
            if (judge == BattleConst.Judge.WIN)
            {
                yield return view.Initialize(tower, false);
                yield return view.PlacementMapIcon(prevFloorList);
            }
            else
            {
                yield return view.Initialize(tower, true);
            }

            SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.TOWER_MAP, tower.BgmMapPostfix);

            LoadingManager.Instance.FadeIn();
            while (LoadingManager.Instance.isFadeing)
            {
                yield return null;
            }

            // The loop below waits until the view clears treasureGetEffect, so later steps start
            // only after a new treasure effect ends; when the field is null it passes at once.
            if (tower.HasNewSlotTreasure())
            {
                view.ShowSlotTreasureGet();
            }
            while (view.treasureGetEffect != null)
            {
                yield return null;
            }

            //攻略完了時に演出再生
            if (judge == BattleConst.Judge.WIN)
            {
                // Places the icons again from the freshly fetched floor data, after the layout
                // from prevFloorList was shown.
                view.PlacementMapIcon(tower.GetFloorData());
            }
            if (tower.IsFirstView)
            {
                // The tip is shown only when a localized image with this name exists, e.g.
                // tutorial_tower_3 for tower 3.
                var tutorialPath = "tutorial_tower_" + tower.TowerId;
                if (ResourceManager.Instance.IsExist(I18n.Instance.GetImagePath(tutorialPath)))
                {
                    TipsDialog.Show(tutorialPath, delegate { });
                }
            }
        }

        /// <summary>
        /// Each request is followed by polling the shared Waitinig flag, so the tower, retry and
        /// recovery requests run strictly one after another in this order; RetryTowerProcess reuses
        /// it to refresh all three.
        /// </summary>
        private IEnumerator InitializeProcess()
        {
            tower.RequestTowerData();
            while (tower.Waitinig)
            {
                yield return null;
            }
            tower.RequestRetryData();
            while (tower.Waitinig)
            {
                yield return null;
            }
            tower.RequestRecoverData();
            while (tower.Waitinig)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Each public method below starts its process on this scene object and returns the
        /// Coroutine, so the caller can yield until the server round trip ends.
        /// </summary>
        public Coroutine RetryTower()
        {
            return StartCoroutine(RetryTowerProcess());
        }

        private IEnumerator RetryTowerProcess()
        {
            tower.RequestTowerRetry();
            while (tower.Waitinig)
            {
                yield return null;
            }

            //状態を再取得
            yield return StartCoroutine(InitializeProcess());
        }

        public Coroutine GetFloorDetail(bool _isUpdate = false)
        {
            return StartCoroutine(GetFloorDetailProcess(_isUpdate));
        }

        private IEnumerator GetFloorDetailProcess(bool _isUpdate)
        {
            tower.RequestFloorData(_isUpdate);
            while (tower.Waitinig)
            {
                yield return null;
            }
        }

        public Coroutine GetRewardDetail(int _floorId)
        {
            return StartCoroutine(GetRewardDetailProcess(_floorId));
        }

        private IEnumerator GetRewardDetailProcess(int _floorId)
        {
            tower.RequestRewardData(_floorId);
            while (tower.Waitinig)
            {
                yield return null;
            }
        }

        public Coroutine GetReward()
        {
            return StartCoroutine(GetRewardProcess());
        }

        /// <summary>
        /// Tower data is fetched again after the claim so the view sees the post-reward state;
        /// retry and recovery data are not refreshed here.
        /// </summary>
        private IEnumerator GetRewardProcess()
        {
            tower.RequestGetReward();
            while (tower.Waitinig)
            {
                yield return null;
            }
            //再取得
            tower.RequestTowerData();
            while (tower.Waitinig)
            {
                yield return null;
            }
        }

        public Coroutine RecoverAllCharacters()
        {
            return StartCoroutine(RecoverAllCharactersProcess());
        }

        private IEnumerator RecoverAllCharactersProcess()
        {
            tower.RequestRecoverAllCharacters();
            while (tower.Waitinig)
            {
                yield return null;
            }
        }

        public Coroutine SlotTreasureOpen(long sequenceId)
        {
            return StartCoroutine(SlotTreasureOpenProcess(sequenceId));
        }

        private IEnumerator SlotTreasureOpenProcess(long sequenceId)
        {
            tower.RequestSlotTreasureOpen(sequenceId);
            while (tower.Waitinig)
            {
                yield return null;
            }
        }

        public Coroutine SlotTreasureInstantOpen(long sequenceId)
        {
            return StartCoroutine(SlotTreasureInstantOpenProcess(sequenceId));
        }

        private IEnumerator SlotTreasureInstantOpenProcess(long sequenceId)
        {
            tower.RequestSlotTreasureInstantOpen(sequenceId);
            while (tower.Waitinig)
            {
                yield return null;
            }
        }

        public Coroutine SlotTreasureRemove(long sequenceId)
        {
            return StartCoroutine(SlotTreasureRemoveProcess(sequenceId));
        }

        private IEnumerator SlotTreasureRemoveProcess(long sequenceId)
        {
            tower.RequestSlotTreasureRemove(sequenceId);
            while (tower.Waitinig)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The PARTY scene receives this scene object, the ids, both parameter sets, InitAc and the
        /// current floor list under prev_floor_list; type carries the tower id.
        /// </summary>
        public void SetTowerPartyStoreData()
        {
            SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, new Dictionary<string, object>
            {
                {"type", tower.TowerId},
                {"tower_main", this},
                {"event_id", tower.EventId},
                {"tower_id", tower.TowerId},
                {"character_params", tower.GetCharacterParams()},
                {"enemy_params", tower.GetEnemyParams()},
                {"init_ac", tower.InitAc},
                {"prev_floor_list", tower.GetFloorData()}
            });
        }

        public override void PressBackButton()
        {
            // The view gets the back key first, and the base handling runs only when
            // OnClickBackKey returns false.
            if (!view.OnClickBackKey())
            {
                base.PressBackButton();
            }
        }

        override public void Dispose()
        {
            base.Dispose();
        }
    }
}
