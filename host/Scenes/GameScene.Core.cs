using System.Linq;
using GALMEZA.Servicies.Database;
using GALMEZA.Services.Cloud;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.U2D;

namespace Host
{
    /// <summary>
    /// GameScene's core: the databases and the cloud saves kept from FirstScene's content manager (made here when the
    /// scene starts on its own), the save controller with its autosave, the item sprites, and the pause screen.
    /// </summary>
    public static partial class GameScene
    {
        static partial void BuildCore()
        {
            Kept<DataBaseManager>();
            Kept<CloudSavesLoader>();
            Manager<SaveController>();

            // The atlas packs one blank sprite per item, named as SpriteManager looks it up (the name without its quality word).
            var clearName = typeof(SpriteManager).Assembly.GetType("GameConveter").GetMethod("ClearName");
            var sprites = DataBaseManager.BalanceDataBase.Table<UltimateData>().Where(x => x.PropertyName == "Name")
                .Select(x => (string)clearName.Invoke(null, new object[] { x.Value })).Distinct()
                .Select(name => new Sprite { name = name }).ToArray();
            var atlas = new SpriteAtlas();
            Make.Set(atlas, "_packed", sprites);
            Make.Set(Manager<SpriteManager>(), "_atlas", atlas);

            var pause = Controller<PauseUIController>(Ui, "Pause");
            Make.Button("Play", pause.transform, pause.Play);
            Make.Button("Settings", pause.transform, pause.OpenSettings);
            Make.Button("Exit", pause.transform, pause.Exit);
            Make.Button("Pause", Hud.transform, Hud.OpenPause);
        }

        /// <summary>A manager kept from an earlier scene (DontDestroyOnLoad), shared as this scene's; else made here.</summary>
        private static T Kept<T>() where T : Component
        {
            var kept = Object.FindObjectOfType<T>();
            if (kept != null)
            {
                _managers[typeof(T)] = kept;
            }
            return Manager<T>();
        }
    }
}
