/*
 * Stand-in for the Everyplay video recording service: recording is supported, so every listener
 * hears ReadyForRecording(true) as it subscribes; each call prints what the service does.
 */
using System;

public static class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);

    private static bool recording, paused;

    public static event ReadyForRecordingDelegate ReadyForRecording
    {
        add { value(true); }
        remove { }
    }

    public static bool IsRecording() => recording;
    public static bool IsPaused() => paused;

    public static void StartRecording() => Report("started", true, false);
    public static void StopRecording() => Report("stopped", false, false);
    public static void PauseRecording() => Report("paused", true, true);
    public static void ResumeRecording() => Report("resumed", true, false);
    public static void PlayLastRecording() => Report("playing the last recording", recording, paused);

    internal static void Reset() => recording = paused = false;

    private static void Report(string what, bool isRecording, bool isPaused)
    {
        recording = isRecording;
        paused = isPaused;
        Console.WriteLine("recording: " + what);
    }
}
