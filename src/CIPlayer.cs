/*
 * Plays an opening scene on one clock kept by Update: a fade-in from a solid color while
 * animations run slowed, then a sound, then a fade-out to a solid color, then a full-screen movie
 * and a load of the "Start" level. Awake sets the slowed speed, the opaque overlay, the field of
 * view and the volume. Each stage then fires once behind its own did flag, and OnSkip jumps the
 * clock past the end.
 */
using UnityEngine;
using UnityEngine.Rendering;

using Saga;

public class CIPlayer : MonoBehaviour
{
	public Camera imageCaemraObject;
	public GameObject fadeObject;
	public GameObject animationObject;

	float time;
	bool didFadeIn;
	bool didAudioSourcePlay;
	bool didFadeOut;
	bool didLoadLevel;
	bool didPlayMovie;
	bool isSkip;

	public float iPhone5fieldOfView = 13; // imageCaemraObject.fieldOfView
	public float iPadfieldOfView = 14; // imageCaemraObject.fieldOfView
	public float delayTime = 0.1f; // 最初のフェードイン開始までの時間。
	public float fadeInRequiredTime = 0.4f; // フェードインにかかる時間。
	public Color fadeInColor = Color.white; // フェードインで真っ黒から遷移する色。
	public float fadeInAnimatorSpeed = 0.2f; // フェードインの時間を稼ぐためにアニメーターの動作速度を上げる。
	public float audioSourcePlayTime = 0.5f; // SE再生までの時間。
	public float fadeOutRequiredTime = 0.4f; // フェードアウトにかかる時間。
	public Color fadeOutColor = Color.white; // フェードアウト時に真っ黒まで遷移する色。
	public float sceneEndTime = 3; // シーンの終わり時間。
	string nextLevelName = "Start";

	/// <summary>
	/// Applies the speed to every Animator and ParticleSystem under animationObject that is present
	/// at the time of the set.
	/// </summary>
	private float animationSpeed {
		set {
			Animator[] animators = animationObject.GetComponentsInChildren<Animator>();
			foreach(Animator animator in animators) {
				animator.speed = value;
			}
			UnityEngine.ParticleSystem[] renderers = animationObject.GetComponentsInChildren<UnityEngine.ParticleSystem>();
			foreach(UnityEngine.ParticleSystem renderer in renderers) {
				renderer.playbackSpeed = value;
			}
		}
	}

	private Color fadeColor {
		set {
			fadeObject.GetComponent<Renderer>().material.SetColor("_Color", value);
		}
	}

	private float screenAspect {
		get {
			return (float)Screen.width / (float)Screen.height;
		}
	}

	void Awake()
	{
		animationSpeed = fadeInAnimatorSpeed;

		Color color = fadeInColor;
		color.a = 1;
		fadeColor = color;

		// Maps 16:9 to 0 and 4:3 to 1, clamped; a 3:2 screen gives about 0.625, so a field of view
		// of 13.625 with the defaults.
		float progress = Mathf.Clamp01(Mathf.InverseLerp(16f / 9f, 4f / 3f, screenAspect));
		imageCaemraObject.fieldOfView = Mathf.Lerp(iPhone5fieldOfView, iPadfieldOfView, progress);

		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
		{
			float volume = EncryptedPlayerPrefs.GetFloat("background_music_volume", 1f);
			source.volume = volume;
		}

		Account account = Account.LoadFromVolatileStorage();
		// A playerId of 0 is sent as an empty string.
		string userId = (account.playerId != 0) ? account.playerId.ToString() : string.Empty;
		var ag_unityBridge = new AndroidJavaObject("com.inca.security.AppGuard.AppGuardClientUnityBridge");
		ag_unityBridge.Call("setUserId", userId);
	}

	public void OnSkip()
	{
		isSkip = true;
	}

	void Update()
	{
		time += Time.deltaTime;

		// With the defaults time becomes 0.1 - 0.08 + 3 + 0.1 = 3.12, which is past every
		// threshold below; isSkip is never cleared, so this repeats each frame.
		if (isSkip)
		{
			// フェードインを飛ばしてアニメーション再生速度をもとに戻しているので、スキップ処理時はそこも考慮する。
			time = delayTime - fadeInAnimatorSpeed * fadeInRequiredTime + sceneEndTime + 0.1f;

			AudioSource source = GetComponent<AudioSource>();
			if (source != null)
			{
				source.Stop();
			}
			didFadeIn = true;
			didAudioSourcePlay = true;
			didFadeOut = true;

			Color color = fadeOutColor;
			color.a = 1;
			fadeColor = color;
		}

		if (!didFadeIn)
		{
			float fadeInStartTime = delayTime;
			float fadeInEndTime = delayTime + fadeInRequiredTime;
			if (fadeInStartTime <= time)
			{
				if (time < fadeInEndTime)
				{
					Color color = fadeInColor;
					color.a = 1 - (time - fadeInStartTime) / fadeInRequiredTime;
					fadeColor = color;
				}
				else
				{
					animationSpeed = 1;

					Color color = fadeInColor;
					color.a = 0;
					fadeColor = color;

					didFadeIn = true;
				}
			}
		}

		if (!didAudioSourcePlay)
		{
			// Later stages share the offset delayTime - fadeInAnimatorSpeed * fadeInRequiredTime,
			// which is 0.02 s with the defaults, so the sound starts at 0.52 s.
			if (delayTime - fadeInAnimatorSpeed * fadeInRequiredTime + audioSourcePlayTime <= time)
			{
				AudioSource source = GetComponent<AudioSource>();
				if (source != null)
				{
					source.Play();
				}

				didAudioSourcePlay = true;
			}
		}

		if (!didFadeOut)
		{
			// With the defaults the fade-out runs from 2.62 to 3.02 s, with alpha rising linearly
			// to 1.
			float fadeOutEndTime = delayTime - fadeInAnimatorSpeed * fadeInRequiredTime + sceneEndTime;
			float fadeOutStartTime = fadeOutEndTime - fadeOutRequiredTime;
			if (fadeOutStartTime <= time)
			{
				if (time < fadeOutEndTime)
				{
					Color color = fadeOutColor;
					color.a = (time - fadeOutStartTime) / fadeOutRequiredTime;
					fadeColor = color;
				}
				else
				{
					Color color = fadeOutColor;
					color.a = 1;
					fadeColor = color;

					didFadeOut = true;
				}
			}
		}

		if (!didLoadLevel)
		{
			if (delayTime - fadeInAnimatorSpeed * fadeInRequiredTime + sceneEndTime <= time)
			{
				// The first frame past the end only starts the movie and returns; the level load
				// comes on a later frame.
				if (!didPlayMovie)
				{
					string MoviePath = Utility.GetOpeningMoviePath();
					Handheld.PlayFullScreenMovie(MoviePath, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
					didPlayMovie = true;
					return;
				}
				if (!string.IsNullOrEmpty(nextLevelName))
				{
					Application.LoadLevel(nextLevelName);
				}
				didLoadLevel = true;
			}
		}
	}
}
