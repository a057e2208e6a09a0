/*
 * Test scene main that, on Awake, starts a coroutine that waits frame by frame until the base
 * class sets readyForStart. It reports none as its tutorial name.
 */
using UnityEngine;
using System.Collections;
using Saga;

namespace Saga
{
    public class _TestLuaMain : SceneMainBase {

        protected override void Awake() {
            base.Awake ();
            StartCoroutine(Initialize());
        }

        IEnumerator Initialize() {
            while(!readyForStart)
                yield return null;
        }

        public override string GetTutorialName ()
        {
            return "none";
        }
    }
}
