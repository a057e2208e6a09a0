/*
 * Plays the game's background music, sound effects and voices through one persistent Unity object,
 * and routes every channel's volume through an AudioMixer. Clips resolve from enum keys or names
 * to paths, load from Resources or through ResourceManager asset bundles, and are cached by path
 * in two dictionaries: one for music and one for effects and voices. Music alternates between two
 * AudioSources so a new track can crossfade over the old one, and a shared flag holds back each
 * new transition until the running one ends. Effects and voices get a temporary AudioSource per
 * play, which is destroyed when playback stops. Scene preloading fills the caches ahead of time,
 * and resetting trims them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using SLua;

namespace Saga
{
  /// <summary>
  /// Exposed to SLua scripts. The object is built from a prefab in Resources and lives across scene
  /// loads, so its caches and playing music persist until they are cleared or replaced.
  /// </summary>
  [CustomLuaClass]
  public class SoundPlayer : MonoBehaviour
  {
    //=========================================================================
    // シングルトン
    private const string SoundPlayerPrefab = "Sounds/SoundPlayer";

    /// <summary>
    /// Set by Instantiate and read through Instance. Unity's overloaded null check makes it compare
    /// equal to null once the object is destroyed.
    /// </summary>
    protected static SoundPlayer instance;

    /// <summary>
    /// シングルトンインスタンスへのアクセス
    /// </summary>
    public static SoundPlayer Instance
    {
      // Builds the object on first access if the start-up hook has not run yet or the previous
      // object was destroyed. Instance == null then holds again, so the next access creates a new
      // one.
      get
      {
        if (instance == null)
        {
          Instantiate();
        }
        return instance;
      }
    }

    /// <summary>
    /// シングルトン化
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Instantiate()
    {
      // The prefab must carry a SoundPlayer component. Its serialized mixer and AudioSources are
      // copied into the clone, and DontDestroyOnLoad keeps that clone alive when scenes change.
      SoundPlayer prefab = Resources.Load<SoundPlayer>(SoundPlayerPrefab);
      instance = Instantiate(prefab);
      instance.name = "SoundPlayer";
      DontDestroyOnLoad(instance.gameObject);
    }

    //=========================================================================
    // Prefab Member

    [SerializeField]
    private AudioMixer MainMixer;

    /// <summary>
    /// Needs at least two sources. Index 0 and 1 are the crossfade pair picked by bgmIndex, and
    /// CopySceneBGM reads both elements directly.
    /// </summary>
    [SerializeField]
    private AudioSource[] BackgroundMusicAudioSource;
    /// <summary>
    /// Template source for effects. Each play copies its output mixer group onto a fresh
    /// AudioSource, so the SE volume applies to every effect.
    /// </summary>
    [SerializeField]
    private AudioSource SoundEffectAudioSource;
    /// <summary>
    /// Voice plays with no target reuse the first AudioSource on this source's GameObject. Its
    /// mixer group is copied onto any per-target source.
    /// </summary>
    [SerializeField]
    private AudioSource VoiceAudioSource;

    //=========================================================================

    public enum BGM
    {
      /// <summary>
      /// Members take implicit int values from their position, so inserting one mid-list renumbers
      /// every later member. Each member needs an entry in BGM_PATHES, because GetPath indexes that
      /// map directly.
      /// </summary>
      MAIN_THEMA,
      HOME,
      BATTLE_01,
      CONNECT_BATTLE_01,
      ARENA,
      GACHA01,
      GACHA02,
      GUILD,
      MAP,
      BATTLE_02,
      BATTLE_04,
      QUEST_CLEAR,
      SHOP,
      OP_LOOP,
      TOWER_MAP,
      TOWER_BATTLE,
      GUILD_BATTLE_MAP,
      GUILD_BATTLE_BATTLE,
      CONNECT_BATTLE,
      EVENT_SUMMARY,
      CAMPAIGN_LANDING,
    };

    /// <summary>
    /// Each member needs an entry in SE_PATHES, or GetPath throws KeyNotFoundException. Inserting a
    /// member mid-list shifts the numeric values of those after it.
    /// </summary>
    public enum SE
    {
      COMMON_OK,
      COMMON_CANCEL,
      BATTLE_LOSE,
      BATTLE_START,
      BATTLE_WIN,
      DAMAGE,
      DAMAGE_CRITICAL,
      DEAD,
      ULTIMATE_BURST_START,
      SKILL_OK,
      BATTLE_HEAL,
      ULTIMATE_BURST_OK,
      ULTIMATE_BURST_PUSH,
      BATTLE_GET,
      BATTLE_BREAK,
      BATTLE_RESULT_GET,
      GACHA_JINGLE01,
      GACHA_JINGLE02,
      GACHA_JINGLE03,
      GACHA_KNIFE,
      ITEM_GET_JINGLE01,
      LEVELUP_SE01,
      LEVELUP_SE02,
      LEVELUP_SE03,
      // ギルド戦関連
      GUILD_BATTLE_CHARACTER_BATTLE,  // キャラ攻撃
      GUILD_BATTLE_WALL_HIT,          // 敵拠点ダメージ
      GUILD_BATTLE_WALL_BREAK,        // 敵拠点破壊
      GUILD_BATTLE_SUNNY_CLOUDS,      // 味方拠点HP回復
      GUILD_BATTLE_CUT_IN,            // 参戦枠カットイン
      GUILD_BATTLE_VICTORY,           // 勝利
      SIREN,                          // サイレン再生
    };

    /// <summary>
    /// Chooses the mixer parameter that SetVolume and GetVolume use; the name is suffixed with
    /// "_Volume".
    /// </summary>
    public enum AUDIO_TYPE
    {
      Master,
      BGM,
      SE,
      Voice,
    };

    /// <summary>
    /// Resources entries load through Resources.LoadAsync in a coroutine. AssetBundle entries go
    /// through ResourceManager.GetAssetBundle.
    /// </summary>
    private enum SOUND_LOAD_SOURCE
    {
      AssetBundle,
      Resources,
    };

    /// <summary>
    /// A struct, so GetPath receives a copy from the dictionary. Appending a postfix to that copy's
    /// path never alters the stored entry.
    /// </summary>
    private struct SoundPath
    {
      public string path;
      public SOUND_LOAD_SOURCE loadSource;

      public SoundPath(string _path, SOUND_LOAD_SOURCE _loadSource)
      {
        path = _path;
        loadSource = _loadSource;
      }
    };

    //=========================================================================

    private int bgmIndex = 0;
    /// <summary>
    /// True while a crossfade or fade-out is running. SetBGMPostLoad and StopBGMCoroutine wait on
    /// it before starting their own transition, so two of them never drive the sources at once.
    /// </summary>
    private bool bgmFading = false;
    /// <summary>
    /// These backing fields hold linear volumes in 0..1. The mixer receives the decibel value that
    /// SetVolume derives from them.
    /// </summary>
    private float _MasterVolume;
    private float _BackgroundMusicVolume;
    private float _SoundEffectVolume;
    private float _VoiceVolume;

    /// <summary>
    /// Set as soon as SetBGM is called, before the clip has loaded. It can name a track that is
    /// still loading or that failed to load.
    /// </summary>
    public BGM currentBGM { get; private set; }

    /// <summary>
    /// The setter stores the linear value and pushes it to the mixer right away. LoadVolumeSetting
    /// and SaveVolumeSetting cover only the other three channels.
    /// </summary>
    public float MasterVolume
    {
      get
      {
        return _MasterVolume;
      }

      set
      {
        _MasterVolume = value;
        SetVolume(AUDIO_TYPE.Master, _MasterVolume);
      }
    }

    public float BackgroundMusicVolume
    {
      get
      {
        return _BackgroundMusicVolume;
      }

      set
      {
        _BackgroundMusicVolume = value;
        SetVolume(AUDIO_TYPE.BGM, _BackgroundMusicVolume);
      }
    }

    public float SoundEffectVolume
    {
      get
      {
        return _SoundEffectVolume;
      }

      set
      {
        _SoundEffectVolume = value;
        SetVolume(AUDIO_TYPE.SE, _SoundEffectVolume);
      }
    }

    public float VoiceVolume
    {
      get
      {
        return _VoiceVolume;
      }

      set
      {
        _VoiceVolume = value;
        SetVolume(AUDIO_TYPE.Voice, _VoiceVolume);
      }
    }

    //=========================================================================

    private Dictionary<BGM, SoundPath> BGM_PATHES = new Dictionary<BGM, SoundPath>()
    {
      {BGM.MAIN_THEMA, new SoundPath("Sounds/main_thema", SOUND_LOAD_SOURCE.Resources) },
      {BGM.HOME, new SoundPath("Additional/Sounds/home_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.ARENA, new SoundPath("Additional/Sounds/arena_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.GACHA01, new SoundPath("Additional/Sounds/gacha_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.GACHA02, new SoundPath("Additional/Sounds/gacha_production_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.GUILD, new SoundPath("Additional/Sounds/guild_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.MAP, new SoundPath("Additional/Sounds/map_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.BATTLE_01, new SoundPath("Additional/Sounds/battle_loop1", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.BATTLE_02, new SoundPath("Additional/Sounds/battle_loop2", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.BATTLE_04, new SoundPath("Additional/Sounds/battle_loop4", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.CONNECT_BATTLE_01, new SoundPath("Additional/Sounds/battle_loop3", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.QUEST_CLEAR, new SoundPath("Additional/Sounds/quest_clear", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.SHOP, new SoundPath("Additional/Sounds/shop_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.OP_LOOP, new SoundPath("Additional/Sounds/op_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.TOWER_MAP, new SoundPath("Additional/Sounds/tower_map_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.TOWER_BATTLE, new SoundPath("Additional/Sounds/tower_battle_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.GUILD_BATTLE_MAP, new SoundPath("Additional/Sounds/guild_battle_map_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.GUILD_BATTLE_BATTLE, new SoundPath("Additional/Sounds/guild_battle_battle_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.CONNECT_BATTLE, new SoundPath("Additional/Sounds/connect_battle_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.EVENT_SUMMARY, new SoundPath("Additional/Sounds/event_summary_loop", SOUND_LOAD_SOURCE.AssetBundle) },
      {BGM.CAMPAIGN_LANDING, new SoundPath("Additional/Sounds/campaign_landing_loop", SOUND_LOAD_SOURCE.AssetBundle) },
    };

    /// <summary>
    /// Maps each effect to a path. SKILL_OK and BATTLE_HEAL share one file, and so do LEVELUP_SE03
    /// and GUILD_BATTLE_SUNNY_CLOUDS, which gives each pair one cache key in audioClips and one
    /// shared clip. BGM_PATHES above follows the same pattern for music.
    /// </summary>
    private Dictionary<SE, SoundPath> SE_PATHES = new Dictionary<SE, SoundPath>()
    {
      {SE.COMMON_OK, new SoundPath("Sounds/s_ok", SOUND_LOAD_SOURCE.Resources) },
      {SE.COMMON_CANCEL, new SoundPath("Sounds/s_cancel", SOUND_LOAD_SOURCE.Resources) },
      {SE.BATTLE_LOSE, new SoundPath("Additional/Sounds/s_battle_lose", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.BATTLE_START, new SoundPath("Additional/Sounds/s_battle_start", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.BATTLE_WIN, new SoundPath("Additional/Sounds/s_battle_win", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.DAMAGE, new SoundPath("Additional/Sounds/s_battle_damage", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.DAMAGE_CRITICAL, new SoundPath("Additional/Sounds/s_battle_damage_critical", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.DEAD, new SoundPath("Additional/Sounds/s_battle_dead", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.ULTIMATE_BURST_START, new SoundPath("Additional/Sounds/s_battle_burst", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.SKILL_OK, new SoundPath("Additional/Sounds/s_heal", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.BATTLE_HEAL, new SoundPath("Additional/Sounds/s_heal", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.ULTIMATE_BURST_OK, new SoundPath("Additional/Sounds/s_battle_burst_max", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.ULTIMATE_BURST_PUSH, new SoundPath("Additional/Sounds/s_battle_burst_push", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.BATTLE_GET, new SoundPath("Additional/Sounds/s_battle_get", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.BATTLE_BREAK, new SoundPath("Additional/Sounds/s_battle_break", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.BATTLE_RESULT_GET, new SoundPath("Additional/Sounds/s_battle_result_get", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GACHA_JINGLE01, new SoundPath("Additional/Sounds/gacha_jingle1", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GACHA_JINGLE02, new SoundPath("Additional/Sounds/gacha_jingle2", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GACHA_JINGLE03, new SoundPath("Additional/Sounds/gacha_jingle3", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GACHA_KNIFE, new SoundPath("Additional/Sounds/s_knife", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.ITEM_GET_JINGLE01, new SoundPath("Additional/Sounds/s_itemget", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.LEVELUP_SE01, new SoundPath("Additional/Sounds/s_levelup_c", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.LEVELUP_SE02, new SoundPath("Additional/Sounds/s_levelup_p", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.LEVELUP_SE03, new SoundPath("Additional/Sounds/s_absorption", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GUILD_BATTLE_CHARACTER_BATTLE, new SoundPath("Additional/Sounds/s_guild_battle_character_battle", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GUILD_BATTLE_CUT_IN, new SoundPath("Additional/Sounds/s_guild_battle_cut_in", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GUILD_BATTLE_WALL_HIT, new SoundPath("Additional/Sounds/s_battle_damage", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GUILD_BATTLE_WALL_BREAK, new SoundPath("Additional/Sounds/s_guild_battle_wall_break", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GUILD_BATTLE_SUNNY_CLOUDS, new SoundPath("Additional/Sounds/s_absorption", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.GUILD_BATTLE_VICTORY, new SoundPath("Additional/Sounds/guild_battle_jingle", SOUND_LOAD_SOURCE.AssetBundle) },
      {SE.SIREN, new SoundPath("Additional/Sounds/se_siren", SOUND_LOAD_SOURCE.AssetBundle) },
    };

    /// <summary>
    /// Music cache keyed by full path, postfix included. CopySceneBGM replaces this dictionary
    /// wholesale rather than editing it in place.
    /// </summary>
    private Dictionary<string, AudioClip> bgmClips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Shared cache for effects and voices, keyed by path. Voice keys start with VOICE_ROOT_PATH,
    /// which is how ClearVoiceResource picks them out.
    /// </summary>
    private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// When false, PlaySE, PlayLoopSE and PlayOneShot return at once without loading anything;
    /// PlayLoopSE then returns a null handle. Voices and music are not affected.
    /// </summary>
    public bool enabledSE = true;
    
    /// <summary>
    /// A prefab without a mixer cannot apply volumes, so its object is destroyed. Unity defers the
    /// Destroy to the end of the frame, which lets the Instantiate caller still finish its setup on
    /// it.
    /// </summary>
    private void Awake()
    {
      if (MainMixer == null)
      {
        Destroy(gameObject);
        return;
      }
    }

    /// <summary>
    /// Runs after Awake, so the saved volumes reach the mixer before the first frame the object is
    /// active.
    /// </summary>
    private void Start()
    {
      LoadVolumeSetting();
    }

    public void ResetSceneResource()
    {
      // Drops every cached effect and voice. The next play of each one loads it again.
      audioClips.Clear();
      // Keeps only the music clips that are assigned to one of the two sources, so the track now
      // playing or fading survives.
      CopySceneBGM();
    }

    public void ClearVoiceResource()
    {
      // Keys are collected first and removed in a second pass. Removing entries while foreach
      // walks the dictionary would throw InvalidOperationException.
      List<string> deleteList = new List<string>();
      foreach (var item in audioClips)
      {
        if (item.Key.Contains(VOICE_ROOT_PATH))
        {
          if (!deleteList.Contains(item.Key)) deleteList.Add(item.Key);
        }
      }

      foreach (var item in deleteList)
      {
        audioClips.Remove(item);
      }
    }

    /// <summary>
    /// A coroutine the caller should yield on. It ends only when every requested BGM, SE and voice
    /// item has been counted as finished. A null effect or voice list is skipped, and a null music
    /// list still trims the music cache. For example, 2 BGM needing loads, 3 SE and 1 voice give
    /// mustLoadMax = 6.
    /// </summary>
    public IEnumerator PreloadSceneResource(List<BGM> _bgmList, List<SE> _seList, List<string> _voiceList = null, string _bgmPostfix = null)
    {
      int mustLoadMax = 0;
      int mustLoadCount = 0;
      int count = 0;
      // Trims the music cache to the requested tracks plus the ones now on the sources. It returns
      // only the asset-bundle tracks whose bundle is not in the LOADED state, so only those count
      // toward the BGM part of the total.
      List<SoundPath> bgmPaths = CopySceneBGM(_bgmList, _bgmPostfix);

      count = bgmPaths.Count;
      mustLoadMax += count;

      for (int i = 0; i < count; i++)
      {
        // Music is loaded with _isUnload false, and effects and voices with true. That flag is
        // passed straight through to ResourceManager.GetAssetBundle.
        LoadAsync(bgmPaths[i], (_path, _clip) =>
        {
          if (_clip != null)
          {
            if (!bgmClips.ContainsKey(_path))
            {
              bgmClips.Add(_path, _clip);
            }
          }
          mustLoadCount++;
        }, false);
      }
      
      // A failed load still counts toward the total, because the callback increments the counter
      // whether or not a clip arrived.
      if (_seList != null)
      {
        count = _seList.Count;
        mustLoadMax += count;

        for (int i = 0; i < count; i++)
        {
          SoundPath path = GetPath(_seList[i]);

          // An effect already cached counts as done at once, and no load starts for it.
          if (!audioClips.ContainsKey(path.path))
          {
            LoadAsync(path, (_path, _clip) =>
            {
              if (_clip != null)
              {
                if (!audioClips.ContainsKey(_path))
                {
                	audioClips.Add(_path, _clip);
                }
              }
              mustLoadCount++;
            },
            true);
          }
          else
          {
            mustLoadCount++;
          }
        }
      }

      // Voice names become paths under VOICE_ROOT_PATH. A name that ResourceManager does not
      // report as existing is counted as done and never loaded.
      if (_voiceList != null)
      {
        count = _voiceList.Count;
        mustLoadMax += count;

        for (int i = 0; i < count; i++)
        {
          string path = GetVoicePath(_voiceList[i]);

          // Checking existence first keeps missing voices from starting a bundle load at all.
          if (!Singleton<ResourceManager>.Instance.IsExist(path))
          {
            mustLoadCount++;
            continue;
          }

          if (audioClips.ContainsKey(path))
          {
            mustLoadCount++;
            continue;
          }

          // Voices always go through the asset-bundle path, with no Resources fallback.
          LoadAssetBundle(path, (_path, _clip) =>
          {
            if (_clip != null)
            {
              if (!audioClips.ContainsKey(_path))
              {
                audioClips.Add(_path, _clip);
              }
            }
            mustLoadCount++;
          },
          true);
        }
      }

      // Every branch above bumps mustLoadCount exactly once per requested item, either right away
      // or in its load callback. If a callback never runs, this loop never ends, so
      // LoadAssetBundle runs the callback even when the bundle result is null.
      while (mustLoadCount < mustLoadMax)
      {
        yield return null;
      }
    }

    /// <summary>
    /// Builds a fresh music cache. It keeps the cached clips for the requested tracks and any clip
    /// now on either source, and drops the rest. With requested [HOME] and MAP on source 0, the new
    /// map holds home_loop if cached plus map_loop. It returns the HOME path if its bundle is not
    /// LOADED.
    /// </summary>
    private List<SoundPath> CopySceneBGM(List<BGM> _bgmList, string _bgmPostfix)
    {
      int count = 0;

      // Tracks that are requested but not yet cached are not added here. The preload callback adds
      // them when their clip arrives.
      Dictionary<string, AudioClip> copyBGMClips = new Dictionary<string, AudioClip>();
      List<SoundPath> loadPath = new List<SoundPath>();

      if (_bgmList != null)
      {
        count = _bgmList.Count;
        for (int i = 0; i < count; i++)
        {
          SoundPath bgmPath = GetPath(_bgmList[i], _bgmPostfix);
          string path = bgmPath.path;

          // 既に載っている場合はそのまま乗せ直し
          if (!copyBGMClips.ContainsKey(path) && bgmClips.ContainsKey(path))
          {
            copyBGMClips.Add(path, bgmClips[path]);
          }

          // Resourcesのパスは毎回ロード
          if (bgmPath.loadSource == SOUND_LOAD_SOURCE.AssetBundle)
          {
            // Any state other than LOADED, loading included, puts the path on the list.
            if (Singleton<ResourceManager>.Instance.GetLoadingState(path) != Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
            {
              loadPath.Add(bgmPath);
            }
          }
        }
      }

      // The clips on the two sources are compared by reference, so entries that point at the
      // playing or fading clip are kept even if their track was not requested.
      AudioClip currentClip = BackgroundMusicAudioSource[0].clip;
      AudioClip prevClip = BackgroundMusicAudioSource[1].clip;

      // A key already copied as a requested track is skipped, so Add never meets a duplicate key.
      foreach (KeyValuePair<string, AudioClip> bgmClip in bgmClips)
      {
        AudioClip clip = bgmClip.Value;
        if (copyBGMClips.ContainsKey(bgmClip.Key))
        {
          continue;
        }

        if (clip == null)
        {
          continue;
        }
        
        // A cached clip that is on neither source and was not requested is dropped here.
        if (clip != currentClip && clip != prevClip)
        {
          continue;
        }

        copyBGMClips.Add(bgmClip.Key, clip);
      }

      // Replacing the reference rather than clearing bgmClips leaves any callback still loading a
      // track free to add it to the new dictionary.
      bgmClips = copyBGMClips;

      return loadPath;
    }

    /// <summary>
    /// Same trimming rule as the overload above, with no requested tracks. Only non-null clips
    /// assigned to one of the two sources survive.
    /// </summary>
    private void CopySceneBGM()
    {
      Dictionary<string, AudioClip> copyBGMClips = new Dictionary<string, AudioClip>();

      AudioClip currentClip = BackgroundMusicAudioSource[0].clip;
      AudioClip prevClip = BackgroundMusicAudioSource[1].clip;

      foreach (KeyValuePair<string, AudioClip> bgmClip in bgmClips)
      {
        AudioClip clip = bgmClip.Value;
        if (clip == null)
        {
          continue;
        }
        if (clip != currentClip && clip != prevClip)
        {
          continue;
        }

        if (!copyBGMClips.ContainsKey(bgmClip.Key))
        {
          copyBGMClips.Add(bgmClip.Key, clip);
        }
      }

      bgmClips = copyBGMClips;
    }

    /// <summary>
    /// Dispatches on the path's source. The callback receives the path and the loaded clip, or null
    /// on failure, from both branches.
    /// </summary>
    private void LoadAsync(SoundPath _soundPath, UnityEngine.Events.UnityAction<string, AudioClip> _postLoadAction, bool _isUnload = true)
    {
      if (_soundPath.loadSource == SOUND_LOAD_SOURCE.AssetBundle)
      {
        LoadAssetBundle(_soundPath.path, _postLoadAction, _isUnload);
      }
      else
      {
        StartCoroutine(LoadResourceAsync(_soundPath.path, _postLoadAction));
      }
    }

    /// <summary>
    /// A plain string is always treated as an asset-bundle path.
    /// </summary>
    private void LoadAsync(string _soundPath, UnityEngine.Events.UnityAction<string, AudioClip> _postLoadAction, bool _isUnload = true)
    {
      LoadAssetBundle(_soundPath, _postLoadAction, _isUnload);
    }

    /// <summary>
    /// Polls the request once per frame, then hands the result to the callback.
    /// </summary>
    private IEnumerator LoadResourceAsync(string _path, UnityEngine.Events.UnityAction<string, AudioClip> _postLoadAction)
    {
      ResourceRequest clipOp = Resources.LoadAsync(_path);

      while (!clipOp.isDone)
      {
        yield return null;
      }

      // A missing asset or an asset that is not an AudioClip becomes null here, and the callback
      // still runs with it.
      AudioClip clip = clipOp.asset as AudioClip;

      _postLoadAction(_path, clip);
    }

    /// <summary>
    /// Wraps ResourceManager.GetAssetBundle with the COMMON asset type. It passes the caller's
    /// unload flag through and converts the result to an AudioClip; a non-clip result becomes null.
    /// </summary>
    private void LoadAssetBundle(string _path, UnityEngine.Events.UnityAction<string, AudioClip> _postLoadAction, bool _isUnload = true)
    {
      Singleton<ResourceManager>.Instance.GetAssetBundle(_path, AssetType.COMMON, _isUnload, (_res) =>
      {
        // A null result reaches _postLoadAction as a null clip, so callers waiting on it are told
        // of the failure.
        if (_res != null)
        {
          _postLoadAction(_path, _res as AudioClip);
        }
        else
        {
          _postLoadAction(_path, null);
        }
      }, false);
    }

    /// <summary>
    /// Makes sure the clip's audio data is in memory. The callback runs only if loading ends in the
    /// Loaded state, so a failed load produces no callback.
    /// </summary>
    private IEnumerator PostLoadCoroutine(AudioClip _clip, string _path, UnityEngine.Events.UnityAction<string, AudioClip> _postLoadAction)
    {
      if (_clip.loadState == AudioDataLoadState.Unloaded)
      {
        _clip.LoadAudioData();
      }

      while (_clip.loadState == AudioDataLoadState.Loading)
      {
        yield return null;
      }

      if (_clip.loadState == AudioDataLoadState.Loaded)
      {
        _postLoadAction(_path, _clip);
      }
    }

    private SoundPath GetPath(BGM _bgm)
    {
      return GetPath(_bgm, null);
    }

    /// <summary>
    /// Appends the postfix to the file name. For example, BGM.HOME with "_b" resolves to
    /// "Additional/Sounds/home_loop_b", and that string becomes the cache key and load path.
    /// </summary>
    private SoundPath GetPath(BGM _bgm, string _filenamePostfix)
    {
      SoundPath path = BGM_PATHES[_bgm];

      if (_filenamePostfix != null)
      {
        // Only the local copy changes, so BGM_PATHES keeps the base path.
        path.path += _filenamePostfix;
      }

      return path;
    }

    /// <summary>
    /// Throws KeyNotFoundException if the effect has no entry in SE_PATHES.
    /// </summary>
    private SoundPath GetPath(SE _se)
    {
      return SE_PATHES[_se];
    }

    /// <summary>
    /// Voice names are appended to this prefix, so "1001_win" resolves to
    /// "Additional/Voices/1001_win".
    /// </summary>
    private const string VOICE_ROOT_PATH = "Additional/Voices/";
    private string GetVoicePath(string name)
    {
      return VOICE_ROOT_PATH + name;
    }

    /// <summary>
    /// Resolves the track with its postfix and asks ResourceManager whether that path exists. The
    /// check is made for Resources entries too.
    /// </summary>
    public bool IsExistBGM(BGM _bgm, string _fileNamePostfix)
    {
      SoundPath path = GetPath(_bgm, _fileNamePostfix);

      if (Singleton<ResourceManager>.Instance.IsExist(path.path))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Same as the overload below with no postfix.
    /// </summary>
    public void SetBGM(BGM _bgm)
    {
      SetBGM(_bgm, null);
    }

    /// <summary>
    /// Three paths lead to playback. An uncached track is loaded and then played through
    /// LoadBGMCallback. A cached track whose bundle is no longer loaded is dropped from the cache
    /// and loaded again. Any other cached track goes straight to SetBGMPostLoad.
    /// </summary>
    public void SetBGM(BGM _bgm, string _fileNamePostfix)
    {
      currentBGM = _bgm;

      SoundPath path = GetPath(_bgm, _fileNamePostfix);
      string loadPath = path.path;

      // Only the path key is checked here; the clip's audio data is loaded later, in
      // SetBGMPostLoad.
      if (!bgmClips.ContainsKey(loadPath))
      {
        LoadAsync(path, LoadBGMCallback, false);
      }
      else
      {
        // Asking for the clip already playing on the active source returns early, so the same
        // track does not fade out and back in over itself.
        if (BackgroundMusicAudioSource[bgmIndex].clip == bgmClips[loadPath] && BackgroundMusicAudioSource[bgmIndex].isPlaying)
        {
          // 再生中のBGMを設定しようとした場合はそのまま再生を続ける(1秒間音量を下げながら同じ曲が鳴るのはおかしいので)
          return;
        }

        // Resources tracks skip this check and are played from the cache.
        if (path.loadSource == SOUND_LOAD_SOURCE.AssetBundle && Singleton<ResourceManager>.Instance.GetLoadingState(loadPath) != Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
        {
          // 古いBGMデータを破棄(ダウンロードしたAssetBundleが破棄されている場合があったので)
          bgmClips.Remove(loadPath);
          LoadAsync(path, LoadBGMCallback, false);
        }
        else
        {
          // The crossfade runs as a coroutine, so SetBGM returns before the new track is heard.
          StartCoroutine(SetBGMPostLoad(loadPath, bgmClips[loadPath]));
        }
      }
    }

    /// <summary>
    /// A failed load, which gives a null clip, leaves the cache and the music unchanged.
    /// </summary>
    private void LoadBGMCallback(string _path, AudioClip _clip)
    {
      if (_clip != null)
      {
        // Add would throw on a duplicate key, so an existing entry is removed before the new clip
        // replaces it.
        if (bgmClips.ContainsKey(_path))
        {
          // 古いBGMデータを破棄
          bgmClips.Remove(_path);
        }

        bgmClips.Add(_path, _clip);
        StartCoroutine(SetBGMPostLoad(_path, _clip));
      }
    }

    /// <summary>
    /// Waits out any running transition, makes sure the clip's data is loaded, and then either
    /// starts the clip directly or crossfades to it over one second. For example, with A playing on
    /// source 0, B starts on source 1 at volume 0. Source 0 fades from 1 to 0 while source 1 fades
    /// from 0 to 1, bgmIndex becomes 1, and source 0 is then cleared.
    /// </summary>
    private IEnumerator SetBGMPostLoad(string _path, AudioClip _clip)
    {
      // トランジション中だったら待ってから再生
      while (bgmFading)
      {
        yield return null;
      }

      // Clips whose audio data was unloaded, such as a track that was faded out earlier, are
      // brought back into memory here.
      if (_clip.loadState == AudioDataLoadState.Unloaded)
      {
        _clip.LoadAudioData();
      }

      while (_clip.loadState == AudioDataLoadState.Loading)
      {
        yield return null;
      }

      // 再生中のBGMが無い場合はフェードしない
      if (!BackgroundMusicAudioSource[bgmIndex].isPlaying || BackgroundMusicAudioSource[bgmIndex].clip == null)
      {
        // With no track playing, the new one starts at full volume on the current index, and
        // bgmFading is never set.
        BackgroundMusicAudioSource[bgmIndex].clip = _clip;
        BackgroundMusicAudioSource[bgmIndex].volume = 1.0f;

        PlayBGM(bgmIndex);
      }
      else
      {
        // Set before the fades start, so a SetBGM or StopBGM issued during the crossfade queues
        // behind it.
        bgmFading = true;

        const float FADE_TIME = 1.0f;

        // Saved because bgmIndex flips below, and the cleanup after the fade needs the old source.
        int oldBgmIndex = bgmIndex;

        StartCoroutine(FadeBGM(false, FADE_TIME, bgmIndex));
        // Toggles between 0 and 1, so the new track always plays on the source that is not fading
        // out.
        bgmIndex = (bgmIndex == 0) ? 1 : 0;
        BackgroundMusicAudioSource[bgmIndex].volume = 0.0f;
        BackgroundMusicAudioSource[bgmIndex].clip = _clip;

        PlayBGM(bgmIndex);
        StartCoroutine(FadeBGM(true, FADE_TIME, bgmIndex));

        // Waits the same time as both fades, so they have finished when the old source is cleared.
        yield return new WaitForSeconds(FADE_TIME);

        // The outgoing clip's audio data is unloaded and the clip is unassigned. CopySceneBGM
        // therefore no longer protects it, and SetBGMPostLoad must reload its data if the track
        // returns.
        BackgroundMusicAudioSource[oldBgmIndex].volume = 0.0f;
        BackgroundMusicAudioSource[oldBgmIndex].clip.UnloadAudioData();
        BackgroundMusicAudioSource[oldBgmIndex].clip = null;

        bgmFading = false;
      }

      yield break;
    }

    /// <summary>
    /// Ramps one source linearly over the fade time. With a fade time of 1 and frames of 0.25 s, a
    /// fade-in sets 0.25, 0.5, 0.75 and 1.0.
    /// </summary>
    private IEnumerator FadeBGM(bool _isIn, float _fadeTime, int _index)
    {
      float time = 0.0f;

      while (time < _fadeTime)
      {
        time += Time.deltaTime;

        float volume = 0.0f;
        if (_isIn)
        {
          volume = time / _fadeTime;
        }
        else
        {
          volume = 1.0f - time / _fadeTime;
        }

        // Frame time can push time past the fade time. Clamping keeps the last step at exactly 0
        // or 1 rather than outside that range.
        BackgroundMusicAudioSource[_index].volume = Mathf.Clamp(volume, 0.0f, 1.0f);
        yield return null;
      }
    }

    private void PlayBGM(int _index)
    {
      BackgroundMusicAudioSource[_index].Play();
    }

    /// <summary>
    /// Returns at once. The fade-out and stop happen over the next second or after any running
    /// transition.
    /// </summary>
    public void StopBGM()
    {
      StartCoroutine(StopBGMCoroutine());
    }

    /// <summary>
    /// Fades the current source to zero over one second and stops it. The clip stays assigned, so
    /// CopySceneBGM still keeps its cache entry.
    /// </summary>
    private IEnumerator StopBGMCoroutine()
    {
      // トランジション中だったら待ってから停止
      while (bgmFading)
      {
        yield return null;
      }

      bgmFading = true;

      // Yielding on the nested coroutine keeps Stop from running until the fade-out has finished.
      yield return StartCoroutine(FadeBGM(false, 1.0f, bgmIndex));

      // bgmIndex is read after the wait, so the stop applies to whichever source was current once
      // any earlier transition had finished.
      BackgroundMusicAudioSource[bgmIndex].Stop();

      bgmFading = false;
    }

    /// <summary>
    /// Plays on the shared effect source with PlayOneShot, so overlapping plays mix without
    /// creating new components. An uncached clip is cached and played once its load completes.
    /// </summary>
    private void PlayOneShot(SE _se)
    {
      if (!enabledSE)
      {
        return;
      }

      SoundPath path = GetPath(_se);
      string loadPath = path.path;
      if (!audioClips.ContainsKey(loadPath))
      {
        LoadAsync(path, (_path, _clip) =>
        {
          if (_clip != null)
          {
            if (!audioClips.ContainsKey(_path))
            {
              audioClips.Add(_path, _clip);
              SoundEffectAudioSource.PlayOneShot(_clip);
            }
          }
        }, true);
      }
      else
      {
        SoundEffectAudioSource.PlayOneShot(audioClips[loadPath]);
      }
    }

    public void PlayButtonOK()
    {
      PlayOneShot(SE.COMMON_OK);
    }

    public void PlayButtonCancel()
    {
      PlayOneShot(SE.COMMON_CANCEL);
    }

    /// <summary>
    /// Plays through a temporary AudioSource, placed on _target or on the effect source's object.
    /// An asset-bundle effect that ResourceManager does not report as existing is skipped silently.
    /// </summary>
    public void PlaySE(SE _se, GameObject _target = null)
    {
      if (!enabledSE)
      {
        return;
      }

      SoundPath path = GetPath(_se);
      string loadPath = path.path;

      // Resources effects skip the existence check and always go on to the cache or a load.
      if (path.loadSource == SOUND_LOAD_SOURCE.AssetBundle && !Singleton<ResourceManager>.Instance.IsExist(loadPath))
      {
        return;
      }

      if (audioClips.ContainsKey(loadPath))
      {
        StartCoroutine(PlaySEPostLoad(audioClips[loadPath], _target));
      }
      else
      {
        LoadAsync(path, (_path, _clip) =>
        {
          if (_clip != null)
          {
            if (!audioClips.ContainsKey(_path))
            {
              // A clip loaded for a specific target is played but not cached, so later plays of
              // that effect load it again.
              if (_target == null)
              {
                audioClips.Add(_path, _clip);
              }
              StartCoroutine(PlaySEPostLoad(_clip, _target));
            }
          }
        }, true);
      }
    }

    /// <summary>
    /// Same flow as the enum overload, but for a raw asset-bundle path, which is used directly as
    /// the cache key.
    /// </summary>
    public void PlaySE(string _inputPath, GameObject _target = null)
    {
      if (!enabledSE)
      {
        return;
      }

      if (!Singleton<ResourceManager>.Instance.IsExist(_inputPath))
      {
        return;
      }

      if (audioClips.ContainsKey(_inputPath))
      {
        StartCoroutine(PlaySEPostLoad(audioClips[_inputPath], _target));
      }
      else
      {
        LoadAsync(_inputPath, (_path, _clip) =>
        {
          if (_clip != null)
          {
            if (!audioClips.ContainsKey(_path))
            {
              if (_target == null)
              {
                audioClips.Add(_path, _clip);
              }
              StartCoroutine(PlaySEPostLoad(_clip, _target));
            }
          }
        }, true);
      }
    }

    /// <summary>
    /// Makes sure the clip's audio data is in memory, then plays it once on a new AudioSource. The
    /// source takes the effect mixer group, so the SE volume applies to it.
    /// </summary>
    private IEnumerator PlaySEPostLoad(AudioClip _clip, GameObject _target)
    {
      if (_clip.loadState == AudioDataLoadState.Unloaded)
      {
        _clip.LoadAudioData();
      }

      while (_clip.loadState == AudioDataLoadState.Loading)
      {
        yield return null;
      }

      AudioSource audioSource = null;

      if (_target != null)
      {
        audioSource = _target.AddComponent<AudioSource>();
      }
      else
      {
        audioSource = SoundEffectAudioSource.gameObject.AddComponent<AudioSource>();
      }

      // Without this copy, the new source would bypass the mixer group and ignore the SE and
      // Master volumes.
      audioSource.outputAudioMixerGroup = SoundEffectAudioSource.outputAudioMixerGroup;
      audioSource.playOnAwake = false;

      audioSource.clip = _clip;
      audioSource.Play();

      // The temporary component is removed when playback ends.
      StartCoroutine(WaitForSoundEffectEnd(audioSource));
    }

    /// <summary>
    /// Polls each frame until the source stops or is destroyed, for example with its target
    /// GameObject. It then unassigns the clip and removes the component, leaving the GameObject
    /// itself in place.
    /// </summary>
    private IEnumerator WaitForSoundEffectEnd(AudioSource audioSource)
    {
      while (audioSource != null && audioSource.isPlaying)
      {
        yield return null;
      }

      if (audioSource != null)
      {
        audioSource.clip = null;
        Destroy(audioSource);
      }
    }

    /// <summary>
    /// An opaque token returned by PlayLoopSE and passed back to StopLoopSE. Its only concrete form
    /// here is the private LoopSEPlayHandle.
    /// </summary>
    public abstract class Handle
    {
      protected Handle() { }
    }

    /// <summary>
    /// Shared between PlayLoopSE's load callback, PlayLoopSEPostLoad and StopLoopSE. afterPlay
    /// turns true once the source is playing, and cancelPlay records a stop that came before that.
    /// </summary>
    private class LoopSEPlayHandle : Handle
    {
      public bool afterPlay = false;
      public bool cancelPlay = false;
      public AudioSource audioSource = null;
    }

    /// <summary>
    /// Returns a handle before the clip has loaded, so a stop can be requested at any time. A null
    /// return means effects are disabled or the bundle path was not found.
    /// </summary>
    public Handle PlayLoopSE(SE _se, GameObject _target = null)
    {
      if (!enabledSE)
      {
        return null;
      }

      SoundPath path = GetPath(_se);
      string loadPath = path.path;

      if (path.loadSource == SOUND_LOAD_SOURCE.AssetBundle && !Singleton<ResourceManager>.Instance.IsExist(loadPath))
      {
        return null;
      }

      LoopSEPlayHandle handle = new LoopSEPlayHandle();

      if (audioClips.ContainsKey(loadPath))
      {
        StartCoroutine(PlayLoopSEPostLoad(handle, audioClips[loadPath], _target));
      }
      else
      {
        LoadAsync(path, (_path, _clip) =>
        {
          if (_clip != null)
          {
            if (!audioClips.ContainsKey(_path))
            {
              if (_target == null)
              {
                audioClips.Add(_path, _clip);
              }
              StartCoroutine(PlayLoopSEPostLoad(handle, _clip, _target));
            }
          }
        }, true);
      }

      return handle;
    }

    /// <summary>
    /// Like PlaySEPostLoad but with looping on. If the handle was cancelled while the clip loaded,
    /// nothing is created. Otherwise the handle receives the source so StopLoopSE can reach it.
    /// </summary>
    private IEnumerator PlayLoopSEPostLoad(Handle _handle, AudioClip _clip, GameObject _target)
    {
      LoopSEPlayHandle handle = _handle as LoopSEPlayHandle;

      if (_clip.loadState == AudioDataLoadState.Unloaded)
      {
        _clip.LoadAudioData();
      }

      while (_clip.loadState == AudioDataLoadState.Loading)
      {
        yield return null;
      }

      // This check runs after the data wait, so a stop during loading prevents playback.
      if (handle.cancelPlay)
      {
        yield break;
      }

      AudioSource audioSource = null;

      if (_target != null)
      {
        audioSource = _target.AddComponent<AudioSource>();
      }
      else
      {
        audioSource = SoundEffectAudioSource.gameObject.AddComponent<AudioSource>();
      }

      audioSource.outputAudioMixerGroup = SoundEffectAudioSource.outputAudioMixerGroup;
      audioSource.playOnAwake = false;

      audioSource.clip = _clip;
      // A looping source keeps isPlaying true, so WaitForSoundEffectEnd removes the component only
      // after StopLoopSE stops it or the object is destroyed.
      audioSource.loop = true;
      audioSource.Play();

      handle.afterPlay = true;
      handle.audioSource = audioSource;

      StartCoroutine(WaitForSoundEffectEnd(audioSource));
    }

    public void StopLoopSE(Handle _handle)
    {
      LoopSEPlayHandle handle = _handle as LoopSEPlayHandle;

      // Stopping before the clip finishes loading sets a flag that PlayLoopSEPostLoad checks after
      // loading, so the loop never starts. A null or foreign handle makes the cast yield null
      // and is ignored.
      if (handle == null)
      {
        return;
      }

      if (!handle.afterPlay)
      {
        handle.cancelPlay = true;
      }
      else
      {
        if (handle.audioSource != null)
        {
          handle.audioSource.Stop();
          handle.audioSource = null;
        }
      }
    }

    /// <summary>
    /// Voices have no enabled flag and always play if their path exists. Without a target, they
    /// reuse one voice AudioSource, so a new voice cuts off the previous one.
    /// </summary>
    public void PlayVoice(string _voiceName, GameObject _target = null)
    {
      string loadPath = GetVoicePath(_voiceName);

      if (!Singleton<ResourceManager>.Instance.IsExist(loadPath))
      {
        return;
      }

      if (audioClips.ContainsKey(loadPath))
      {
        StartCoroutine(PlayVoicePostLoad(audioClips[loadPath], _target));
      }
      else
      {
        LoadAssetBundle(loadPath, (_path, _clip) =>
        {
          if (_clip != null)
          {
            if (!audioClips.ContainsKey(_path))
            {
              if (_target == null)
              {
                audioClips.Add(_path, _clip);
              }
              StartCoroutine(PlayVoicePostLoad(_clip, _target));
            }
          }
        }, true);
      }
    }

    /// <summary>
    /// Without a target, it reuses the first AudioSource on the voice object and never destroys it.
    /// With a target, it adds a temporary source that is removed when playback ends.
    /// </summary>
    private IEnumerator PlayVoicePostLoad(AudioClip _clip, GameObject _target)
    {
      if (_clip.loadState == AudioDataLoadState.Unloaded)
      {
        _clip.LoadAudioData();
      }

      while (_clip.loadState == AudioDataLoadState.Loading)
      {
        yield return null;
      }

      AudioSource audioSource = null;

      if (_target != null)
      {
        audioSource = _target.AddComponent<AudioSource>();
      }
      else
      {
        // GetComponent returns the first AudioSource on that GameObject. AddComponent runs only if
        // there is none.
        audioSource = VoiceAudioSource.gameObject.GetComponent<AudioSource>();
        if (audioSource == null)
        {
          audioSource = VoiceAudioSource.gameObject.AddComponent<AudioSource>();
        }
      }

      audioSource.outputAudioMixerGroup = VoiceAudioSource.outputAudioMixerGroup;
      audioSource.playOnAwake = false;

      // Stopping first makes the new voice replace, rather than overlap, any voice still playing
      // on the reused source.
      if (audioSource.isPlaying)
      {
        audioSource.Stop();
      }

      audioSource.clip = _clip;
      audioSource.Play();

      // The shared voice source is kept for later voices; only per-target sources are cleaned up.
      if (_target != null)
      {
        StartCoroutine(WaitForSoundEffectEnd(audioSource));
      }
    }

    /// <summary>
    /// Acts on VoiceAudioSource itself. A voice playing on a per-target source is not stopped.
    /// </summary>
    public void StopVoice()
    {
      VoiceAudioSource.Stop();
      VoiceAudioSource.clip = null;
    }

    /// <summary>
    /// Builds the voice name from the character id and a type suffix, then plays it. For example,
    /// id 1001 with ATTACK and a roll of 2 gives "1001_hit_2", which resolves to
    /// "Additional/Voices/1001_hit_2". Types not listed play nothing.
    /// </summary>
    public void PlayCharacterVoice(int _characterId, CharacterConst.VoiceType _type, bool _isMaxEvolution = false, GameObject _target = null)
    {
      int index = 0;
      string characterName = _characterId.ToString();
      switch (_type)
      {
        //攻撃
        case CharacterConst.VoiceType.ATTACK:
          // The integer overload of Random.Range excludes its upper bound, so this picks 1 or 2.
          index = Random.Range(1, 3);
          characterName += "_hit_" + index;
          break;

        //スキル
        //HPを回復した時だけ鳴らすので、アクションスキルのみ。
        case CharacterConst.VoiceType.ACTION_SKILL:
          index = Random.Range(1, 3);
          characterName += "_skill_" + index;
          break;

        //奥義
        case CharacterConst.VoiceType.BURST:
          characterName += "_burst";
          break;

        //勝利
        case CharacterConst.VoiceType.WIN:
          characterName += "_win";
          break;

        //テイマー加入
        case CharacterConst.VoiceType.CONNECT_JOIN:
          characterName += "_join";
          break;

        //パーティ加入
        case CharacterConst.VoiceType.PARTY_JOIN:
          characterName += "_add";
          break;

        //進化
        case CharacterConst.VoiceType.EVOLUSION:
          characterName += "_up";
          break;

        //ホーム or キャラ詳細
        case CharacterConst.VoiceType.HOME:
        case CharacterConst.VoiceType.CHARA:
          if (_isMaxEvolution)
          {
            // Picks 1 to 5 when at maximum evolution and 1 to 4 otherwise. Only the max-evolved
            // roll can reach 5, which maps to the "_home_max" line.
            index = Random.Range(1, 6);
          }
          else
          {
            index = Random.Range(1, 5);
          }

          // For example, a max-evolved roll of 3 gives "_home_3", and a roll of 5 gives
          // "_home_max".
          if (index <= 4)
          {
            characterName += "_home_" + index;
          }
          else
          {
            characterName += "_home_max";
          }
          break;

        //キャラガチャ登場
        case CharacterConst.VoiceType.CHARA_GET:
          characterName += "_get";
          break;

        //上記以外のタイミングでは鳴らさない
        default:
          return;
      }

      // Goes through the singleton rather than this instance, so the voice plays on the persistent
      // player.
      SoundPlayer.Instance.PlayVoice(characterName, _target);
    }

    /// <summary>
    /// Converts a linear volume to decibels and writes it to the mixer parameter named after the
    /// channel plus "_Volume". For example, 1.0 gives 0 dB, 0.5 gives about -6.02 dB and 0.1 gives
    /// -20 dB.
    /// </summary>
    private void SetVolume(AUDIO_TYPE type, float value)
    {
      string parameter = string.Empty;
      switch (type)
      {
        case AUDIO_TYPE.Master:
          parameter = "Master";
          break;

        case AUDIO_TYPE.BGM:
          parameter = "BGM";
          break;

        case AUDIO_TYPE.SE:
          parameter = "SE";
          break;

        case AUDIO_TYPE.Voice:
          parameter = "Voice";
          break;

        default:
          return;
      }

      // 減衰値の設定
      float attenuation;
      // Log10 of zero is negative infinity, so zero and negative volumes take the fixed -80 dB
      // floor instead. Values above 1 clamp to 0 dB.
      if (value > 0)
      {
        attenuation = 20f * Mathf.Log10(Mathf.Clamp(value, 0f, 1f));
      }
      else
      {
        attenuation = -80;
      }

      // The mixer must expose parameters with these exact names, such as "BGM_Volume", or the
      // value is not applied.
      MainMixer.SetFloat(parameter + "_Volume", attenuation);
    }

    /// <summary>
    /// Inverts SetVolume by reading the mixer's decibels back as a linear value, 10^(dB/20). For
    /// example, -6.02 dB gives about 0.5, and the -80 dB floor gives 0.0001 rather than 0.
    /// </summary>
    [System.Obsolete]
    private float GetVolume(AUDIO_TYPE type)
    {
      string parameter = string.Empty;
      switch (type)
      {
        case AUDIO_TYPE.Master:
          parameter = "Master";
          break;

        case AUDIO_TYPE.BGM:
          parameter = "BGM";
          break;

        case AUDIO_TYPE.SE:
          parameter = "SE";
          break;

        case AUDIO_TYPE.Voice:
          parameter = "Voice";
          break;

        default:
          return 0f;
      }

      float currentAttenuation;
      MainMixer.GetFloat(parameter + "_Volume", out currentAttenuation);
      return Mathf.Pow(10f, currentAttenuation / 20f);
    }

    /// <summary>
    /// Reads the saved volumes with a default of 1.0 and applies them through the property setters,
    /// so the mixer updates at once. Master is not stored and keeps whatever value the mixer
    /// already had.
    /// </summary>
    public void LoadVolumeSetting()
    {
      BackgroundMusicVolume = EncryptedPlayerPrefs.GetFloat("background_music_volume", 1.0f);
      SoundEffectVolume = EncryptedPlayerPrefs.GetFloat("sound_effect_music_volume", 1.0f);
      VoiceVolume = EncryptedPlayerPrefs.GetFloat("voice_volume", 1.0f);
    }

    /// <summary>
    /// Writes the three stored linear volumes under the same keys LoadVolumeSetting reads, then
    /// flushes them with Save.
    /// </summary>
    public void SaveVolumeSetting()
    {
      EncryptedPlayerPrefs.SetFloat("background_music_volume", _BackgroundMusicVolume);
      EncryptedPlayerPrefs.SetFloat("sound_effect_music_volume", _SoundEffectVolume);
      EncryptedPlayerPrefs.SetFloat("voice_volume", _VoiceVolume);
      EncryptedPlayerPrefs.Save();
    }
  }
}
