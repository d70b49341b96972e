// A stand-in for the Unity engine: the player loop, behaviours, coroutines, scenes and quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The player loop. Each frame loads a pending scene and calls Start on its behaviours, then
    /// Update on each, then resumes the coroutines that are due, then moves the clock on 1/30 s.
    /// </summary>
    public static class Engine
    {
        public static double time;
        public static bool quit;
        public static MonoBehaviour[] scene;
        internal static string pending;
        static int frames;
        static readonly Dictionary<string, Func<MonoBehaviour[]>> scenes = new Dictionary<string, Func<MonoBehaviour[]>>();
        static readonly List<Waiting> waiting = new List<Waiting>();

        class Waiting
        {
            public IEnumerator routine;
            public double due;
            public int frame;
        }

        public static void Register(string name, Func<MonoBehaviour[]> build)
        {
            scenes[name] = build;
        }

        // Runs frames until no coroutine waits and no scene is to load, or the game has quit.
        public static void Run()
        {
            do{
                Frame();
            }while(!quit && (pending != null || waiting.Count > 0));
        }

        static void Frame()
        {
            if(pending != null){
                scene = scenes[pending]();
                pending = null;
                waiting.Clear();
                foreach(var behaviour in scene){
                    Call(behaviour, "Start");
                }
            }
            foreach(var behaviour in scene){
                Call(behaviour, "Update");
            }
            foreach(var wait in waiting.ToArray()){
                if(wait.frame < frames && wait.due <= time + 1e-6){
                    waiting.Remove(wait);
                    Resume(wait.routine);
                }
            }
            frames++;
            time = frames / 30.0;
        }

        // Calls the behaviour's method of that name, private ones too, where it has one.
        internal static object Call(MonoBehaviour behaviour, string method)
        {
            return behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }

        // Runs a coroutine up to its next yield and keeps it until its wait is over.
        internal static void Resume(IEnumerator routine)
        {
            if(routine.MoveNext()){
                var seconds = routine.Current is WaitForSeconds wait ? wait.seconds : 0;
                waiting.Add(new Waiting { routine = routine, due = time + seconds, frame = frames });
            }
        }
    }

    public class MonoBehaviour : Object
    {
        public void StartCoroutine(string methodName)
        {
            Engine.Resume((IEnumerator)Engine.Call(this, methodName));
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quit = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene replaces the current one at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            Engine.pending = sceneName;
        }
    }
}
