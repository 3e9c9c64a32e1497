// Stand-in for the device's native dialog box: the dialog waits, its text in Pending, until
// Answer is called (the host's "answer ok|cancel" command); with the GAME_DIALOG_ANSWER setting at
// ok or cancel it is answered at once.
using System;
using UnityEngine;

namespace Services
{
    public static class NativeDialog
    {
        /// <summary>The text of the dialog waiting for an answer, null if none.</summary>
        public static string Pending;
        static Action<bool> onAnswer;

        static NativeDialog()
        {
            Engine.Cleared += () =>
            {
                Pending = null;
                onAnswer = null;
            };
        }

        public static void Show(string title, string message, string ok, string cancel, Action<bool> callback)
        {
            Pending = title + ": " + message + " [" + ok + " | " + cancel + "]";
            onAnswer = callback;
            string preset = Engine.Setting("GAME_DIALOG_ANSWER", "");
            if (preset == "ok" || preset == "cancel")
            {
                Answer(preset == "ok");
            }
        }

        public static void Answer(bool ok)
        {
            Action<bool> callback = onAnswer;
            Pending = null;
            onAnswer = null;
            if (callback != null)
            {
                callback(ok);
            }
        }
    }
}
