using System.Linq;
using GALMEZA.Game.Cutscenes;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.SeamlessWorld;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The world's own scenes: GlobalMap (an IslandInfo over each island of the SeamlessWorld table), the new-game
    /// cutscene, and each island scene that LocationManager_v2 streams in (its sound zone).
    /// </summary>
    public static class WorldScenes
    {
        public static void GlobalMap()
        {
            var islands = Make.Object("Islands").transform;
            foreach (var world in DataBaseManager.BalanceDataBase.Table<SeamlessWorld>())
            {
                GameScene.MapIsland(world.SceneName, islands, world.IslandRoot * 100f, new Vector3(world.x, 0f, world.z));
            }
        }

        public static void NewGameCutscene()
        {
            var cutscene = Make.Component<NewGameCutscene>("Cutscene");
            var canvas = Make.Canvas("CutsceneCanvas");
            Make.Button("Skip", canvas.transform).onClick.AddPersistentListener(cutscene.Stop, true);
        }

        public static void Island(string name)
        {
            var world = DataBaseManager.BalanceDataBase.Table<SeamlessWorld>().First(x => x.SceneName == name);
            var center = world.IslandRoot * 100f + new Vector3(world.x, 0f, world.z) / 2f;
            var root = Make.Object(name).transform;
            GameScene.SoundZone("Jungle", root, center, new Vector3(world.x, 40f, world.z), AmbientSoundState.Jungle);
        }
    }
}
