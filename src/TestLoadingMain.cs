/*
 * Lays out, for checking, every entry of loading lot table 1 as character icons and of table 3 as
 * event images, and shows a live local clock. Awake starts Initialize. Initialize waits for
 * readyForStart, hides the chat window, instantiates the entries in sorted order and then fades
 * in. Dispose shows the chat window again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Saga
{
	public class TestLoadingMain : SceneMainBase
	{
		[SerializeField]
		private TestLoadingCharacter characterPrefab;
		[SerializeField]
		private Transform charactersParent;
		[SerializeField]
		private TestLoadingImage imagePrefab;
		[SerializeField]
		private Transform imagesParent;
		[SerializeField]
		private Text clock;
		public override string GetTutorialName()
		{
			return "none";
		}
		protected override void Awake()
		{
			base.Awake();
			base.StartCoroutine(this.Initialize());
		}
		protected override void Update()
		{
			base.Update();
			if (this.clock != null)
			{
				// "G" formats the local time as short date plus long time in the current culture.
				this.clock.text = TimeUtil.UtcNow.ToLocalTime().ToString("G");
			}
		}
		private IEnumerator Initialize()
		{
			// Building waits until the base scene reports readiness, checked once per frame.
			while (!this.readyForStart)
			{
				yield return null;
			}
			if (ChatRoot.Instance.ChatWindow != null)
			{
				ChatRoot.Instance.ChatWindow.SetVisible(false);
			}
			List<int> dispItemCharacters = LoadingManager.Instance.GetSpecDispItemLotTable(1);
			// Sorting by id groups repeated ids next to each other in the layout.
			dispItemCharacters.Sort();
			for (int i = 0; i < dispItemCharacters.Count; i++)
			{
				TestLoadingCharacter testLoadingCharacter = UnityEngine.Object.Instantiate<TestLoadingCharacter>(this.characterPrefab);
				testLoadingCharacter.transform.SetParent(this.charactersParent, false);
				testLoadingCharacter.Initialize(dispItemCharacters[i]);
			}
			List<int> dispItemEvents = LoadingManager.Instance.GetSpecDispItemLotTable(3);
			dispItemEvents.Sort();
			for (int i = 0; i < dispItemEvents.Count; i++)
			{
				// cnt counts how often this id has appeared up to and including position i. For
				// [5, 5, 8] the captions are "5", "5 - 2" and "8".
				int cnt = 0;
				for (int j = 0; j <= i; j++)
				{
					if (dispItemEvents[i] == dispItemEvents[j])
					{
						cnt++;
					}
				}
				TestLoadingImage testLoadingImage = UnityEngine.Object.Instantiate<TestLoadingImage>(this.imagePrefab);
				testLoadingImage.transform.SetParent(this.imagesParent, false);
				testLoadingImage.Initialize(dispItemEvents[i], (cnt <= 1) ? dispItemEvents[i].ToString() : (dispItemEvents[i] + " - " + cnt));
			}
			// The fade-in runs only after every entry has been created.
			LoadingManager.Instance.FadeIn(0.2f, false);
			yield break;
		}
		public override void PressBackButton()
		{
			base.PressBackButton();
		}
		public override void Dispose()
		{
			// This undoes the hide done in Initialize before the base class disposes the scene.
			if (ChatRoot.Instance.ChatWindow != null)
			{
				ChatRoot.Instance.ChatWindow.SetVisible(true);
			}
			base.Dispose();
		}
	}
}
