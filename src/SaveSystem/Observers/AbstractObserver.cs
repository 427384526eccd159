using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.SaveLoadModule;
using System;

namespace SaveSystem.Observers
{
    /// <summary>
    /// Базовый обзервер. содержит основные методы загрузки, сохранения и хранит ключ сабывки в стандартизованном формате.
    /// </summary>
    public abstract class AbstractObserver : IDisposable
    {
        /// <summary>
        /// Key under which the snapshot JSON is stored in DataBasePrefs; each observer needs its
        /// own key.
        /// </summary>
        protected abstract string SAVE_KEY { get; }

        /// <summary>
        /// Создать слепок и сохранить его.
        /// </summary>
        /// <param name="saveID"></param>
        protected abstract void OnSaveHandler(int saveID);

        /// <summary>
        /// Загрузить данные из БД. Если это новая игра, ничего не загружать.
        /// </summary>
        /// <param name="Id">id сейва</param>
        protected abstract void OnLoadHandler(int Id);

        /// <summary>
        /// Применить слепок к данным.
        /// </summary>
        protected abstract void ApplySnapshot();

        /// <summary>
        /// Subscribes to static SaveController events. Dispose must be called, or those static
        /// events keep this instance alive and keep calling it.
        /// </summary>
        protected AbstractObserver()
        {
            SaveController.OnSave += OnSaveHandler;
            SaveController.OnLoad += OnLoadHandler;
        }

        public void Dispose()
        {
            SaveController.OnSave -= OnSaveHandler;
            SaveController.OnLoad -= OnLoadHandler;
        }
    }
}
