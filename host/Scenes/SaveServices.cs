using GALMEZA.Services.Cloud;
using GALMEZA.Survival.DataBase;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The save services that must listen from the slot choice on (SaveController.OnSaveIdSetted reopens the slot's
    /// game DB, decides IsNewGame and names the cloud files), with the cloud loader's busy dialog. FirstScene's builder
    /// calls AddTo with its DontDestroyOnLoad "ContentManager" root, so every later scene has them.
    /// </summary>
    public static class SaveServices
    {
        public static void AddTo(Transform contentManager)
        {
            Make.Component<DataBaseManager>("DataBaseManager", contentManager);
            Make.Component<CloudSavesLoader>("CloudSavesLoader", contentManager);
            Make.Ui("CloudLoader", contentManager).AddComponent<CloudLoaderUIController>();
        }
    }
}
