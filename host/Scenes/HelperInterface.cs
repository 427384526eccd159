using System.Collections.Generic;
using GALMEZA.Survival.UI.Gestures;
using GALMEZA.Survival.UI.Helper;
using UnityEngine;

namespace Host
{
    /// <summary>HelperInterface, loaded over GameScene by HelperController: a hint view at each screen position, the highlight and the hand gesture.</summary>
    public static class HelperInterface
    {
        public static void Build()
        {
            var canvas = Make.Canvas("HelperCanvas");
            var ui = canvas.gameObject.AddComponent<HelperUIController>();
            ui.Panel = Make.Ui("Panel", canvas.transform);
            ui.PanelHand = Make.Ui("PanelHand", canvas.transform);
            Make.Set(ui, "_canvas", canvas);
            Make.Set(ui, "_solid_bg", Make.Image("Background", ui.Panel.transform).gameObject);
            Make.Set(ui, "_highlight_bg", Make.Image("Highlight", ui.Panel.transform).transform);
            Make.Set(ui, "_parentForExternalUI", Make.Ui("External", ui.Panel.transform).transform);

            var gestureRoot = Make.Ui("Gesture", ui.PanelHand.transform);
            var gesture = Make.Ui("Hand", gestureRoot.transform).AddComponent<GestureManager>();
            Make.Set(gesture, "_hand", Make.Image("Image", gesture.transform).gameObject);
            Make.Set(gesture, "_highLight", Make.Image("Highlight", gesture.transform).gameObject);
            Make.Set(gesture, "_handAnimator", gesture.gameObject.AddComponent<Animator>());
            Make.Set(ui, "_gestureRoot", gestureRoot);
            Make.Set(ui, "_gestureManager", gesture);

            var views = new List<ViewContainer>();
            foreach (var position in new[] { HelperUIPositionType.TopCenter, HelperUIPositionType.BottomLeft, HelperUIPositionType.TopLeft })
            {
                var view = Make.Ui(position.ToString(), ui.Panel.transform).AddComponent<HelperUIView>();
                Make.Set(view, "_messageLabel", Make.Text("Message", view.transform));
                Make.Button("Close", view.transform, view.Btn_close);
                // The optional block lets the player turn the hints off.
                var block = Make.Ui("Optional", view.transform);
                Make.Set(view, "_helperStateBlock", block);
                var toggle = Make.Toggle("Hints", block.transform);
                toggle.isOn = true;
                var helperToggle = toggle.gameObject.AddComponent<HelperToggle>();
                Make.Set(helperToggle, "_toggle", toggle);
                toggle.onValueChanged.AddPersistentListener(helperToggle.OnToggleClick);
                view.gameObject.SetActive(false);
                views.Add(new ViewContainer { PositionType = position, View = view });
            }
            Make.Set(ui, "_views", views);
            Make.Set(canvas.gameObject.AddComponent<HelperUIBinder>(), "_bindedData", new List<BinderData>());
        }
    }
}
