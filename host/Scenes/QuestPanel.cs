/*
 * Builds the QuestPanel scene in code. A Zenject SceneContext gets a QuestUIInstaller, which is
 * handed the list-entry prototype that QuestView makes. A canvas holds the quest window, which
 * starts hidden. Make.Set fills the private serialized fields of the quest UI components, and
 * buttons are wired with persistent listeners. QuestUIProxy receives the window as its root, and
 * the Close button calls SetWindowState(false). Slots builds the condition and reward rows.
 * QuestView creates QuestUIView's private nested StateContainer type by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.UI;
using GALMEZA.Survival.UI.Quest;
using UnityEngine;
using Zenject;

namespace Host
{
    /// <summary>QuestPanel, loaded over GameScene: the quest window with its tabs, the quest list and the quest's details.</summary>
    public static class QuestPanel
    {
        public const string Name = "QuestPanel";

        public static void Build()
        {
            var context = Make.Component<SceneContext>("SceneContext");
            var installer = context.gameObject.AddComponent<QuestUIInstaller>();
            Make.Set(installer, "_questViewPrototype", Engine.CreateAsset(QuestView));
            // The SceneContext runs the installers in this list when it installs its bindings, so
            // adding the component alone would not be enough.
            context.Installers.Add(installer);

            var canvas = Make.Canvas("QuestCanvas");
            var window = Make.Ui("Window", canvas.transform);
            var proxy = canvas.gameObject.AddComponent<QuestUIProxy>();
            Make.Set(proxy, "_questRoot", window);
            Make.Button("Close", window.transform).onClick.AddPersistentListener<bool>(proxy.SetWindowState, false);
            var list = window.AddComponent<QuestUIController>();
            // SetContent takes an int, so each tab passes its TabType cast to int.
            Make.Button("Active", window.transform).onClick.AddPersistentListener<int>(list.SetContent, (int)TabType.Active);
            Make.Button("Completed", window.transform).onClick.AddPersistentListener<int>(list.SetContent, (int)TabType.Completed);
            Make.Set(list, "_questViewsContent", Make.Ui("List", window.transform).transform);

            var info = Make.Ui("Info", window.transform).AddComponent<QuestUIInfo>();
            var quest = Make.Ui("Quest", info.transform);
            // _enabledContent is the Quest object that holds the title, phrase, slots and reward
            // button. _disabledContent is the separate "No quests" text beside it.
            Make.Set(info, "_enabledContent", quest);
            Make.Set(info, "_disabledContent", Make.Text("Empty", info.transform, "No quests").gameObject);
            Make.Set(info, "_questName", Make.Text("Title", quest.transform));
            Make.Set(info, "_questInfo", Make.Text("Phrase", quest.transform));
            Make.Set(info, "_conditionSlots", Slots("Conditions", quest.transform));
            Make.Set(info, "_rewardSlots", Slots("Rewards", quest.transform));
            Make.Set(info, "_rewardButton", Make.Button("Reward", quest.transform, info.BtnApplyReward));
            // ZenjectBinding lists this QuestUIInfo so the scene's container binds it for
            // injection.
            canvas.gameObject.AddComponent<ZenjectBinding>().Components = new Component[] { info };
            window.SetActive(false);
        }

        /// <summary>
        /// Each row gets exactly three slots, Slot1 to Slot3. Each slot has an Icon image in _image
        /// and a Count text in _countText.
        /// </summary>
        private static QuestInfoSlot[] Slots(string name, Transform parent)
        {
            var root = Make.Ui(name, parent);
            var slots = new QuestInfoSlot[3];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = Make.Ui("Slot" + (i + 1), root.transform).AddComponent<QuestInfoSlot>();
                Make.Set(slots[i], "_image", Make.Image("Icon", slots[i].transform));
                Make.Set(slots[i], "_countText", Make.Text("Count", slots[i].transform));
            }
            return slots;
        }

        /// <summary>The list entry that the pool copies: a button showing the quest's details, its title, progress and state marks.</summary>
        private static GameObject QuestView()
        {
            var button = Make.Button("QuestView", null);
            var view = button.gameObject.AddComponent<QuestUIView>();
            button.onClick.AddPersistentListener(view.BtnShowInfo);
            // The label is looked up among the button's children, so this relies on Make.Button
            // giving the button a Text.
            Make.Set(view, "_headerLabel", button.GetComponentInChildren<UnityEngine.UI.Text>());
            Make.Set(view, "_progressBars", new[] { Make.Slider("Progress", button.transform) });
            // StateContainer is a non-public nested type, so it can only be reached by reflection.
            // If its name or access changes, GetNestedType returns null and the next line fails.
            var stateType = typeof(QuestUIView).GetNestedType("StateContainer", BindingFlags.NonPublic);
            // The list is built with StateContainer itself as its element type rather than object.
            var states = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(stateType));
            foreach (var state in new[] { QuestState.New, QuestState.InProgress, QuestState.Complete })
            {
                // Passing true lets Activator use a non-public parameterless constructor.
                var container = Activator.CreateInstance(stateType, true);
                stateType.GetField("CurrentState").SetValue(container, state);
                // Each state gets a hidden Text mark showing the state's name. The container lists
                // that mark in _activeObjects.
                var mark = Make.Text("State", button.transform, state.ToString()).gameObject;
                mark.SetActive(false);
                Make.Set(container, "_activeObjects", new[] { mark });
                states.Add(container);
            }
            Make.Set(view, "_states", states);
            return button.gameObject;
        }
    }
}
