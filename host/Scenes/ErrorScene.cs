/*
 * Builds the dialog layer: a GameDialog on its own canvas, holding two dialogs of one shape, each
 * wired to its title, message, action and close controls.
 */
using UnityEngine;

namespace Host
{
    /// <summary>ErrorScene, loaded over the game by GameDialog.CreateInstance: the small and the large dialog.</summary>
    public static class ErrorScene
    {
        public static void Build()
        {
            // Both dialogs are children of the GameDialog's canvas object.
            var dialogs = Make.Canvas("Dialogs").gameObject.AddComponent<GameDialog>();
            dialogs._smallDialog = Dialog("Small", dialogs.transform);
            dialogs._largeDialog = Dialog("Large", dialogs.transform);
        }

        /// <summary>
        /// Both dialogs come from this one builder, so they differ only in name.
        /// </summary>
        private static GameDialogUIConroller Dialog(string name, Transform parent)
        {
            var dialog = Make.Ui(name, parent).AddComponent<GameDialogUIConroller>();
            dialog.Panel = Make.Ui("Panel", dialog.transform);
            var panel = dialog.Panel.transform;
            Make.Set(dialog, "_titleText", Make.Text("Title", panel));
            Make.Set(dialog, "_messageText", Make.Text("Message", panel));
            Make.Set(dialog, "ActionButton", Make.Button("Action", panel, null, "Ok"));
            var close = Make.Button("Close", panel);
            Make.Set(dialog, "CloseButton", close);
            // CloseText is the Text found inside the close button, so the close label lives in
            // that button.
            Make.Set(dialog, "CloseText", close.GetComponentInChildren<UnityEngine.UI.Text>());
            return dialog;
        }
    }
}
