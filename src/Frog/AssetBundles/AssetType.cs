/// <summary>
/// What an asset bundle is loaded for; it decides which asset a finished load hands back. Declared
/// outside any namespace because both the loader (Frog.AssetBundles) and the game (Saga) name it
/// without a using.
/// </summary>
public enum AssetType
{
  /// <summary>The bundle's own asset (prefab, text, scriptable object...).</summary>
  COMMON,
  /// <summary>The same as COMMON: the bundle's own asset.</summary>
  PREFAB = COMMON,
  /// <summary>A sprite.</summary>
  SPRITE,
  /// <summary>A texture with its sprites, fetched as sub assets.</summary>
  SPRITESHEET,
  /// <summary>Loaded only because another bundle depends on it; no asset is read from it.</summary>
  DEPENDECIES,
}
