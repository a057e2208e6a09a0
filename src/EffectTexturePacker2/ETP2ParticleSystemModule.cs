/*
 * On Awake, sets an enabled texture sheet animation's start frame to the constant 1 / (tilesX *
 * tilesY); a 4 by 2 grid gives 0.125.
 */
using UnityEngine;

namespace EffectTexturePacker2
{
public class ETP2ParticleSystemModule : MonoBehaviour
{
	public string atlasGUID = string.Empty;

	void Awake()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		if (null != ps)
		{
			ParticleSystem.TextureSheetAnimationModule module = ps.textureSheetAnimation;
			if (module.enabled)
			{
				float divisions = module.numTilesX * module.numTilesY;
				module.startFrame = new ParticleSystem.MinMaxCurve(1.0f / divisions);
			}
		}
	}

}
}
