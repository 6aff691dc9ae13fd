// Stand-in for Hive's scene manager (scenes are not written: a scene is an empty root object) and the device's notification centre.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hive
{
    public class AnimationInTransition
    {
        internal readonly string Scene;
        internal readonly Action<GameObject> Handler;

        public AnimationInTransition(string scene, Action<GameObject> sceneAnimationHandler)
        {
            Scene = scene;
            Handler = sceneAnimationHandler;
        }
    }

    public class AnimationOutTransition
    {
        internal readonly GameObject Root;
        internal readonly string Animation;
        internal readonly Action Done;

        public AnimationOutTransition(GameObject root, string animation, Action done)
        {
            Root = root;
            Animation = animation;
            Done = done;
        }
    }

    public class SceneManager
    {
        public enum TransitionType { UnloadBeforeLoad }

        public static SceneManager Instance { get { return Engine.Shared(() => new SceneManager()); } }

        // Loading a scene makes its root object, then hands it to the transition's handler.
        public void LoadScene(AnimationInTransition transition)
        {
            var root = new GameObject(transition.Scene);
            root.scene = new UnityEngine.SceneManagement.Scene(transition.Scene);
            Debug.Log("Scene: " + transition.Scene + " loaded");
            if (transition.Handler != null)
                transition.Handler(root);
        }

        public void SwitchScene(AnimationOutTransition outTransition, AnimationInTransition inTransition, TransitionType type)
        {
            Debug.Log("Scene: " + outTransition.Root.name + " plays " + outTransition.Animation);
            var name = outTransition.Root.name;
            UnityEngine.Object.Destroy(outTransition.Root);
            Debug.Log("Scene: " + name + " unloaded");
            if (outTransition.Done != null)
                outTransition.Done();
            LoadScene(inTransition);
        }
    }

    public class LocalNotification
    {
        public LocalNotification(string id, string title, string text)
        {
            Id = id;
            Title = title;
            Text = text;
        }

        public string Id { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public DateTime Date { get; internal set; }
    }

    public static class LocalNotifications
    {
        public static List<LocalNotification> Scheduled { get { return Engine.Shared(() => new List<LocalNotification>()); } }

        public static void Schedule(LocalNotification notification, DateTime date)
        {
            notification.Date = date;
            Scheduled.Add(notification);
            Debug.Log("Notifications: " + notification.Id + " scheduled at " + date);
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("Notifications: all cancelled");
        }
    }
}
