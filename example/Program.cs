using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ContactZoo;
using ContactZoo.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The start: does Unity's part for the game. It registers the scenes, boots (the
    /// before-scene-load methods, then scene 0) and runs frames paced to the clock until
    /// Application.Quit, or for the seconds given as "--seconds N". Each time the active scene
    /// changes it prints which panels are open.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            float seconds = args.Length == 2 && args[0] == "--seconds" ? float.Parse(args[1]) : float.PositiveInfinity;

            GameScenes.Register();
            Engine.Boot(typeof(GameSettings).Assembly);

            Stopwatch clock = Stopwatch.StartNew();
            int activeScene = -1;
            while (!Engine.QuitRequested && Time.unscaledTime < seconds)
            {
                Engine.Step();
                if (SceneManager.GetActiveScene().buildIndex != activeScene)
                {
                    activeScene = SceneManager.GetActiveScene().buildIndex;
                    var panels = UnityEngine.Object.FindObjectsOfType<ZooPanel>().Where(p => p.gameObject.activeInHierarchy);
                    Console.WriteLine("Active scene {0}; open panels: {1}", activeScene, string.Join(", ", panels.Select(p => p.GetType().Name)));
                }
                TimeSpan ahead = TimeSpan.FromSeconds(Time.unscaledTime) - clock.Elapsed;
                if (ahead > TimeSpan.Zero)
                {
                    Thread.Sleep(ahead);
                }
            }
        }
    }
}
