// Stand-in for the Dialoguer library: loads the project's dialogues as data and runs them phase by
// phase, raising the events that UI_Dialogue and the cutscenes listen to.
//
// Dialogues file: StreamingAssets/Dialogues.json, one entry per DialoguerDialogues member name, each
// a list of phases run from the first (// comments and trailing commas are allowed):
// {
//   "Intro_Dialogue_Office": [
//     { "name": "Advisor", "text": "Welcome, [PLAYER]." },                      // text phase
//     { "name": "Advisor", "text": "Ready?", "choices": ["Yes", "No"], "branches": [2, 4] },
//     { "message": "moveTo", "metadata": "Advisor;2,3" },                       // message phase
//     { "name": "Advisor", "text": "Let's go.", "next": 5 },
//     { "name": "Advisor", "text": "Then later." },
//     { "message": "End", "metadata": "" },
//     { "end": true }                                                            // end phase
//   ]
// }
// A text phase raises onTextPhase (BranchedText when it has choices) and waits for ContinueDialogue;
// closing it raises onWindowClose. A message phase raises onMessageEvent and goes on by itself.
// After a phase comes the one its "next" index names, or for a choice the "branches" index of that
// choice, or else the following phase. An end phase, or running past the last phase, ends the
// dialogue with onEnded. Nothing in the game ends a dialogue early, so onInstantlyEnded is never raised.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Dialoguer
{
    private class Phase
    {
        public string name;
        public string text;
        public string[] choices;
        public int[] branches;
        public string message;
        public string metadata;
        public int? next;
        public bool end;
    }

    public static DialoguerEvents events = new DialoguerEvents();

    private static Dictionary<string, List<Phase>> _dialogues;
    private static List<Phase> _dialogue;
    private static int _phase;
    private static int _run;

    public static void Initialize()
    {
        string json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Dialogues.json"));
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        _dialogues = JsonSerializer.Deserialize<Dictionary<string, List<Phase>>>(json, options);
    }

    /// <summary>
    /// Starts a dialogue from its first phase; one already running is dropped.
    /// </summary>
    public static void StartDialogue(DialoguerDialogues dialogue)
    {
        _dialogue = _dialogues[dialogue.ToString()];
        _run++;
        events.onStarted?.Invoke();
        Run(0);
    }

    public static void ContinueDialogue()
    {
        ContinueDialogue(0);
    }

    /// <summary>
    /// Leaves the waiting text phase, by the given choice when it has choices.
    /// </summary>
    public static void ContinueDialogue(int choice)
    {
        if (_dialogue == null)
        {
            return;
        }

        Phase phase = _dialogue[_phase];
        int run = _run;
        events.onWindowClose?.Invoke();
        if (run == _run)
        {
            Run(phase.branches != null ? phase.branches[choice] : phase.next ?? _phase + 1);
        }
    }

    /// <summary>
    /// Runs message phases until a text phase waits or the dialogue ends. A handler that starts
    /// another dialogue stops this run.
    /// </summary>
    private static void Run(int index)
    {
        int run = _run;

        while (index < _dialogue.Count && !_dialogue[index].end)
        {
            Phase phase = _dialogue[index];

            if (phase.message == null)
            {
                _phase = index;
                DialoguerTextPhaseType windowType = phase.choices != null ? DialoguerTextPhaseType.BranchedText : DialoguerTextPhaseType.Text;
                events.onTextPhase?.Invoke(new DialoguerTextData(phase.name, phase.text, windowType, phase.choices));
                return;
            }

            events.onMessageEvent?.Invoke(phase.message, phase.metadata);
            if (run != _run)
            {
                return;
            }
            index = phase.next ?? index + 1;
        }

        _dialogue = null;
        events.onEnded?.Invoke();
    }
}

/// <summary>
/// Dialoguer's events; handlers are added and removed with += and -=.
/// </summary>
public class DialoguerEvents
{
    public System.Action onStarted;
    public System.Action onEnded;
    public System.Action onInstantlyEnded;
    public System.Action<DialoguerTextData> onTextPhase;
    public System.Action onWindowClose;
    public System.Action<string, string> onMessageEvent;
}

public enum DialoguerTextPhaseType
{
    Text,
    BranchedText
}

/// <summary>
/// One text phase as handed to onTextPhase.
/// </summary>
public class DialoguerTextData
{
    public readonly string name;
    public readonly string text;
    public readonly DialoguerTextPhaseType windowType;
    public readonly string[] choices;

    public DialoguerTextData(string name, string text, DialoguerTextPhaseType windowType, string[] choices)
    {
        this.name = name;
        this.text = text;
        this.windowType = windowType;
        this.choices = choices;
    }
}
