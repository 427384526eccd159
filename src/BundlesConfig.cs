/*
 * Serializable bundle-set description: version, base bundle names, manifest bundle name and
 * display size, with defaults. By default PossibleScenes pairs five names with one shared second
 * value.
 */
using System;

[Serializable]
public class BundlesConfig
{
    public int version;
    public string[] BaseBundles;
    public string ManifestBundlesName = "Android";
    public string Size = "71.3";

    public PairStringString[] PossibleScenes =
    {
        new PairStringString("GameScene", "gamecore"),
        new PairStringString("MenuScene", "gamecore"),
        new PairStringString("Weather", "gamecore"),
        new PairStringString("GlobalMap", "gamecore"),
        new PairStringString("NewGameCutscene", "gamecore")
    };
}
